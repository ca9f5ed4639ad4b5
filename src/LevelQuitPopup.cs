/*
 * Runs the confirmation popup for leaving a level in progress. Init rebuilds the target progress
 * rows, and Start hides the lives info and shrinks the content when lives are unlimited. Continue
 * and close only hide the popup and unlock user actions. Quit can first show a delivery or orange
 * event warning with both buttons moved into it. A later quit click completes the exit, records a
 * Quit result when any move was used, and goes to the level entry popup, the main scene or the
 * editor.
 */
using com.calnero.localization;
using Match3;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Zenject;

public class LevelQuitPopup : BasePopup
{
    #region ZenjectTransactions

    [Inject] private LifeManager _lifeManager;
    [Inject] private LoadingManager _loadingManager;
    [Inject] private Match3ResultTracker _match3ResultTracker;
    [Inject] private LevelManager _levelManager;
    [Inject] private WeeklyEventManager _weeklyEventManager;
    [Inject] private OrangeEventHelper _orangeEventHelper;
    [Inject] private UnlimitedTypeManager _unlimitedTypeManager;
    [Inject] private LocalizationManager _localizationManager;
    [Inject] private SeasonalEventManager _seasonalEventManager;

    #endregion

    #region RegularVariables

    public GameObject lifeInfoArea;
    public LayoutGroup layout;
    public LevelQuitPopupTargetItem QuitPopupTargetItem;
    public RectTransform mainContentArea;
    public Button continueButton;
    public Button quitButton;
    public RectTransform buttonDeliveryEventRoot;
    public GameObject deliveryEventWarningArea;
    public Animator deliveryEventWarningAnimator;
    public TextMeshProUGUI deliveryEventWarningInfoText;
    public RectTransform buttonOrangeEventRoot;
    public GameObject orangeEventWarningArea;
    public Animator orangeEventWarningAnimator;
    public TextMeshProUGUI orangeEventWarningInfoText;
    public TextMeshProUGUI orangeEventWarningAmountIconText;

    private bool isDeliveryEventWarningShown;
    private bool isOrangeEventWarningShown;

    #endregion
    
    /// <summary>
    /// Every close path ends here, so the time scale is put back to normal speed.
    /// </summary>
    public override void OnClose()
    {
        base.OnClose();
        Time.timeScale = 1;
    }

    public void Init()
    {
        // Removes rows from any earlier Init so reopening does not duplicate targets.
        foreach (var trans in layout.transform)
        {
            Transform transform = (Transform) trans;
            Destroy(transform.gameObject);
        }

        foreach (var target in TargetManager.Instance.currentTargets)
        {
            LevelQuitPopupTargetItem item = Instantiate(QuitPopupTargetItem, Vector3.zero, Quaternion.identity, layout.transform);
            item.Init(target);
        }
    }

    protected void Start()
    {
        // Lives info is hidden under unlimited lives, and the content area is then resized
        // vertically to 650 with its current anchors.
        lifeInfoArea.SetActive(
            !_unlimitedTypeManager.IsActive(UnlimitedType.Lives));
        
        
        if(_unlimitedTypeManager.IsActive(UnlimitedType.Lives)) 
            mainContentArea.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 650);
    }
    
    /// <summary>
    /// Close and continue behave the same: hide the popup and re-enable player input.
    /// </summary>
    public void CloseButtonClick() {
        PopupManager.Hide<LevelQuitPopup>();
        StateManager.Instance.UnlockUserActions();

    }

    public void ContinueButtonClick() {
        PopupManager.Hide<LevelQuitPopup>();
        StateManager.Instance.UnlockUserActions();
    }

    public void QuitButtonClick() {
        // Same order as the out-of-moves popup: the delivery warning on the first try, else the
        // orange warning when the earned amount is positive. Each shows once, and the following
        // quit click completes the exit.
        if (_weeklyEventManager.IsEventActive(WeeklyEventType.DeliveryEvent) && !isDeliveryEventWarningShown) {
            if (_match3ResultTracker.GetTryCount() == 1) {
                isDeliveryEventWarningShown = true;
                deliveryEventWarningArea.SetActive(true);

                deliveryEventWarningAnimator.Play("Open", -1, 0);
                // Evaluates the animator immediately so the first frame of Open is applied now
                // instead of on the next animator update.
                deliveryEventWarningAnimator.Update(0);

                deliveryEventWarningInfoText.text = _localizationManager.GetLocalizedString(GetDeliveryEventKey(), "Amount", _weeklyEventManager.GetEventInfo(WeeklyEventType.DeliveryEvent).firstTryReward.ToString());
                // Both buttons move into the warning layout so the player can still continue or
                // confirm the quit from there.
                continueButton.transform.SetParent(buttonDeliveryEventRoot);
                quitButton.transform.SetParent(buttonDeliveryEventRoot);
            }
            else {
                CompleteQuit();
            }
        }
        else if (_weeklyEventManager.IsEventActive(WeeklyEventType.OrangeEvent) && !isOrangeEventWarningShown) {
            if (_orangeEventHelper.GetEarnedAmount() > 0) {
                isOrangeEventWarningShown = true;
                orangeEventWarningArea.SetActive(true);

                orangeEventWarningAnimator.Play("Open", -1, 0);
                orangeEventWarningAnimator.Update(0);

                orangeEventWarningInfoText.text = _localizationManager.GetLocalizedString("ui.popup.levelquit.orangeevent.warning", "Amount", _orangeEventHelper.GetEarnedAmount().ToString());
                orangeEventWarningAmountIconText.text = "+" + _orangeEventHelper.GetEarnedAmount();
                continueButton.transform.SetParent(buttonOrangeEventRoot);
                quitButton.transform.SetParent(buttonOrangeEventRoot);

            }
            else {
                CompleteQuit();
            }
        }
        else {
            CompleteQuit();
        }
    }

    private string GetDeliveryEventKey() {
        if (_seasonalEventManager.IsEventActive())
            return "ui.popup.levelquit.deliveryevent.warning.seasonal";
        else
            return "ui.popup.levelquit.deliveryevent.warning";
    }
    
    /// <summary>
    /// Popup and board are hidden before branching, so both the editor and the normal path start
    /// from a hidden board.
    /// </summary>
    private void CompleteQuit() {
        PopupManager.Hide<LevelQuitPopup>();
        _levelManager.HideBoard();

        if (_levelManager.IsEditorMode()) {
            _levelManager.ClearAll();
            SceneManager.LoadSceneAsync("Match3EditorScene");
        }
        else {
            // A quit before any move was used records no result and sends no quit or level logs.
            if (LimitManager.Instance.AnyMoveUsed()) {
                _match3ResultTracker.OnMatch3End(Match3ResultType.Quit, LimitManager.Instance.GetRemainingMoves(), _levelManager.currentLevelData.moveLimit);
                MetricsManager.Instance.SendLevelQuitLogs();
                MetricsManager.Instance.SendLevelLogs();
            }
            
            // Unlike a loss, quitting offers no booster recommendation; with a life left it goes
            // straight to the level entry popup.
            if (_lifeManager.HasLife()) {
                PopupManager.Show<LevelEnterPopup>().Init(true);
            }
            else {
                _loadingManager.LoadMainScene();
            }
        }
    }
}
