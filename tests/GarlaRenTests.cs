using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using HarmonyLib;
using UnityEngine;
using Xunit;

public class GarlaRenTests
{
	[Fact]
	public void LoaderRunsEachInitClassWhichPatchesTheFiveGameMethods()
	{
		LoadedMod.NewScene();
		// A second copy of either assembly would give types separate from the ones the tests
		// compile against.
		Assert.Single(AppDomain.CurrentDomain.GetAssemblies(), a => a.GetName().Name == "GarlaRen");
		Assert.Single(AppDomain.CurrentDomain.GetAssemblies(), a => a.GetName().Name == "Game");
		MethodBase[] patched =
		{
			AccessTools.Method(typeof(EntityPlayerLocal), "guiDrawCrosshair"),
			AccessTools.Method(typeof(XUiC_InteractionPrompt), "Update"),
			AccessTools.Method(typeof(XUiC_OnScreenIcons.OnScreenIcon), "Update"),
			AccessTools.Method(typeof(XUiC_TargetBar), "Update"),
			AccessTools.Method(typeof(XUiC_CollectedItemList), "AddIconNotification"),
		};
		foreach (MethodBase method in patched)
		{
			// GetPatchInfo gives null for a method with no patches, so ?? 0 turns that into a
			// failed count rather than an exception. More than one owner fails too.
			Assert.Equal(1, Harmony.GetPatchInfo(method)?.Owners.Count ?? 0);
		}
	}

	private static void LoadSettings(string _configs)
	{
		// The options sit as config elements under this root. LoadVideoOptions is static and takes
		// no parameters, hence the two nulls.
		File.WriteAllText(LoadedMod.SettingsFile, "<zalrelin_videooptions>" + _configs + "</zalrelin_videooptions>");
		AccessTools.Method(LoadedMod.GarlaRen, "LoadVideoOptions").Invoke(null, null);
	}

	[Fact]
	public void SettingsFileIsWrittenWithTheDefaultsThenReadBack()
	{
		// The defaults in file order; the colour is written as lowercase RRGGBBAA.
		Assert.Equal(new[] { "ShowCrosshair=true", "CrosshairColor=ffffffff", "ShowActivationText=true", "ShowOnScreenSprites=false", "ShowZombieHealthBar=false", "ShowXPPopUp=false" },
			XDocument.Parse(LoadedMod.FirstSettings).Root.Elements("config").Select(e => e.Attribute("name").Value + "=" + e.Attribute("value").Value));

		LoadSettings("<config name='ShowCrosshair' value='false'/><config name='CrosshairColor' value='00FF0080'/><config name='ShowActivationText' value='False'/>"
			+ "<config name='ShowOnScreenSprites' value='true'/><config name='ShowZombieHealthBar' value='true'/><config name='ShowXPPopUp' value='true'/>");
		// 0x80 is 128, so the alpha reads back as 128/255, and "False" with a capital still reads
		// as false.
		Assert.Equal(new object[] { false, new Color(0f, 1f, 0f, 128f / 255f), false, true, true, true },
			new[] { "ShowCrosshair", "CrosshairColor", "ShowActivationText", "ShowOnScreenSprites", "ShowZombieHealthBar", "ShowXPPopUp" }.Select(n => LoadedMod.Option(n).GetValue(null)));

		LoadSettings("<config name='ShowXPPopUp' value='yes'/>");
		// After "yes" the option reads true, the value the previous load left.
		Assert.Equal(true, LoadedMod.Option("ShowXPPopUp").GetValue(null));

		// A config without a name, one without a value, and a root with no configs each make the
		// load throw.
		Assert.ThrowsAny<Exception>(() => LoadSettings("<config value='true'/>"));
		Assert.ThrowsAny<Exception>(() => LoadSettings("<config name='ShowCrosshair'/>"));
		Assert.ThrowsAny<Exception>(() => LoadSettings(""));

		// Loading the options rejects the file but keeps the current values, so a read of an option still works.
		AccessTools.Field(LoadedMod.GarlaRen, "ConfigsLoaded").SetValue(null, false);
		// The settings file still holds the empty root written by the last call above.
		AccessTools.Method(LoadedMod.GarlaRen, "LoadConfigs").Invoke(null, null);
		Assert.Equal(true, LoadedMod.Option("ShowXPPopUp").GetValue(null));
	}

	[Theory]
	[InlineData("#0000FF", 0f, 0f, 1f, 1f)]
	[InlineData("red", 1f, 0f, 0f, 1f)]
	[InlineData("255,0,255,255", 1f, 0f, 1f, 1f)]
	[InlineData("1,0.5,1,1", 1f, 1f, 1f, 1f)]
	public void SettingsFileReadsAColourAsHexNameOrCommaList(string _value, float _r, float _g, float _b, float _a)
	{
		// The colour is given as hex, a colour name, or a comma list of four numbers.
		LoadSettings($"<config name='CrosshairColor' value='{_value}'/>");
		Assert.Equal(new Color(_r, _g, _b, _a), LoadedMod.Option("CrosshairColor").GetValue(null));
	}

	[Fact]
	public void ActivationTextIsClearedAndItsWindowClosedWhenHidden()
	{
		Scene scene = LoadedMod.NewScene(("ShowActivationText", false));
		scene.Frame();
		// LookedAt is "[E] Open Chest", so the stock Update alone would copy it into the text and
		// open the prompt window.
		Assert.Equal("", scene.prompt.Text);
		Assert.False(scene.xui.playerUI.windowManager.IsOpen(XUiC_InteractionPrompt.ID));

		scene = LoadedMod.NewScene(("ShowActivationText", true));
		scene.Frame();
		Assert.Equal("[E] Open Chest", scene.prompt.Text);
		Assert.True(scene.xui.playerUI.windowManager.IsOpen(XUiC_InteractionPrompt.ID));
	}

	[Fact]
	public void OnScreenIconIsMovedAwayAndNotUpdatedWhenHidden()
	{
		foreach (bool show in new[] { false, true })
		{
			Scene scene = LoadedMod.NewScene(("ShowOnScreenSprites", show));
			int shown = 0;
			scene.icon.Update(new Vector3(300f, 200f, 5f), new Vector3(100f, 50f, 0f), new Vector3(0f, 0f, 1f), scene.xui, ref shown);
			// Shown, the icon sits at target minus camera: (300 - 100, 200 - 50) = (200, 150).
			// Hidden, it is parked at NavObject.InvalidPos and the shown count stays 0.
			Assert.Equal(show ? new Vector3(200f, 150f, 0f) : NavObject.InvalidPos, scene.icon.Transform.localPosition);
			Assert.Equal(show ? 1 : 0, shown);
		}
	}

	[Fact]
	public void ZombieHealthBarIsHiddenUnlessShown()
	{
		foreach (bool show in new[] { false, true })
		{
			Scene scene = LoadedMod.NewScene(("ShowZombieHealthBar", show));
			scene.targetBar.Update(0.05f);
			// The scene's bar always has a target, so the stock Update would make it visible.
			Assert.Equal(show, scene.targetBar.ViewComponent.IsVisible);
		}
	}

	[Fact]
	public void XPPopUpIsDroppedWhenHiddenWhileOtherIconsPass()
	{
		foreach (bool show in new[] { false, true })
		{
			Scene scene = LoadedMod.NewScene(("ShowXPPopUp", show));
			scene.collectedItems.AddIconNotification("ui_game_symbol_xp", 25, false);
			scene.collectedItems.AddIconNotification("ui_game_symbol_wood", 3, false);
			// Only the XP icon is dropped; the wood notification shows either way.
			Assert.Equal(show ? new[] { "ui_game_symbol_xp x25", "ui_game_symbol_wood x3" } : new[] { "ui_game_symbol_wood x3" }, scene.collectedItems.Shown);
		}
	}

	[Fact]
	public void OptionsScreenShowsChangesAppliesAndAsksForAReloadOnBack()
	{
		Scene scene = LoadedMod.NewScene(("ShowCrosshair", true), ("CrosshairColor", Color.white), ("ShowActivationText", true),
			("ShowOnScreenSprites", false), ("ShowZombieHealthBar", false), ("ShowXPPopUp", false));
		// ReloadUI is static and may still be true from an earlier test.
		LoadedMod.GarlaRen.GetField("ReloadUI").SetValue(null, false);
		// Each value is labelled with the nearest id above its control. The stock OnOpen leaves
		// Apply disabled until something changes.
		Assert.Equal("ShowCrosshair = True\nCrosshairColor = #FFFFFFFF\nShowActivationText = True\nShowOnScreenSprites = False\nShowZombieHealthBar = False\nShowXPPopUp = False",
			scene.Run("options"));
		Assert.False(((XUiC_SimpleButton)scene.options.GetChildById("btnApply")).Enabled);

		Assert.Equal("Apply enabled: True", scene.Run("set ShowCrosshair false"));
		scene.Run("set CrosshairColor #FF0000");
		scene.Run("set ShowXPPopUp true");
		scene.Run("apply");
		// "#FF0000" gains alpha 1 and is written as ff0000ff.
		Assert.Equal("false ff0000ff true false false true", string.Join(" ", XDocument.Load(LoadedMod.SettingsFile).Root.Elements().Select(e => e.Attribute("value").Value)));
		Assert.Equal(false, LoadedMod.GarlaRen.GetField("ReloadUI").GetValue(null));

		scene.Run("back");
		Assert.Equal(true, LoadedMod.GarlaRen.GetField("ReloadUI").GetValue(null));
	}
}
