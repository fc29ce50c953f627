// Stand-in for the game engine (UnityEngine), which can't be had here: plain values, and a renderer
// that writes a log line for each draw instead of drawing. It holds only what the mod and the
// stand-in host use.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace UnityEngine
{
	public struct Color
	{
		public float r;
		public float g;
		public float b;
		public float a;

		public Color(float r, float g, float b, float a)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public static Color white => new Color(1f, 1f, 1f, 1f);
		public static Color black => new Color(0f, 0f, 0f, 1f);

		public float this[int index]
		{
			get
			{
				switch (index)
				{
					case 0: return this.r;
					case 1: return this.g;
					case 2: return this.b;
					case 3: return this.a;
					default: throw new IndexOutOfRangeException("Color index " + index);
				}
			}
			set
			{
				switch (index)
				{
					case 0: this.r = value; break;
					case 1: this.g = value; break;
					case 2: this.b = value; break;
					case 3: this.a = value; break;
					default: throw new IndexOutOfRangeException("Color index " + index);
				}
			}
		}

		public override string ToString() => "#" + ColorUtility.ToHtmlStringRGBA(this);
	}

	public static class ColorUtility
	{
		/// <summary>
		/// Reads #RGB, #RRGGBB, #RGBA and #RRGGBBAA hex (alpha 1 where it is left out) and colour names.
		/// </summary>
		public static bool TryParseHtmlString(string htmlString, out Color color)
		{
			color = default(Color);
			if (string.IsNullOrEmpty(htmlString))
			{
				return false;
			}
			if (htmlString[0] != '#')
			{
				System.Drawing.Color named = System.Drawing.Color.FromName(htmlString);
				color = new Color(named.R / 255f, named.G / 255f, named.B / 255f, named.A / 255f);
				return named.IsKnownColor;
			}
			string hex = htmlString.Substring(1);
			if (!new[] { 3, 4, 6, 8 }.Contains(hex.Length) || !uint.TryParse(hex, NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out uint _))
			{
				return false;
			}
			int digits = hex.Length / 3;
			float max = digits == 1 ? 15f : 255f;
			for (int i = 0; i < 4; i++)
			{
				color[i] = i * digits < hex.Length ? Convert.ToInt32(hex.Substring(i * digits, digits), 16) / max : 1f;
			}
			return true;
		}

		public static string ToHtmlStringRGBA(Color color)
		{
			string hex = "";
			for (int i = 0; i < 4; i++)
			{
				hex += ((int)Math.Round(Math.Min(1f, Math.Max(0f, color[i])) * 255f)).ToString("X2");
			}
			return hex;
		}
	}

	public struct Vector2
	{
		public float x;
		public float y;

		public Vector2(float x, float y)
		{
			this.x = x;
			this.y = y;
		}

		public override string ToString() => $"({this.x}, {this.y})";
	}

	public struct Vector3
	{
		public float x;
		public float y;
		public float z;

		public Vector3(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public override string ToString() => $"({this.x}, {this.y}, {this.z})";
	}

	public struct Rect
	{
		public float x;
		public float y;
		public float width;
		public float height;

		public Rect(float x, float y, float width, float height)
		{
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}

		public override string ToString() => $"({this.x}, {this.y}, {this.width}x{this.height})";
	}

	public class Texture
	{
		public string name;
		public int width;
		public int height;
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
		}
	}

	/// <summary>
	/// The renderer: each draw writes one log line, kept in Drawn for the host to read.
	/// </summary>
	public static class GUI
	{
		public static Color color = Color.white;
		public static readonly List<string> Drawn = new List<string>();

		public static void DrawTexture(Rect position, Texture image)
		{
			GUI.Draw($"DrawTexture {image.name} at {position} in {GUI.color}");
		}

		public static void Draw(string line)
		{
			GUI.Drawn.Add(line);
			Console.WriteLine(line);
		}
	}

	public enum EventType
	{
		Repaint
	}

	/// <summary>
	/// The GUI event being handled; the host sets the current one.
	/// </summary>
	public class Event
	{
		public static Event current = new Event();
		public EventType type;
	}

	public static class Screen
	{
		public static int width;
		public static int height;
	}

	public static class Mathf
	{
		public static int RoundToInt(float f) => (int)Math.Round(f);
	}

	/// <summary>
	/// A part of a game object; GetComponent finds another part of the same object.
	/// </summary>
	public class Component
	{
		private List<Component> parts;

		public Component()
		{
			this.parts = new List<Component> { this };
		}

		public T GetComponent<T>() where T : Component => this.parts.OfType<T>().FirstOrDefault();

		public T AddComponent<T>() where T : Component, new()
		{
			T part = new T();
			part.parts = this.parts;
			this.parts.Add(part);
			return part;
		}
	}

	public class Transform : Component
	{
		public Vector3 localPosition;
	}

	public class Camera : Component
	{
		public float fieldOfView = 60f;
	}

	public enum LogType
	{
		Log,
		Warning
	}

	public enum StackTraceLogType
	{
		None
	}

	public static class Application
	{
		/// <summary>
		/// The stand-in's log has no stack traces, so there is nothing to set.
		/// </summary>
		public static void SetStackTraceLogType(LogType logType, StackTraceLogType stackTraceType)
		{
		}
	}
}
