/*
 * Hides the target health bar when the ShowZombieHealthBar video option is off. The mod init
 * registers a Harmony prefix on XUiC_TargetBar.Update, which then decides on each frame whether
 * the game's Update runs.
 */
using HarmonyLib;
using System;
using System.Reflection;
using UnityEngine;

public class GarlaRenShowZombieHealthBar
{
	public class GarlaRenShowZombieHealthBar_Init : IModApi
	{
		public void InitMod(Mod _modInstance)
		{
			Log.Out(" Loading Patch: " + GetType().ToString());
			Application.SetStackTraceLogType(LogType.Log, StackTraceLogType.None);
			Application.SetStackTraceLogType(LogType.Warning, StackTraceLogType.None);

			Harmony harmony = new Harmony(GetType().ToString());
			harmony.CreateClassProcessor(typeof(PatchXUiC_TargetBarUpdate)).Patch();
		}
	}

	[HarmonyPatch(typeof(XUiC_TargetBar))]
	[HarmonyPatch("Update")]
	[HarmonyPatch(new Type[] { typeof(float) })]
	public class PatchXUiC_TargetBarUpdate
	{
		// Returning false skips the game's Update for that frame, while true lets it run
		// unchanged, so the option is checked anew every frame.
		private static bool Prefix(XUiC_TargetBar __instance)
		{
			if (!GarlaRen.VideoOptions.ShowZombieHealthBar)
			{
				// The bar is hidden explicitly because skipping Update would otherwise leave its
				// last visibility in place.
				__instance.ViewComponent.IsVisible = false;
				return false;
			}
			else
				return true;
		}
	}
}
