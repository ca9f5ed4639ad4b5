using UnityEngine.Events;

namespace com.calnero.RateApp
{
    /// <summary>
    /// The game's side of the rate flow: its thresholds, its popups and the store page.
    /// </summary>
    public interface IRateAppHandler
    {
        int GetTaskTriggerParameters();
        RateAppCooldownData GetCooldownParameters(int cooldownIndex);
        RateAppTriggerData GetTriggerParameters(int cooldownIndex);
        void RedirectToStorePage();
        void ShowLikeConfirmationPopup(UnityAction yesCallback, UnityAction noCallback);
        void ShowRateConfirmationPopup(UnityAction yesCallback, UnityAction noCallback);
        int GetServerTimeInSec();
    }
}
