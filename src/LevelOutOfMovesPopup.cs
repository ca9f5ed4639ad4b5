/*
 * Runs the popup that offers extra moves for coins or else ends the level as a loss. Start builds
 * the remaining-target rows, spawns a booster shop HUD next to the popup, and prices the offer by
 * how many extra moves were already bought. A close click can first show a one-time delivery or
 * orange event warning. A later close, or a warning's own close button, logs the loss and goes to
 * a booster recommendation, the level entry popup, the main scene or the editor scene. Play buys
 * the offer or opens the bank.
 */
using System.Collections.Generic;
using com.calnero.localization;
using com.calnero.managers.inventoryManager;
using Match3;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Zenject;

public class LevelOutOfMovesPopup : BasePopup
{

    #region ZenjectTransactions
    
    [Inject] private InventoryManager _inventoryManager;
    [Inject] private LifeManager _lifeManager;
    [Inject] private LoadingManager _loadingManager;
    [Inject] private LevelManager _levelManager;
    [Inject] private Match3ResultTracker _match3ResultTracker;
    [Inject] private OutOfMovesOfferManager _outOfMovesOfferManager;
    [Inject] private WeeklyEventManager _weeklyEventManager;
    [Inject] private OrangeEventHelper _orangeEventHelper;
    [Inject] private LocalizationManager _localizationManager;
    [Inject] private SeasonalEventManager _seasonalEventManager;

    #endregion

    #region RegularVariables

    public Button CloseButton;
    public Button PlayOnButton;
    public Button deliveryEventCloseButton;
    public Button orangeEventCloseButton;
    public Transform RemainPanel;
    public LevelRemainItem LevelRemainItemPrefab;
    public Text priceText;
    public OutOfMovesOfferLayoutsController offerLayoutsController;
    public GameObject deliveryEventWarningArea;
    public Animator deliveryEventWarningAnimator;
    public Text deliveryEventWarningInfoText;
    public GameObject orangeEventWarningArea;
    public Animator orangeEventWarningAnimator;
    public Text orangeEventWarningInfoText;
    public TextMeshProUGUI orangeEventWarningAmountIconText;
    public RectTransform continueButtonMainRoot;
    public RectTransform continueButtonDeliveryEventRoot;
    public RectTransform continueButtonOrangeEventRoot;
    public GameObject boosterShopHudPrefab;


    private BoosterShopHud boosterShopHud;
    private int _level;
    private List<TargetModel> _targets;
    private OutOfMovesOfferInfo offerInfo;

    private bool isDeliveryEventWarningShown;
    private bool isOrangeEventWarningShown;

    #endregion
    
    
    private void Start() {
        CloseButton.onClick.AddListener(CloseButtonClicked);
        PlayOnButton.onClick.AddListener(PlayButtonClicked);
        deliveryEventCloseButton.onClick.AddListener(DeliveryEventCloseButtonClicked);
        orangeEventCloseButton.onClick.AddListener(OrangeEventCloseButtonClicked);
        // The HUD is parented two levels up, outside the popup, and made the last sibling so it
        // draws above it; it receives the popup and inventory managers before Init.
        boosterShopHud = Instantiate(boosterShopHudPrefab, transform.parent.parent).GetComponent<BoosterShopHud>();
        boosterShopHud.transform.SetAsLastSibling();
        boosterShopHud.popupManager = PopupManager;
        boosterShopHud.inventoryManager = _inventoryManager;
        boosterShopHud.Init();
        boosterShopHud.Show();
        // One remaining-target row per current target; the drop type is also set on the row's own
        // TargetItemViewUI component.
        foreach (var levelTarget in TargetManager.Instance.currentTargets)
        {
            var item = Instantiate(LevelRemainItemPrefab, RemainPanel, false);
            item.Init(levelTarget);
            item.GetComponent<Match3.TargetItemViewUI>().SetDropType(levelTarget);
        }

        // Offers are requested starting at 1: with no extra-move purchases yet the count is 0 and
        // offer 1 is fetched, and after two purchases offer 3.
        offerInfo = _outOfMovesOfferManager.GetOfferInfo(MetricsManager.Instance.GetExtraMoveBuyCount()+1);

        offerLayoutsController.SetOffer(offerInfo);
        
        priceText.text = offerInfo.coinPrice.ToString();
        
        // Both warnings stay hidden until a close click decides to show one.
        deliveryEventWarningArea.SetActive(false);
        orangeEventWarningArea.SetActive(false);
    }

    public void Init() {
    }

    /// <summary>
    /// Close is two-step when an event reward is involved: the first click shows a warning and sets
    /// its flag, and a later click falls past it. Delivery is checked first, so if both events
    /// qualify, successive clicks show the delivery warning, then the orange one, then close.
    /// </summary>
    private void CloseButtonClicked() {

        if (_weeklyEventManager.IsEventActive(WeeklyEventType.DeliveryEvent) && !isDeliveryEventWarningShown) {
            // The delivery warning appears only on the first try, and its text quotes the event's
            // firstTryReward; on later tries close goes straight through.
            if (_match3ResultTracker.GetTryCount() == 1) {
                isDeliveryEventWarningShown = true;
                deliveryEventWarningArea.SetActive(true);
                deliveryEventWarningAnimator.Play("Open", -1, 0);
                deliveryEventWarningInfoText.text = _localizationManager.GetLocalizedString(GetDeliveryEventKey(), "Amount", _weeklyEventManager.GetEventInfo(WeeklyEventType.DeliveryEvent).firstTryReward.ToString());
                // Moves the play button into the warning layout so buying moves is still offered
                // beside the warning.
                PlayOnButton.transform.SetParent(continueButtonDeliveryEventRoot);
            }
            else {
                CompleteClose();
            }
        }
        else if (_weeklyEventManager.IsEventActive(WeeklyEventType.OrangeEvent) && !isOrangeEventWarningShown) {
            // Warns only when the helper reports a positive earned amount; zero earned closes at
            // once.
            if (_orangeEventHelper.GetEarnedAmount() > 0) {
                isOrangeEventWarningShown = true;
                orangeEventWarningArea.SetActive(true);
                orangeEventWarningAnimator.Play("Open", -1, 0);
                orangeEventWarningInfoText.text = _localizationManager.GetLocalizedString("ui.popup.outofmoves.orangeevent.warning", "Amount", _orangeEventHelper.GetEarnedAmount().ToString());
                orangeEventWarningAmountIconText.text = "+" + _orangeEventHelper.GetEarnedAmount();
                PlayOnButton.transform.SetParent(continueButtonOrangeEventRoot);
            }
            else {
                CompleteClose();
            }
        }
        else {
            CompleteClose();
        }
    }

    /// <summary>
    /// Picks the seasonal wording of the warning key while a seasonal event is active.
    /// </summary>
    private string GetDeliveryEventKey() {
        if (_seasonalEventManager.IsEventActive())
            return "ui.popup.outofmoves.deliveryevent.warning.seasonal";
        else
            return "ui.popup.outofmoves.deliveryevent.warning";
    }
    
    private void DeliveryEventCloseButtonClicked() {
        CompleteClose();
    }
    
    private void OrangeEventCloseButtonClicked() {
        CompleteClose();
    }

    /// <summary>
    /// Logs the failure first, then either clears level state and reloads the editor scene, or
    /// closes the popup and board and records a Lose with the remaining moves and the level's move
    /// limit.
    /// </summary>
    private void CompleteClose() {
        MetricsManager.Instance.SendLevelFailLogs();

        if (_levelManager.IsEditorMode()) {
            _levelManager.ClearAll();
            SceneManager.LoadSceneAsync("Match3EditorScene");
        }
        else {
            ClosePopup();
            _levelManager.HideBoard();
            // The left panel is optional; it is hidden only when an object with that name is
            // found.
            GameObject leftPanel = GameObject.Find("LeftPanel");
            if (leftPanel != null)
                leftPanel.SetActive(false);

            _match3ResultTracker.OnMatch3End(Match3ResultType.Lose, LimitManager.Instance.GetRemainingMoves(), _levelManager.currentLevelData.moveLimit);
            
            // With a life left the player is sent toward a retry, through a booster recommendation
            // when one exists; with no life the main scene loads.
            if (_lifeManager.HasLife()) {
                BoosterType recommendation = BoosterManager.Instance.CheckRecommendation();

                if (recommendation != BoosterType.None) {
                    PopupManager.Show<BoosterRecommendationPopup>().Init(recommendation);
                }
                else {
                    PopupManager.Show<LevelEnterPopup>().Init(true);
                }
            }
            else {
                _loadingManager.LoadMainScene();
            }
        }
    }

    /// <summary>
    /// Blocks repeat clicks during a purchase; it is reset only on failure, so after a successful
    /// purchase further clicks do nothing.
    /// </summary>
    private bool playClicked = false;
    
    private void PlayButtonClicked() {
        if (!playClicked) {
            playClicked = true;
            // Success closes the popup; failure clears the guard so the player can try again after
            // the bank popup.
            if (_outOfMovesOfferManager.PurchaseOffer(offerInfo)) {
                ClosePopup();
            }
            else {
                playClicked = false;
                PopupManager.Show<BankPopup>();
            }
        }
    }
    
    /// <summary>
    /// With a HUD, the popup is hidden only inside the HUD's Hide callback, after the HUD object is
    /// destroyed and the field cleared; without one the popup hides at once.
    /// </summary>
    private void ClosePopup() {
        if (boosterShopHud != null) {
            boosterShopHud.Hide(() => {
                Destroy(boosterShopHud.gameObject);
                boosterShopHud = null;
                PopupManager.Hide<LevelOutOfMovesPopup>();
            });
        }
        else {
            PopupManager.Hide<LevelOutOfMovesPopup>();
        }
    }
}
