/*
 * Replaces the game's crosshair drawing with a Harmony prefix that returns false on every path, so
 * the original guiDrawCrosshair never runs and this code alone decides what appears. Drawing
 * happens only on repaint events for a living, unattached player while the HUD allows a crosshair.
 * Plus and Round crosshairs take their colour from the saved CrosshairColor and are hidden when
 * ShowCrosshair is off. The Damage, Upgrade, Repair, PowerSource, RepairItems and PowerItem icons
 * are drawn regardless of that option. Texture cases save GUI.color and restore it afterwards.
 */
using HarmonyLib;
using System;
using System.Reflection;
using UnityEngine;

public class GarlaRenShowCrosshair
{
	/// <summary>
	/// Returns a fixed full opacity, so the Round lines take weaponCrossHairAlpha as their alpha
	/// and the icon textures are opaque unless the UI background opacity is below 1.
	/// </summary>
	private static float CrosshairAlpha(NGuiWdwInGameHUD _guiInGame)
	{
		return 1.0f;
	}

	public class GarlaRenShowCrosshair_Init : IModApi
	{
		public void InitMod(Mod _modInstance)
		{
			Log.Out(" Loading Patch: " + GetType().ToString());
			// These settings drop stack traces from every Log and Warning message in the process,
			// not only this mod's.
			Application.SetStackTraceLogType(LogType.Log, StackTraceLogType.None);
			Application.SetStackTraceLogType(LogType.Warning, StackTraceLogType.None);

			Harmony harmony = new Harmony(GetType().ToString());
			harmony.CreateClassProcessor(typeof(PatchEntityPlayerLocalguiDrawCrosshair)).Patch();
		}
	}

	[HarmonyPatch(typeof(EntityPlayerLocal))]
	[HarmonyPatch("guiDrawCrosshair")]
	[HarmonyPatch(new Type[] { typeof(NGuiWdwInGameHUD), typeof(bool) })]
	public class PatchEntityPlayerLocalguiDrawCrosshair
    {
		// Harmony fills ___playerUI from the instance's playerUI field; only the icon cases use
		// it, to read the UI background opacity.
		private static bool Prefix(EntityPlayerLocal __instance,
			NGuiWdwInGameHUD _guiInGame, bool bModalWindowOpen, 
			ref NGUIWindowManager ___nguiWindowManager, ref LocalPlayerUI ___playerUI)
		{
			// The HUD's own showCrosshair flag hides everything, the icon types included, before
			// the mod's option is checked.
			if (!_guiInGame.showCrosshair)
			{
				return false;
			}
			// Unity calls GUI code once per event, and drawing is only valid during Repaint, so
			// layout and input passes draw nothing.
			if (Event.current.type != EventType.Repaint)
			{
				return false;
			}
			if (__instance.IsDead())
			{
				return false;
			}
			if (__instance.AttachedToEntity != null)
			{
				return false;
			}

			ItemClass.EnumCrosshairType crosshairType = __instance.inventory.holdingItem.GetCrosshairType(__instance.inventory.holdingItemData);
			if (!bModalWindowOpen && __instance.inventory != null)
			{
				Vector2 crosshairPos = __instance.GetCrosshairPosition2D();
				// GUI rects measure y from the top, so y is mirrored against the screen height: on
				// a 1080-pixel screen, 400 becomes 680.
				crosshairPos.y = Screen.height - crosshairPos.y;
				switch (crosshairType)
				{
					case ItemClass.EnumCrosshairType.Plus:
						// Uses the configured RGB but the HUD's crosshairAlpha, so the colour
						// setting's own alpha has no effect on this type.
						if (GarlaRen.VideoOptions.ShowCrosshair && Event.current.type == EventType.Repaint)
						{
							Color originalColor = GarlaRen.VideoOptions.CrosshairColor;
							Color guiColor = GUI.color;
							GUI.color = new Color(originalColor.r, originalColor.g, originalColor.b, _guiInGame.crosshairAlpha);
							// The rect is centred on the position using integer halves: a 33-pixel
							// texture starts 16 pixels left and up.
							GUI.DrawTexture(new Rect(crosshairPos.x - _guiInGame.CrosshairTexture.width / 2, 
								crosshairPos.y - _guiInGame.CrosshairTexture.height / 2, 
								_guiInGame.CrosshairTexture.width, _guiInGame.CrosshairTexture.height), _guiInGame.CrosshairTexture);
							GUI.color = guiColor;
							return false;
						}
						break;
					case ItemClass.EnumCrosshairType.Round:
					case ItemClass.EnumCrosshairType.RoundNoCenter:
						// RoundNoCenter is always drawn; Round is drawn only while not aiming a
						// gun, unless distance debug info is on.
						if (GarlaRen.VideoOptions.ShowCrosshair && (crosshairType != ItemClass.EnumCrosshairType.Round || !__instance.AimingGun || ItemAction.ShowDistanceDebugInfo))
						{
							__instance.GetCrosshairOpenArea();
							// Gap per axis: the spread value, halved, scaled by the last accuracy
							// and by pixels per degree. Example: spread 4, accuracy 1, and a
							// 1920-wide screen at a 65 field of view give 1920/65 ≈ 29.5, rounded
							// to 30, so the gap is 2 × 30 = 60 pixels.
							float gapX = EffectManager.GetValue(PassiveEffects.SpreadDegreesHorizontal, __instance.inventory.holdingItemData.itemValue, 90f, __instance, (Recipe)null, default(FastTags), true, true, true, true, 1, true, false);
							gapX *= 0.5f;
							gapX *= (__instance.inventory.holdingItemData.actionData[0] as ItemActionRanged.ItemActionDataRanged).lastAccuracy;
							gapX *= Mathf.RoundToInt(Screen.width / __instance.cameraTransform.GetComponent<Camera>().fieldOfView);
							float gapY = EffectManager.GetValue(PassiveEffects.SpreadDegreesVertical, __instance.inventory.holdingItemData.itemValue, 90f, __instance, (Recipe)null, default(FastTags), true, true, true, true, 1, true, false);
							gapY *= 0.5f;
							gapY *= (__instance.inventory.holdingItemData.actionData[0] as ItemActionRanged.ItemActionDataRanged).lastAccuracy;
							gapY *= Mathf.RoundToInt(Screen.width / __instance.cameraTransform.GetComponent<Camera>().fieldOfView);
							int centerX = (int)crosshairPos.x;
							int centerY = (int)crosshairPos.y;
							// Each arm runs 18 pixels outward from its gap, so the crosshair spans
							// 2 × (gap + 18) per axis; at a 60-pixel gap that is 156 pixels.
							int armLength = 18;
							Color bg = Color.black;
							Color crosshairColor = GarlaRen.VideoOptions.CrosshairColor;
							bg.a = CrosshairAlpha(_guiInGame) * __instance.weaponCrossHairAlpha;
							crosshairColor.a = CrosshairAlpha(_guiInGame) * __instance.weaponCrossHairAlpha;
							// Black lines one pixel to each side of every arm form an outline: the
							// first four sit below or right of the arms, the last four above or
							// left, and the coloured arms are drawn between them.
							GUIUtils.DrawLine(new Vector2(centerX - gapX, centerY + 1), new Vector2(centerX - (gapX + armLength), centerY + 1), bg);
							GUIUtils.DrawLine(new Vector2(centerX + gapX, centerY + 1), new Vector2(centerX + gapX + armLength, centerY + 1), bg);
							GUIUtils.DrawLine(new Vector2(centerX + 1, centerY - gapY), new Vector2(centerX + 1, centerY - (gapY + armLength)), bg);
							GUIUtils.DrawLine(new Vector2(centerX + 1, centerY + gapY), new Vector2(centerX + 1, centerY + gapY + armLength), bg);
							// Arm order: right, up, left, down; each starts at the gap and extends
							// armLength outward.
							GUIUtils.DrawLine(new Vector2(centerX + gapX, centerY), new Vector2(centerX + gapX + armLength, centerY), crosshairColor);
							GUIUtils.DrawLine(new Vector2(centerX, centerY - gapY), new Vector2(centerX, centerY - (gapY + armLength)), crosshairColor);
							GUIUtils.DrawLine(new Vector2(centerX - gapX, centerY), new Vector2(centerX - (gapX + armLength), centerY), crosshairColor);
							GUIUtils.DrawLine(new Vector2(centerX, centerY + gapY), new Vector2(centerX, centerY + gapY + armLength), crosshairColor);
							GUIUtils.DrawLine(new Vector2(centerX - gapX, centerY - 1), new Vector2(centerX - (gapX + armLength), centerY - 1), bg);
							GUIUtils.DrawLine(new Vector2(centerX + gapX, centerY - 1), new Vector2(centerX + gapX + armLength, centerY - 1), bg);
							GUIUtils.DrawLine(new Vector2(centerX - 1, centerY - gapY), new Vector2(centerX - 1, centerY - (gapY + armLength)), bg);
							GUIUtils.DrawLine(new Vector2(centerX - 1, centerY + gapY), new Vector2(centerX - 1, centerY + gapY + armLength), bg);
							return false;
						}
						break;
					case ItemClass.EnumCrosshairType.Damage:
						// Icon types keep the current GUI colour with their own alpha: the current
						// alpha times BackgroundGlobalOpacity when that is below 1, else full;
						// e.g. GUI alpha 1 and opacity 0.6 give 0.6. The next five cases repeat
						// this with other textures.
						if (Event.current.type == EventType.Repaint)
						{
							Color color = GUI.color;
							if (___playerUI.xui.BackgroundGlobalOpacity < 1f)
							{
								float a = color.a * ___playerUI.xui.BackgroundGlobalOpacity;
								GUI.color = new Color(color.r, color.g, color.b, a);
							}
							else
							{
								GUI.color = new Color(color.r, color.g, color.b, CrosshairAlpha(_guiInGame));
							}
							// Icons are 44 by 44 pixels centred on the crosshair position, hence
							// the 22-pixel offsets.
							GUI.DrawTexture(new Rect(crosshairPos.x - 22f, crosshairPos.y - 22f, 44f, 44f), _guiInGame.CrosshairDamage);
							GUI.color = color;
							return false;
						}
						break;
					case ItemClass.EnumCrosshairType.Upgrade:
						if (Event.current.type == EventType.Repaint)
						{
							Color color2 = GUI.color;
							if (___playerUI.xui.BackgroundGlobalOpacity < 1f)
							{
								float a2 = color2.a * ___playerUI.xui.BackgroundGlobalOpacity;
								GUI.color = new Color(color2.r, color2.g, color2.b, a2);
							}
							else
							{
								GUI.color = new Color(color2.r, color2.g, color2.b, CrosshairAlpha(_guiInGame));
							}
							GUI.DrawTexture(new Rect(crosshairPos.x - 22f, crosshairPos.y - 22f, 44f, 44f), _guiInGame.CrosshairUpgrade);
							GUI.color = color2;
							return false;
						}
						break;
					case ItemClass.EnumCrosshairType.Repair:
						if (Event.current.type == EventType.Repaint)
						{
							Color color3 = GUI.color;
							if (___playerUI.xui.BackgroundGlobalOpacity < 1f)
							{
								float a3 = color3.a * ___playerUI.xui.BackgroundGlobalOpacity;
								GUI.color = new Color(color3.r, color3.g, color3.b, a3);
							}
							else
							{
								GUI.color = new Color(color3.r, color3.g, color3.b, CrosshairAlpha(_guiInGame));
							}
							GUI.DrawTexture(new Rect(crosshairPos.x - 22f, crosshairPos.y - 22f, 44f, 44f), _guiInGame.CrosshairRepair);
							GUI.color = color3;
							return false;
						}
						break;
					case ItemClass.EnumCrosshairType.PowerSource:
						if (Event.current.type == EventType.Repaint)
						{
							Color color4 = GUI.color;
							if (___playerUI.xui.BackgroundGlobalOpacity < 1f)
							{
								float a4 = color4.a * ___playerUI.xui.BackgroundGlobalOpacity;
								GUI.color = new Color(color4.r, color4.g, color4.b, a4);
							}
							else
							{
								GUI.color = new Color(color4.r, color4.g, color4.b, CrosshairAlpha(_guiInGame));
							}
							GUI.DrawTexture(new Rect(crosshairPos.x - 22f, crosshairPos.y - 22f, 44f, 44f), _guiInGame.CrosshairPowerSource);
							GUI.color = color4;
							return false;
						}
						break;
					case ItemClass.EnumCrosshairType.RepairItems:
						if (Event.current.type == EventType.Repaint)
						{
							Color color5 = GUI.color;
							if (___playerUI.xui.BackgroundGlobalOpacity < 1f)
							{
								float a5 = color5.a * ___playerUI.xui.BackgroundGlobalOpacity;
								GUI.color = new Color(color5.r, color5.g, color5.b, a5);
							}
							else
							{
								GUI.color = new Color(color5.r, color5.g, color5.b, CrosshairAlpha(_guiInGame));
							}
							GUI.DrawTexture(new Rect(crosshairPos.x - 22f, crosshairPos.y - 22f, 44f, 44f), _guiInGame.CrosshairRepair);
							GUI.color = color5;
							return false;
						}
						break;
					case ItemClass.EnumCrosshairType.PowerItem:
						if (Event.current.type == EventType.Repaint)
						{
							Color color6 = GUI.color;
							if (___playerUI.xui.BackgroundGlobalOpacity < 1f)
							{
								float a6 = color6.a * ___playerUI.xui.BackgroundGlobalOpacity;
								GUI.color = new Color(color6.r, color6.g, color6.b, a6);
							}
							else
							{
								GUI.color = new Color(color6.r, color6.g, color6.b, CrosshairAlpha(_guiInGame));
							}
							GUI.DrawTexture(new Rect(crosshairPos.x - 22f, crosshairPos.y - 22f, 44f, 44f), _guiInGame.CrosshairPowerItem);
							GUI.color = color6;
							return false;
						}
						break;
					// Any other crosshair type draws nothing.
					default:
						return false;
				}
			}
			// Cases that break end here with nothing drawn, as do frames with a modal window open:
			// that is Plus or Round with ShowCrosshair off, or Round while aiming.
			return false;
		}
	}
}
