/*
 * Hides the interaction prompt when ShowActivationText is off: a Harmony postfix runs after each
 * XUiC_InteractionPrompt.Update, blanks the prompt's text field and closes its window, so the
 * prompt is suppressed again after every update that would show it.
 */
using HarmonyLib;
using System;
using System.Reflection;
using UnityEngine;

public class GarlaRenShowActivationText
{
	public class GarlaRenShowActivationText_Init : IModApi
	{
		public void InitMod(Mod _modInstance)
		{
			Log.Out(" Loading Patch: " + GetType().ToString());
			Application.SetStackTraceLogType(LogType.Log, StackTraceLogType.None);
			Application.SetStackTraceLogType(LogType.Warning, StackTraceLogType.None);

			Harmony harmony = new Harmony(GetType().ToString());
			harmony.CreateClassProcessor(typeof(PatchXUiC_InteractionPromptUpdate)).Patch();
		}
	}

	/// <summary>
	/// Each Init class patches only its own patch class, under its own Harmony id.
	/// </summary>
	[HarmonyPatch(typeof(XUiC_InteractionPrompt))]
	[HarmonyPatch("Update")]
	[HarmonyPatch(new Type[] { typeof(float) })]
	private class PatchXUiC_InteractionPromptUpdate
	{
		// Reading VideoOptions here can be the first access, which loads the saved file.
		private static void Postfix(XUiC_InteractionPrompt __instance, float _dt, ref string ___text)
		{
			if (!GarlaRen.VideoOptions.ShowActivationText)
			{
				___text = "";
				__instance.xui.playerUI.windowManager.Close(XUiC_InteractionPrompt.ID);
			}
		}
	}
}
