using System;
using System.IO;
using System.Reflection;
using HarmonyLib;
using Xunit;

// The mod's settings are shared by the whole run, so the tests run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The built mod, copied to a Mods folder of its own and loaded once by the stand-in's loader, as
/// the game loads it; then one frame, whose first read of an option loads the settings.
/// </summary>
public static class LoadedMod
{
	public static readonly string SettingsFile;
	public static readonly string FirstSettings;

	static LoadedMod()
	{
		string built = Path.Combine(AppContext.BaseDirectory, "..", "..", "..", "..", "build", "Mods", "GarlaRen");
		string folder = Path.Combine(Path.GetTempPath(), "GarlaRen.Tests." + Guid.NewGuid().ToString("N"), "Mods", "GarlaRen");
		Directory.CreateDirectory(Path.Combine(folder, "Config", "XUi_Menu"));
		foreach (string file in new[] { "GarlaRen.dll", "ModInfo.xml", "Config/XUi_Menu/windows.xml" })
		{
			File.Copy(Path.Combine(built, file), Path.Combine(folder, file));
		}
		ModManager.LoadMods(Path.GetDirectoryName(folder));
		LoadedMod.SettingsFile = Path.Combine(folder, "SaveData", "GarlaRen.xml");
		new Scene().Frame();
		LoadedMod.FirstSettings = File.ReadAllText(LoadedMod.SettingsFile);
	}

	public static Type GarlaRen => AccessTools.TypeByName("GarlaRen");

	public static FieldInfo Option(string _name) => AccessTools.Field(AccessTools.Inner(LoadedMod.GarlaRen, "VideoOptions"), _name);

	/// <summary>
	/// A new scene, with the mod loaded and the given options set.
	/// </summary>
	public static Scene NewScene(params (string name, object value)[] _options)
	{
		foreach ((string name, object value) in _options)
		{
			LoadedMod.Option(name).SetValue(null, value);
		}
		return new Scene();
	}
}
