/*
 * Hides on-screen icons when ShowOnScreenSprites is off: a Harmony prefix skips each icon's Update
 * and moves its transform to NavObject.InvalidPos. With the option on, the prefix returns true and
 * the game's update runs unchanged.
 */
using HarmonyLib;
using System;
using System.Reflection;
using UnityEngine;

public class GarlaRenShowOnScreenSprites
{
	public class GarlaRenShowOnScreenSprites_Init : IModApi
	{
		public void InitMod(Mod _modInstance)
		{
			Log.Out(" Loading Patch: " + GetType().ToString());
			Application.SetStackTraceLogType(LogType.Log, StackTraceLogType.None);
			Application.SetStackTraceLogType(LogType.Warning, StackTraceLogType.None);

			Harmony harmony = new Harmony(GetType().ToString());
			harmony.CreateClassProcessor(typeof(PatchXUiC_OnScreenIconsOnScreenIconUpdate)).Patch();
		}
	}

	[HarmonyPatch(typeof(XUiC_OnScreenIcons.OnScreenIcon))]
	[HarmonyPatch("Update")]
	[HarmonyPatch(new Type[] { typeof(Vector3), typeof(Vector3), typeof(Vector3), typeof(XUi), typeof(int) }
		, new ArgumentType[] { ArgumentType.Normal, ArgumentType.Normal, ArgumentType.Normal, ArgumentType.Normal, ArgumentType.Ref })]
	public class PatchXUiC_OnScreenIconsOnScreenIconUpdate
    {
		private static bool Prefix(XUiC_OnScreenIcons.OnScreenIcon __instance)
		{
			if (!GarlaRen.VideoOptions.ShowOnScreenSprites)
			{ 
				__instance.Transform.localPosition = NavObject.InvalidPos;
				return false;
			}
			else
				return true;
		}
	}
}
