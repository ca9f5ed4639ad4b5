/*
 * Sets the player's level through the mock score manager to the typed LevelSet, which is prefilled
 * with the current level. After that it refreshes the HUD's level display when a HUD with a Hud
 * component exists. When a MainObject is present, it asks that object's MainSceneLoader to recheck
 * booster unlocks.
 */
using Zenject;
using UnityEngine;
using com.calnero.managers.cheatManager;

public class CheatLevel : BaseCheat
{
    [Inject] private MockScoreManager _mockScoreManager;
    [Inject] private SceneResourceHolder _sceneResourceHolder;

	public override void Prepare()
	{
		CheatArgumentHelper.SetIntArgument(this, "LevelSet", _mockScoreManager.GetLevel());
	}

	public override void ApplyCheat()
	{
		int? level = CheatArgumentHelper.GetIntArgument(this, "LevelSet");
        
		if (level.HasValue)
        {
            _mockScoreManager.SetLevelCheat(level.Value);

            HudController hudController = _sceneResourceHolder.Hud;
            // Both checks let the cheat run when no HUD controller is registered or it lacks a Hud
            // component.
            if (hudController != null)
            {
                Hud hud = hudController.GetComponent<Hud>();
                if (hud != null)
                {
                    hud.RefreshLevel();
                }
            }

            // GameObject.Find only returns active objects, so nothing is rechecked when MainObject
            // is missing or inactive.
            GameObject mainGameObject = GameObject.Find("MainObject");
            if (null != mainGameObject)
            {
                MainSceneLoader mainSceneLoader = mainGameObject.GetComponent<MainSceneLoader>();

                mainSceneLoader.CheckBoosterUnlocks();
            }
        }
	}
}
