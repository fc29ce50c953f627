/*
 * Each test gets a scene from LoadedMod.NewScene with the named options and picks the held item's
 * crosshair type. It then runs one Scene.Frame and compares the log lines that GUI.Drawn
 * collected. Frame clears that list first, so only this frame's draws count.
 */
using UnityEngine;
using Xunit;
using CrosshairType = ItemClass.EnumCrosshairType;

public class CrosshairTests
{
	/// <summary>
	/// What one frame draws while the player holds an item with the given crosshair.
	/// </summary>
	private static string[] Draw(Scene _scene, CrosshairType _type)
	{
		_scene.player.inventory.holdingItem.CrosshairType = _type;
		_scene.Frame();
		return GUI.Drawn.ToArray();
	}

	[Fact]
	public void PlusIsDrawnInTheChosenColourWithTheHudsAlpha()
	{
		Scene scene = LoadedMod.NewScene(("ShowCrosshair", true), ("CrosshairColor", new Color(1f, 0f, 0f, 1f)));
		scene.hud.crosshairAlpha = 0.5f;
		// At 1920x1080 the 24-pixel texture sits at 960 - 12 = 948 and 540 - 12 = 528. Its alpha
		// is 0.5 x 255 = 127.5, which rounds to 128, hex 80.
		Assert.Equal(new[] { "DrawTexture CrosshairTexture at (948, 528, 24x24) in #FF000080" }, Draw(scene, CrosshairType.Plus));
	}

	[Fact]
	public void RoundOpensWithSpreadAccuracyScreenWidthAndFieldOfViewAndHidesWhileAiming()
	{
		Scene scene = LoadedMod.NewScene(("ShowCrosshair", true), ("CrosshairColor", new Color(0f, 0f, 1f, 1f)));
		// Scene's constructor sets Screen.width back to 1920, so this change lasts only for this
		// scene.
		Screen.width = 1280;
		scene.player.cameraTransform.GetComponent<Camera>().fieldOfView = 64f;
		((ItemActionRanged.ItemActionDataRanged)scene.player.inventory.holdingItemData.actionData[0]).lastAccuracy = 0.5f;
		scene.player.inventory.holdingItemData.itemValue.Effects[PassiveEffects.SpreadDegreesHorizontal] = 8f;
		scene.player.inventory.holdingItemData.itemValue.Effects[PassiveEffects.SpreadDegreesVertical] = 2f;
		// 1280 / 64 = 20 pixels a degree: 8° x 0.5 x 0.5 x 20 = 40 pixels across, 2° gives 10 up and down.
		string[] drawn = Draw(scene, CrosshairType.Round);
		Assert.Equal(12, drawn.Length);
		Assert.Contains("DrawLine (680, 540) to (698, 540) in #0000FFFF", drawn);
		Assert.Contains("DrawLine (640, 530) to (640, 512) in #0000FFFF", drawn);
		// The left arm starts 40 pixels left of centre, at 600, and this black line runs one pixel
		// below it.
		Assert.Contains("DrawLine (600, 541) to (582, 541) in #000000FF", drawn);

		scene.player.AimingGun = true;
		Assert.Empty(Draw(scene, CrosshairType.Round));
		Assert.Equal(12, Draw(scene, CrosshairType.RoundNoCenter).Length);
	}

	[Fact]
	public void ToolIconIsDrawn44PixelsSquareFadedWithTheUiOpacityBelowOne()
	{
		Scene scene = LoadedMod.NewScene();
		// GUI.color is static and no scene resets it, so an earlier test could have left another
		// colour.
		GUI.color = Color.white;
		Assert.Equal(new[] { "DrawTexture CrosshairDamage at (938, 518, 44x44) in #FFFFFFFF" }, Draw(scene, CrosshairType.Damage));
		scene.xui.BackgroundGlobalOpacity = 0.5f;
		Assert.Equal(new[] { "DrawTexture CrosshairDamage at (938, 518, 44x44) in #FFFFFF80" }, Draw(scene, CrosshairType.Damage));
	}

	[Fact]
	public void NothingIsDrawnWhenHiddenByTheSettingOrTheHudOrWhenThePlayerIsDead()
	{
		Scene scene = LoadedMod.NewScene(("ShowCrosshair", false));
		Assert.Empty(Draw(scene, CrosshairType.Plus));
		Assert.Empty(Draw(scene, CrosshairType.Round));

		scene = LoadedMod.NewScene(("ShowCrosshair", true));
		scene.player.Health = 0;
		Assert.Empty(Draw(scene, CrosshairType.Plus));

		// No options are passed, so the HUD's own showCrosshair is the only setting this case
		// changes.
		scene = LoadedMod.NewScene();
		scene.hud.showCrosshair = false;
		Assert.Empty(Draw(scene, CrosshairType.Plus));
	}
}
