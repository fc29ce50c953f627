// Stand-in for the game program, which can't be had here: it loads the mods of a Mods folder as the
// game does, sets one scene up, and plays it from typed commands through the game's own methods,
// each command printing what it did.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

public class Scene
{
	public const string Commands = "commands: hold TYPE | frame | notify ICON COUNT | options | set ID VALUE | apply | back";

	public readonly XUi xui = new XUi();
	public readonly NGuiWdwInGameHUD hud = new NGuiWdwInGameHUD();
	public readonly EntityPlayerLocal player;
	public readonly XUiC_InteractionPrompt prompt = new XUiC_InteractionPrompt { LookedAt = "[E] Open Chest" };
	public readonly XUiC_OnScreenIcons.OnScreenIcon icon = new XUiC_OnScreenIcons.OnScreenIcon();
	public readonly XUiC_TargetBar targetBar = new XUiC_TargetBar { Target = new EntityAlive() };
	public readonly XUiC_CollectedItemList collectedItems = new XUiC_CollectedItemList();
	public XUiController options;

	/// <summary>
	/// A 1920x1080 screen; the player, with a 75° camera, holds a ranged item of 4° spread and
	/// accuracy 1; a prompt, an on-screen icon and a targeted zombie's bar.
	/// </summary>
	public Scene()
	{
		Screen.width = 1920;
		Screen.height = 1080;
		LocalPlayerUI playerUI = new LocalPlayerUI { xui = this.xui };
		this.xui.playerUI = playerUI;
		this.prompt.xui = this.xui;
		this.player = new EntityPlayerLocal(playerUI) { cameraTransform = new Transform() };
		this.player.cameraTransform.AddComponent<Camera>().fieldOfView = 75f;
		this.player.inventory.holdingItem = new ItemClass();
		this.player.inventory.holdingItemData = new ItemInventoryData();
		this.player.inventory.holdingItemData.actionData.Add(new ItemActionRanged.ItemActionDataRanged { lastAccuracy = 1f });
		this.player.inventory.holdingItemData.itemValue.Effects[PassiveEffects.SpreadDegreesHorizontal] = 4f;
		this.player.inventory.holdingItemData.itemValue.Effects[PassiveEffects.SpreadDegreesVertical] = 4f;
		this.hud.CrosshairTexture = new Texture2D(24, 24) { name = "CrosshairTexture" };
		this.hud.CrosshairDamage = new Texture2D(44, 44) { name = "CrosshairDamage" };
		this.hud.CrosshairUpgrade = new Texture2D(44, 44) { name = "CrosshairUpgrade" };
		this.hud.CrosshairRepair = new Texture2D(44, 44) { name = "CrosshairRepair" };
		this.hud.CrosshairPowerSource = new Texture2D(44, 44) { name = "CrosshairPowerSource" };
		this.hud.CrosshairPowerItem = new Texture2D(44, 44) { name = "CrosshairPowerItem" };
	}

	public string Run(string _line)
	{
		string[] words = _line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		switch (words.FirstOrDefault())
		{
			case "hold" when words.Length == 2 && Enum.TryParse(words[1], out ItemClass.EnumCrosshairType type):
				this.player.inventory.holdingItem.CrosshairType = type;
				return "holding an item with crosshair " + type;
			case "frame":
				return this.Frame();
			case "notify" when words.Length == 3 && int.TryParse(words[2], out int count):
				this.collectedItems.AddIconNotification(words[1], count, false);
				return "notifications shown: " + string.Join(", ", this.collectedItems.Shown);
			case "options":
				this.options = this.xui.OpenWindow("optionsVideo");
				return string.Join("\n", Scene.Values(this.options, this.options.id));
			case "set" when words.Length == 3:
				return this.Set(words[1], words[2]);
			case "apply" when this.options != null:
				this.Button("btnApply").Press();
				return File.ReadAllText(Path.Combine(ModManager.GetMod("GarlaRen").Path, "SaveData", "GarlaRen.xml"));
			case "back" when this.options != null:
				this.Button("btnBack").Press();
				Type garlaRen = ModManager.GetMod("GarlaRen").Assemblies.Select(a => a.GetType("GarlaRen")).First(t => t != null);
				return "GarlaRen.ReloadUI = " + garlaRen.GetField("ReloadUI").GetValue(null);
			default:
				return Scene.Commands;
		}
	}

	/// <summary>
	/// One frame: the HUD's Repaint event draws the crosshair, then the prompt, the icon and the
	/// target bar update.
	/// </summary>
	public string Frame()
	{
		GUI.Drawn.Clear();
		Event.current.type = EventType.Repaint;
		this.player.guiDrawCrosshair(this.hud, false);
		this.prompt.Update(0.05f);
		int shown = 0;
		this.icon.Update(new Vector3(1200f, 700f, 30f), new Vector3(0f, 0f, 0f), new Vector3(0f, 0f, 1f), this.xui, ref shown);
		this.targetBar.Update(0.05f);
		return $"drawn: {GUI.Drawn.Count} line(s)\nprompt: \"{this.prompt.Text}\", window open: {this.xui.playerUI.windowManager.IsOpen(XUiC_InteractionPrompt.ID)}\n"
			+ $"icon at {this.icon.Transform.localPosition}\ntarget bar visible: {this.targetBar.ViewComponent.IsVisible}";
	}

	private string Set(string _id, string _value)
	{
		XUiController control = this.options?.GetChildById(_id);
		XUiC_ComboBoxBool combo = control?.GetChildByType<XUiC_ComboBoxBool>();
		XUiC_ColorPicker picker = control?.GetChildByType<XUiC_ColorPicker>();
		if (combo != null && bool.TryParse(_value, out bool choice))
		{
			combo.Select(choice);
		}
		else if (picker != null && ColorUtility.TryParseHtmlString(_value, out Color color))
		{
			picker.Select(color);
		}
		else
		{
			return "no open control " + _id + " takes " + _value;
		}
		return "Apply enabled: " + this.Button("btnApply").Enabled;
	}

	private XUiC_SimpleButton Button(string _id) => (XUiC_SimpleButton)this.options.GetChildById(_id);

	/// <summary>
	/// Each control's value, named by the id it stands under.
	/// </summary>
	private static IEnumerable<string> Values(XUiController _controller, string _label)
	{
		if (_controller is XUiC_ComboBoxBool combo)
		{
			yield return _label + " = " + combo.Value;
		}
		if (_controller is XUiC_ColorPicker picker)
		{
			yield return _label + " = " + picker.SelectedColor;
		}
		foreach (XUiController child in _controller.Children)
		{
			foreach (string value in Scene.Values(child, child.id ?? _label))
			{
				yield return value;
			}
		}
	}
}

public static class Program
{
	public static void Main(string[] args)
	{
		ModManager.LoadMods(args.Length > 0 ? args[0] : "build/Mods");
		Scene scene = new Scene();
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			Console.WriteLine(scene.Run(line));
		}
	}
}
