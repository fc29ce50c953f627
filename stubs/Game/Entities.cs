// Stand-in for the game's player, held items and HUD, which can't be had here: plain values that
// the host sets a scene up with. guiDrawCrosshair is one the mod patches, so the JIT must not
// inline it.
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

public class Entity
{
	public Entity AttachedToEntity;
	public int Health = 100;

	public bool IsDead() => this.Health <= 0;
}

public class EntityAlive : Entity
{
	public Inventory inventory = new Inventory();
	public bool AimingGun;
}

public class EntityPlayerLocal : EntityAlive
{
	public float weaponCrossHairAlpha = 1f;
	public Transform cameraTransform;
	private NGUIWindowManager nguiWindowManager;
	private LocalPlayerUI playerUI;

	public EntityPlayerLocal(LocalPlayerUI _playerUI)
	{
		this.playerUI = _playerUI;
		this.nguiWindowManager = _playerUI.windowManager;
	}

	/// <summary>
	/// Where the crosshair is, in screen coordinates (y grows upward): the screen's centre.
	/// </summary>
	public Vector2 GetCrosshairPosition2D() => new Vector2(Screen.width * 0.5f, Screen.height * 0.5f);

	/// <summary>
	/// How far the crosshair opens: the held ranged item's last accuracy.
	/// </summary>
	public float GetCrosshairOpenArea() => (this.inventory.holdingItemData.actionData[0] as ItemActionRanged.ItemActionDataRanged)?.lastAccuracy ?? 0f;

	/// <summary>
	/// The HUD calls this on each GUI event; the stock crosshair is the HUD's texture at the screen's centre.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public void guiDrawCrosshair(NGuiWdwInGameHUD _guiInGame, bool bModalWindowOpen)
	{
		if (_guiInGame.showCrosshair && !bModalWindowOpen && Event.current.type == EventType.Repaint)
		{
			Texture2D texture = _guiInGame.CrosshairTexture;
			GUI.DrawTexture(new Rect(Screen.width / 2 - texture.width / 2, Screen.height / 2 - texture.height / 2, texture.width, texture.height), texture);
		}
	}
}

public class NGuiWdwInGameHUD
{
	public bool showCrosshair = true;
	public float crosshairAlpha = 1f;
	public Texture2D CrosshairTexture;
	public Texture2D CrosshairDamage;
	public Texture2D CrosshairUpgrade;
	public Texture2D CrosshairRepair;
	public Texture2D CrosshairPowerSource;
	public Texture2D CrosshairPowerItem;
}

public class Inventory
{
	public ItemClass holdingItem;
	public ItemInventoryData holdingItemData;
}

public class ItemClass
{
	public enum EnumCrosshairType
	{
		Plus,
		Round,
		RoundNoCenter,
		Damage,
		Upgrade,
		Repair,
		PowerSource,
		RepairItems,
		PowerItem,
		None
	}

	public EnumCrosshairType CrosshairType;

	public EnumCrosshairType GetCrosshairType(ItemInventoryData _data) => this.CrosshairType;
}

public class ItemInventoryData
{
	public ItemValue itemValue = new ItemValue();
	public List<ItemActionData> actionData = new List<ItemActionData>();
}

/// <summary>
/// An item instance; Effects holds the values that its passive effects take.
/// </summary>
public class ItemValue
{
	public readonly Dictionary<PassiveEffects, float> Effects = new Dictionary<PassiveEffects, float>();
}

public class ItemAction
{
	public static bool ShowDistanceDebugInfo;
}

public class ItemActionData
{
}

public class ItemActionRanged : ItemAction
{
	public class ItemActionDataRanged : ItemActionData
	{
		public float lastAccuracy = 1f;
	}
}

public enum PassiveEffects
{
	SpreadDegreesHorizontal,
	SpreadDegreesVertical
}

public class Recipe
{
}

public struct FastTags
{
}

public static class EffectManager
{
	/// <summary>
	/// The item's value for the effect, else the base value; the stand-in has no other sources, so
	/// the flags and the tier change nothing.
	/// </summary>
	public static float GetValue(PassiveEffects _effect, ItemValue _itemValue, float _baseValue, EntityAlive _entity, Recipe _recipe, FastTags _tags, bool _flag1, bool _flag2, bool _flag3, bool _flag4, int _tier, bool _flag5, bool _flag6)
	{
		return _itemValue != null && _itemValue.Effects.TryGetValue(_effect, out float value) ? value : _baseValue;
	}
}

public static class GUIUtils
{
	public static void DrawLine(Vector2 _start, Vector2 _end, Color _color)
	{
		GUI.Draw($"DrawLine {_start} to {_end} in {_color}");
	}
}
