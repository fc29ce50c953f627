/*
 * Suppresses XP pop-ups: a Harmony prefix on XUiC_CollectedItemList.AddIconNotification skips the
 * original call when ShowXPPopUp is off and the icon name is exactly ui_game_symbol_xp.
 */
using HarmonyLib;
using System;
using System.Reflection;
using UnityEngine;

public class ZALRELINVideoOptionHideXPPopup
{
	public class ZALRELINVideoOptionHideXPPopup_Init : IModApi
	{
		public void InitMod(Mod _modInstance)
		{
			Log.Out(" Loading Patch: " + GetType().ToString());
			Application.SetStackTraceLogType(LogType.Log, StackTraceLogType.None);
			Application.SetStackTraceLogType(LogType.Warning, StackTraceLogType.None);

			Harmony harmony = new Harmony(GetType().ToString());
			harmony.CreateClassProcessor(typeof(PatchXUiC_CollectedItemListAddIconNotification)).Patch();
		}
	}

	[HarmonyPatch(typeof(XUiC_CollectedItemList))]
	[HarmonyPatch("AddIconNotification")]
	[HarmonyPatch(new Type[] { typeof(string), typeof(int), typeof(bool) })]
	public class PatchXUiC_CollectedItemListAddIconNotification
	{
		private static bool Prefix(XUiC_CollectedItemList __instance, 
			ref string iconNotifier, ref int count, ref bool _bAddOnlyIfNotExisting)
		{
			if (GarlaRen.VideoOptions.ShowXPPopUp)
				return true;
			else
			{
				// The match is exact and case-sensitive; every other notification, and all of them
				// while the option is on, goes through unchanged.
				if (iconNotifier == "ui_game_symbol_xp")
					return false;
				else
					return true;
			}
		}
	}
}
