/*
 * Closes the tasks popup, then asks the rate-app manager to trigger, passing true.
 */
using com.calnero.RateApp;
using Zenject;

public class TaskRateApp : UnityEngine.MonoBehaviour
{
    [Inject] RateAppManager _rateAppManager;
    [Inject] PopupManager _popupManager;

    public void OnRateClicked()
    {
        _popupManager.Hide<TasksPopup>();
        _rateAppManager.RequestTrigger(true);
    }
}
