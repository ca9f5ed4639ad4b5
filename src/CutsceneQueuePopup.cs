/*
 * Plays the cutscene named by the popup's first parameter. If another cutscene is running, it
 * waits for that one to complete first. The popup hides itself in the same Start call.
 */
using UnityEngine;
using Zenject;

public class CutsceneQueuePopup : BasePopup
{
    [Inject]
    CutsceneManager _cutsceneManager;

    private void Start()
    {
        var cutsceneName = Data.Parameters[0].ToString();

        if (_cutsceneManager.IsAnyCutsceneRunning())
        {
            Debug.LogWarning($"Popup başka bir cutscene'in başlaması ile kapandığı için {cutsceneName} şimdiki cutscene bitince oynatılacak.");
            // The new cutscene is chained to the running cutscene's OnComplete, so it starts only
            // after that one ends.
            _cutsceneManager.currentCutscene.OnComplete.Then(() => _cutsceneManager.PlayCutsceneByName(cutsceneName));
        }
        else
            _cutsceneManager.PlayCutsceneByName(cutsceneName);

        PopupManager.Hide<CutsceneQueuePopup>();
    }
}
