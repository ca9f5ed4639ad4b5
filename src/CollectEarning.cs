/*
 * Plays the collect-earnings animation over the HUD and grants the pending cutscene rewards
 * partway through. The HUD enters a cutscene state in which everything except the top
 * CollectEarnings element is hidden and cannot be used. The tween's end callback undoes each of
 * these changes before completing. ExecuteInstant also plays the full animation.
 */
using UnityEngine;
using Zenject;
using com.calnero.sounds;

public class CollectEarning : CutsceneCommand, INotSkipableCommand
{
    [Inject] private SceneResourceHolder _sceneResourceHolder;
    [Inject] private PopupManager _popupManager;
    [Inject] private SoundManager _soundManager;

    public override void Execute()
    {
        HudController hudController = _sceneResourceHolder.Hud;
        hudController.Show("Cutscene");
        hudController.HideAllExceptTop("CollectEarnings");
        hudController.DisableInteractions("CollectEarnings");

        // The tween prefab is loaded from Resources and cloned under the popup manager's default
        // canvas; the clone is destroyed in the end callback.
        CollectEarningTween collectEarningTween = Resources.Load<CollectEarningTween>("Prefabs/Tween/CollectEarningTween");
        collectEarningTween = GameObject.Instantiate(collectEarningTween, _popupManager.DefaultCanvas);

        _soundManager.PlaySound("14", false);

        collectEarningTween.Tween(() =>
        {
            AfterCutsceneRewardGiver.Instance.GiveRewards();
        }, () =>
        {
            GameObject.Destroy(collectEarningTween.gameObject);
            hudController.Hide("Cutscene");
            hudController.ShowAllExceptTop("CollectEarnings");
            hudController.EnableInteractions("CollectEarnings");
            Complete();
        });
    }

    public override void ExecuteInstant()
    {
        Execute();
    }
}
