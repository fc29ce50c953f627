// Stand-in for the game's mod loader, log and XML helpers, which can't be had here. The loader does
// what the game does with its Mods folder: reads each mod folder's ModInfo.xml, loads the folder's
// DLLs and calls InitMod on every IModApi class in them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;

public interface IModApi
{
	void InitMod(Mod _modInstance);
}

public class Mod
{
	public string Name;
	public string Path;
	public readonly List<Assembly> Assemblies = new List<Assembly>();
}

public static class ModManager
{
	public static readonly List<Mod> Mods = new List<Mod>();

	public static void LoadMods(string _modsFolder)
	{
		foreach (string folder in Directory.GetDirectories(_modsFolder).OrderBy(f => f))
		{
			string modInfo = Path.Combine(folder, "ModInfo.xml");
			if (!File.Exists(modInfo))
			{
				continue;
			}
			Mod mod = new Mod { Name = XDocument.Load(modInfo).Root.Element("Name").GetAttribute("value"), Path = Path.GetFullPath(folder) };
			ModManager.Mods.Add(mod);
			Log.Out("[MODS] Loading mod " + mod.Name + " from " + mod.Path);
			foreach (string dll in Directory.GetFiles(folder, "*.dll"))
			{
				mod.Assemblies.Add(Assembly.LoadFrom(dll));
			}
			foreach (Type type in mod.Assemblies.SelectMany(a => a.GetTypes()))
			{
				if (typeof(IModApi).IsAssignableFrom(type) && type.IsClass && !type.IsAbstract)
				{
					((IModApi)Activator.CreateInstance(type)).InitMod(mod);
				}
			}
		}
	}

	public static Mod GetMod(string _modName) => ModManager.Mods.FirstOrDefault(m => m.Name == _modName);
}

public static class Log
{
	public static void Out(string _s)
	{
		Console.WriteLine("INF " + _s);
	}
}

public class XmlFile
{
	public XDocument XmlDoc;

	public XmlFile(string _directory, string _file)
	{
		this.XmlDoc = XDocument.Load(Path.Combine(_directory, _file));
	}
}

public static class XElementExtensions
{
	public static bool HasAttribute(this XElement _element, string _name) => _element.Attribute(_name) != null;

	public static string GetAttribute(this XElement _element, string _name) => (string)_element.Attribute(_name);
}
