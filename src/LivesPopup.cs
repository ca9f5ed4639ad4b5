/*
 * Shows the player's lives with a countdown and offers refill, send and ask actions. Start records
 * the popup's initial size, wires the buttons, hides the HUD and characters, draws the state, and
 * subscribes so DisplayLifeGain reruns on every life update. DisplayLifeGain picks one of three
 * views: infinite lives, full lives, or a countdown to the next life. Only at zero lives without
 * infinite lives does it show the refill button at full popup height. Send and ask open
 * LifeRequestPopup with the matching flag, and closing reopens NoStarPopup when Init asked for it.
 */
using com.calnero.managers.exchangeManager;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using com.calnero.localization.ui;
using com.calnero.managers.inventoryManager;
using TMPro;
using RSG;

public class LivesPopup : BasePopup
{
    private const string PopupName = "LivesPopup";
    private const string FullTitleTranslation = "ui.popup.lives.title.full";
    private const string RefillitleTranslation = "ui.popup.lives.title.refill";

    [Inject]
    private LifeManager _lifeManager;

    [Inject]
    private UnlimitedTypeManager _unlimitedTypeManager;

    [Inject]
    private InventoryManager _inventoryManager;

    [Inject]
    private SceneResourceHolder _sceneResourceHolder;

    [Inject]
    private LogManager _logManager;

    [Inject]
    private CharacterManager _characterManager;

    [SerializeField]
    private Button RefillButton;

    [SerializeField]
    private Button CloseButton;

    [SerializeField]
    private Button SendLifeButton;

    [SerializeField]
    private Button AskForLifeButton;

    [SerializeField]
    private LocalizedLabelUI Title;

    [SerializeField]
    private LocalizedLabelUI NextText;

    [SerializeField]
    private TextMeshProUGUI Life;

    [SerializeField]
    private TextMeshProUGUI RefillCost;

    [SerializeField]
    private TimeDifferenceUI Time;

    [SerializeField]
    private GameObject LivesFull;

    [SerializeField]
    private GameObject NextIn;

    [SerializeField]
    private Image InfiniteImage;

    /// <summary>
    /// The refill label shows this exchange's Value negated, so a negative Value appears as a
    /// positive cost.
    /// </summary>
    private ExchangeData _refillCost = new ExchangeData(ExchangeType.Gold, 1, -1 * 900);

    private float initialHeight;
    private float initialWidth;

    private RectTransform rectTransform;
    private RectTransform refillRectTransform;
    private bool _openedByGetMoreStarPoup;

    /// <summary>
    /// Must be called with true for closing to reopen NoStarPopup. Otherwise the flag stays false.
    /// </summary>
    public void Init(bool openedByGetMoreStarPoup)
    {
        _openedByGetMoreStarPoup = openedByGetMoreStarPoup;
    }

    // Use this for initialization
    void Start()
    {
        rectTransform = this.GetComponent<RectTransform>();
        refillRectTransform = RefillButton.GetComponent<RectTransform>();

        // The original size is recorded before UpdateLivesProcess below, because that call resizes
        // the popup and later resizes must work from these values.
        initialHeight = rectTransform.sizeDelta.y; ;
        initialWidth = rectTransform.sizeDelta.x; ;

        CloseButton.onClick.AddListener(Close);
        SendLifeButton.onClick.AddListener(SendLife);
        AskForLifeButton.onClick.AddListener(AskForLives);
        //Hide Hud and UI
        if (_sceneResourceHolder.Hud != null)
        {
            // Keyed by PopupName, and OnClose and OnDestroy undo these calls with the same key.
            _sceneResourceHolder.Hud.HideAllExceptTop(PopupName);
            _sceneResourceHolder.Hud.HideSettingsButton(PopupName);
            _sceneResourceHolder.Hud.DisableInteractions(PopupName);
            _sceneResourceHolder.Hud.SetChildIndexTopOfPopups(PopupName);
        }
        // Characters are shown again in OnDestroy, not in OnClose.
        _characterManager.HideCharacters(Data.Name);

        UpdateLivesProcess();

        // Subscribes after the first draw, and OnClose unsubscribes.
        _lifeManager.OnLifeUpdate += UpdateLivesProcess;
        PopupManager.EnsureLoaded<LifeRequestPopup>();
    }

    private void Close()
    {
        PopupManager.Hide<LivesPopup>();
    }

    public override void OnClose()
    {
        base.OnClose();
        // Chains back to NoStarPopup only when Init(true) was called.
        if (_openedByGetMoreStarPoup)
        {
            PopupManager.Show<NoStarPopup>();
        }
        _lifeManager.OnLifeUpdate -= UpdateLivesProcess;

        if (_sceneResourceHolder.Hud != null)
        {
            _sceneResourceHolder.Hud.ShowAllExceptTop(PopupName);
            _sceneResourceHolder.Hud.ShowSettingsButton(PopupName);
            _sceneResourceHolder.Hud.EnableInteractions(PopupName);
        }
    }

    private void OnDestroy()
    {
        base.OnDestroy();

        if (_sceneResourceHolder.Hud != null)
        {
            _sceneResourceHolder.Hud.SetChildIndexBelowOfPopups(PopupName);
        }

        _characterManager.ShowCharacters(Data.Name);
    }


    private void UpdateLivesProcess()
    {
        DisplayLifeGain();
    }

    private void RefillLives()
    {
        //gold to life. cost gold, gain life
        if (_inventoryManager.Process(_refillCost, 200001, 0, null))
        {
            // After a successful payment the refill listener is removed, so a second tap cannot
            // charge again before the popup closes. Lives then rise by GetMaxGainAmount.
            _logManager.logAction(200001);
            RefillButton.onClick.RemoveAllListeners();
            _lifeManager.GainLife(_lifeManager.GetMaxGainAmount(), 200001, 0, null);
            Close();
        }
        else
        {
            // When payment fails, BankPopup opens and this popup stays open.
            PopupManager.Show<BankPopup>();
        }
    }

    private void AskForLives()
    {
        // Opens the request popup in ask mode, then closes this one.
        PopupManager.Show<LifeRequestPopup>(new LifeRequestPopupData(false));
        Close();
    }

    private void SendLife()
    {
        // Opens the request popup in send mode, then closes this one.
        PopupManager.Show<LifeRequestPopup>(new LifeRequestPopupData(true));
        Close();
    }

    private void DisplayLifeGain()
    {
        int mAmount = _lifeManager.GetLife();

        // Infinite lives are checked first, then full lives, shown when GetMaxGainAmount is 0.
        // Example: infinite lives with 0 lives left shows the infinite view and no refill button.
        bool isLifeInfinite = _unlimitedTypeManager.IsActive(UnlimitedType.Lives);

        //Set Title and Text
        if (isLifeInfinite)
        {
            InfiniteImage.gameObject.SetActive(true);
            LivesFull.gameObject.SetActive(false);
            NextIn.gameObject.SetActive(true);
            Life.gameObject.SetActive(false);
            Title.SetLocalizationTextKey("ui.popup.lives.title.infinite");
            NextText.SetLocalizationTextKey("ui.popup.lives.countdown.infinite");

            // The countdown shows the time left on unlimited lives instead of the time to the next
            // life.
            int remainingTime = _unlimitedTypeManager.GetRemainingTime(UnlimitedType.Lives);
            //Set Remaining Infinite Lives Time
            Time.SetCountdown(remainingTime);
        }
        else if (_lifeManager.GetMaxGainAmount() == 0)
        {
            // In the full view NextIn is hidden, so no countdown shows and NextText is left as it
            // was.
            InfiniteImage.gameObject.SetActive(false);
            LivesFull.gameObject.SetActive(true);
            NextIn.gameObject.SetActive(false);
            Life.gameObject.SetActive(false);
            Title.SetLocalizationTextKey(FullTitleTranslation);
        }
        else
        {
            Title.SetLocalizationTextKey(RefillitleTranslation);
            NextText.SetLocalizationTextKey("ui.popup.lives.countdown.nextlifein");
            LivesFull.gameObject.SetActive(false);
            InfiniteImage.gameObject.SetActive(false);
            NextIn.gameObject.SetActive(true);
            Life.gameObject.SetActive(true);
            Life.text = mAmount.ToString();

            int remainingTime = _lifeManager.GetNextUpdateRemainingTime();
            //Set Remaining Time For Next Life
            Time.SetCountdown(remainingTime);
        }

        //Set Refill Cost.
        if (mAmount == 0 && !isLifeInfinite)
        {
            //Set Size Of Popup. Due to there is Full bank image.
            RefillButton.gameObject.SetActive(true);
            // Runs on every life update, so the listener is taken off before it is added, and one
            // tap calls RefillLives once.
            RefillButton.onClick.RemoveAllListeners();
            RefillButton.onClick.AddListener(RefillLives);
            RefillCost.text = (-1 * _refillCost.Value).ToString();

            // The full height leaves room for the refill button. Example: an initial height of 600
            // with a 120-tall button gives 480 in the other case.
            this.rectTransform.sizeDelta = new Vector2(initialWidth, initialHeight);
        }
        else
        {
            this.rectTransform.sizeDelta = new Vector2(initialWidth, initialHeight - refillRectTransform.sizeDelta.y);
            RefillButton.gameObject.SetActive(false);
        }
    }
}
