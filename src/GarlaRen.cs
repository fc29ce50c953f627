/*
 * Keeps a small set of display options in static fields and stores them as XML in a SaveData
 * folder under the mod's directory. The first read of a non-constant VideoOptions member runs its
 * static constructor, which resolves and creates that folder, then loads the file once. If there
 * is no file yet, the current values are written out instead. SaveVideoOptions writes every option
 * back, and colours are read through GetColor.
 */
using System;
using System.IO;
using UnityEngine;
using System.Xml;
using System.Xml.Linq;
using System.Linq;

public class GarlaRen
{
	/// <summary>
	/// Guards LoadConfigs so the file is read at most once; it is set before the attempt, so a load
	/// that throws is not retried.
	/// </summary>
	private static bool ConfigsLoaded = false;

	private static string VideoOptionsFilename = "GarlaRen.xml";
	private static string SaveDataPath = "";
	public static bool ReloadUI = false;

	public static void LoadGarlaRen()
	{
		Mod mod = ModManager.GetMod("GarlaRen");
		SaveDataPath = mod.Path + "/SaveData";
		Directory.CreateDirectory(SaveDataPath);
		Log.Out("GarlaRen SaveDataPath = " + SaveDataPath);
		LoadConfigs();
	}

	public static void LoadConfigs()
	{
		if (!ConfigsLoaded)
		{
			ConfigsLoaded = true;
			try
			{
				LoadVideoOptions();
				Log.Out("ZALRELIN Video Options Loaded.");
			}
			catch (Exception e)
			{
				// A rejected file stops the load; the options keep the values read so far, and
				// reading one still works.
				Log.Out("ZALRELIN Video Options not loaded: " + e.Message);
			}
		}
	}

	private static void LoadVideoOptions()
	{
		string path = SaveDataPath + "/" + VideoOptionsFilename;
		// A missing file is not an error: the current values, the defaults on a first run, are
		// saved to create it.
		if (File.Exists(path))
		{
			XmlFile xmlFile = new XmlFile(SaveDataPath, VideoOptionsFilename);
			XElement _parent = xmlFile.XmlDoc.Root;

			if (_parent == null || !_parent.HasElements)
			{
				// An empty or childless root is treated as a corrupt file and stops loading; the
				// options keep their current values.
				throw new Exception("No element <zalrelin_videooptions> found!");
			}

			// Only direct children named config are read, and the root's own name is not checked;
			// unknown names fall through the switch, and a repeated name keeps the last value
			// read.
			foreach (XElement el in _parent.Elements())
			{
				if (el.Name.LocalName.Equals("config"))
				{
					// Both attributes are required on every config element, even one whose name
					// the switch would ignore.
					if (!el.HasAttribute("name"))
					{
						throw new Exception("Attribute 'name' missing on item");
					}
					if (!el.HasAttribute("value"))
					{
						throw new Exception("Attribute 'value' missing on item");
					}
					string sValue = el.GetAttribute("value");

					switch (el.GetAttribute("name"))
					{
						case "ShowCrosshair":
							// A value bool.TryParse rejects, such as yes, leaves the option
							// unchanged; it ignores case, so the lower-case true written on save
							// reads back.
							if (bool.TryParse(sValue, out bool bValue)) GarlaRen.VideoOptions.ShowCrosshair = bValue;
							break;
						case "CrosshairColor":
							GarlaRen.VideoOptions.CrosshairColor = GetColor(sValue);
							break;
						case "ShowActivationText":
							if (bool.TryParse(sValue, out bool bValue1)) GarlaRen.VideoOptions.ShowActivationText = bValue1;
							break;
						case "ShowOnScreenSprites":
							if (bool.TryParse(sValue, out bool bValue2)) GarlaRen.VideoOptions.ShowOnScreenSprites = bValue2;
							break;
						case "ShowZombieHealthBar":
							if (bool.TryParse(sValue, out bool bValue3)) GarlaRen.VideoOptions.ShowZombieHealthBar = bValue3;
							break;
						case "ShowXPPopUp":
							if (bool.TryParse(sValue, out bool bValue4)) GarlaRen.VideoOptions.ShowXPPopUp = bValue4;
							break;
					}
				}
			}
		}
		else
		{
			SaveVideoOptions();
		}
	}

	/// <summary>
	/// The value is lower-cased, so True becomes true and hex FF8000FF becomes ff8000ff; both still
	/// parse on load.
	/// </summary>
	private static XmlElement CreateXMLGameOptionChild(XmlDocument xmlDocument, string name, string value)
	{
		XmlElement element = xmlDocument.CreateElement("config");

		XmlAttribute nameAttribute = xmlDocument.CreateAttribute("name");
		nameAttribute.Value = name;
		element.Attributes.Append(nameAttribute);

		XmlAttribute valueAttribute = xmlDocument.CreateAttribute("value");
		valueAttribute.Value = value.ToLower();
		element.Attributes.Append(valueAttribute);

		return element;
	}

	private static string SerializeToString(XmlDocument xmlDocument)
	{
		using (StringWriter stringWriter = new StringWriter())
		{
			using (XmlTextWriter xmlWriter = new XmlTextWriter(stringWriter))
			{
				xmlDocument.WriteTo(xmlWriter);
				return stringWriter.ToString();
			}
		}
	}

	public static void SaveVideoOptions()
	{
		XmlDocument doc = new XmlDocument();

		XmlDeclaration xmldecl = doc.CreateXmlDeclaration("1.0", "UTF-8", null);
		// DocumentElement is still null here, and InsertBefore with a null reference node appends,
		// so the declaration becomes the first node.
		doc.InsertBefore(xmldecl, doc.DocumentElement);

		XmlNode root = doc.AppendChild(doc.CreateElement("zalrelin_videooptions"));

		root.AppendChild(CreateXMLGameOptionChild(doc, "ShowCrosshair", GarlaRen.VideoOptions.ShowCrosshair.ToString()));
		// Colours are stored as RGBA hex without a '#', white as FFFFFFFF before lower-casing;
		// GetColor adds the '#' back when loading.
		root.AppendChild(CreateXMLGameOptionChild(doc, "CrosshairColor", ColorUtility.ToHtmlStringRGBA(GarlaRen.VideoOptions.CrosshairColor)));
		root.AppendChild(CreateXMLGameOptionChild(doc, "ShowActivationText", GarlaRen.VideoOptions.ShowActivationText.ToString()));
		root.AppendChild(CreateXMLGameOptionChild(doc, "ShowOnScreenSprites", GarlaRen.VideoOptions.ShowOnScreenSprites.ToString()));
		root.AppendChild(CreateXMLGameOptionChild(doc, "ShowZombieHealthBar", GarlaRen.VideoOptions.ShowZombieHealthBar.ToString()));
		root.AppendChild(CreateXMLGameOptionChild(doc, "ShowXPPopUp", GarlaRen.VideoOptions.ShowXPPopUp.ToString()));

		Log.Out(SerializeToString(doc));

		Directory.CreateDirectory(SaveDataPath);
		string path = SaveDataPath + "/" + VideoOptionsFilename;
		File.WriteAllText(path, SerializeToString(doc), System.Text.Encoding.UTF8);
	}

	/// <summary>
	/// Accepts hex with or without a leading #, any other HTML colour string, or comma-separated
	/// whole-number components from 0 to 255 for r, g, b and a in order; a missing component
	/// keeps the default's, and parts past the fourth are ignored.
	/// </summary>
	private static Color GetColor(string color)
	{
		Color outColor = GarlaRen.VideoOptions.CrosshairColorDefault;
		// Trying the '#' form first lets stored hex without a prefix parse; text that already
		// starts with '#' fails here and parses on the next try.
		if (!ColorUtility.TryParseHtmlString($"#{color}", out outColor))
		{
			if (!ColorUtility.TryParseHtmlString(color, out outColor))
			{
				outColor = GarlaRen.VideoOptions.CrosshairColorDefault;
				if (color.Contains(','))
				{
					string[] s = color.Split(',');
					// Indexes 0 to 3 of a Color are r, g, b and a. Example: '255, 128' gives r = 1
					// and g ≈ 0.502, since int.TryParse allows the space, while b and a stay 1
					// from white.
					for (int i = 0; i < s.Length && i < 4; i++)
					{
						int k = 0;
						if (int.TryParse(s[i], out k))
							outColor[i] = k / 255f;
						else
							return GarlaRen.VideoOptions.CrosshairColorDefault;
					}
				}
			}
		}
		return outColor;
	}

	/// <summary>
	/// Its const defaults are inlined where used and don't run the static constructor; reading any
	/// other member does, which loads the file.
	/// </summary>
	public static class VideoOptions
	{
		public const bool ShowCrosshairDefault = true;
		public static Color CrosshairColorDefault = Color.white;
		public const bool ShowActivationTextDefault = true;
		public const bool ShowOnScreenSpritesDefault = false;
		public const bool ShowZombieHealthBarDefault = false;
		public const bool ShowXPPopUpDefault = false;

		public static bool ShowCrosshair = true;
		public static Color CrosshairColor = CrosshairColorDefault;
		public static bool ShowActivationText = true;
		public static bool ShowOnScreenSprites = false;
		public static bool ShowZombieHealthBar = false;
		public static bool ShowXPPopUp = false;

		static VideoOptions()
		{
			// If loading itself triggers this constructor, the flag in LoadConfigs stops a second
			// read.
			GarlaRen.LoadGarlaRen();
		}
	}
}
