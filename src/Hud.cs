/*
 * Runs the main-scene heads-up display. Start reads the current state from the injected managers
 * to fill the counters and timers and to decide which buttons show, then calls Subscribe so that
 * later signal-bus signals and manager events update the same widgets. Most button handlers open a
 * popup through the popup manager and return early while another popup is open. Update handles
 * Escape, either passing it to the open popup or offering a quit confirmation, and advances
 * PromiseTimer. OnDestroy calls CancelSubscription, which mirrors Subscribe so that no handler
 * stays attached after the object is gone.
 */
using System;
using System.Linq;
using System.Collections;
using DG.Tweening;
using DG.Tweening.Core;
using RSG;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Zenject;
using com.calnero.managers;
using com.calnero.quests;
using com.calnero.core.objective;
using com.calnero.localization.ui;
using com.calnero.managers.exchangeManager;
using com.calnero.managers.inventoryManager;
using FluxCore;
using FluxCore.DataGenerator;
using TMPro;

public class Hud : MonoBehaviour
{    
    /// <summary>
    /// Injected by Zenject. Start and the handlers use these fields without null checks.
    /// CancelSubscription is the exception: it null-checks the three managers whose C# events it
    /// detaches.
    /// </summary>
    [Inject]
    private PopupManager _popupManager;
    [Inject]
    private ExtendedQuestManager _extendedQuestManager;
    [Inject]
    private InventoryManager _inventoryManager;
    [Inject]
    private LifeManager _lifeManager;
    [Inject]
    private LoadingManager _loadingManager;
    [Inject]
    private FluxManager _fluxManager;
    [Inject]
    private SocialInteractionManager _socialInteractionManager;
    [Inject]
    private CutsceneManager _cutsceneManager;
    [Inject]
    private DailyGiftManager _dailyGiftManager;
    [Inject]
    private BadgeManager _badgeManager;
    [Inject]
    private MockScoreManager _mockScoreManager;
    [Inject]
    private Match3.LevelManager _levelManager;
    [Inject]
    private SpecialOfferManager _specialOfferManager;
    [Inject]
    private SkinSelectionHelper _skinSelectionHelper;
    [Inject]
    private SignalBus _signalBus;
    [Inject]
    private NewspaperManager _newspaperManager;
    [Inject]
    private RewardPackManager _rewardPackManager;
    [Inject]
    private WeeklyEventManager _weeklyEventManager;
    [Inject]
    private UnlimitedTypeManager _unlimitedTypeManager;
    [Inject]
    private InboxLifeManager _inboxLifeManager;
    [Inject]
    private TournamentManager _tournamentManager;
    [Inject]
    private LogManager _logManager;
    [Inject]
    private FluxPaymentManager _fluxPaymentManager;

    [SerializeField]
    protected Button LifeButton;
    [SerializeField]
    protected Button CoinButton;
    [SerializeField]
    protected Button StarButton;
    [SerializeField]
    protected Button TasksButton;
    [SerializeField]
    protected Button PlayButton;
    [SerializeField]
    protected Button SettingsButton;
    [SerializeField]
    protected Button GiftNotificationButton;
    [SerializeField]
    protected Button SpecialOfferButton;
    [SerializeField]
    protected Button NewspaperButton;
    [SerializeField]
    protected Button DeliveryEventButton;
    [SerializeField]
    protected Button OrangeEventButton;
    /// <summary>
    /// These two buttons are public fields, unlike the serialized protected buttons. Start and the
    /// daily-gift and tournament handlers toggle their visibility.
    /// </summary>
    public Button DailyGiftReadyButton;
    public Button TournamentButton;
    
    [SerializeField]
    protected TextMeshProUGUI Life;
    [SerializeField]
    protected TextMeshProUGUI Star;
    [SerializeField]
    protected TextMeshProUGUI Level;
    [SerializeField]
    protected ScoreText Coin;
    [SerializeField]
    protected Image InfiniteImage;
    /// <summary>
    /// Countdown for lives. Inside this class the field named Time hides UnityEngine.Time, so
    /// Update has to spell out UnityEngine.Time.deltaTime in full.
    /// </summary>
    [SerializeField]
    protected TimeDifferenceUI Time;
    [SerializeField]
    protected TimeDifferenceUI SpecialOfferCountdownUi;
    [SerializeField]
    protected SimpleTimeUI DeliveryEventCountdownUi;
    [SerializeField]
    protected SimpleTimeUI OrangeEventCountdownUi;
    [SerializeField]
    protected SimpleTimeUI TournamentCountdownUi;
    [SerializeField]
    protected GameObject TournamentCountdownArea;
    [SerializeField]
    protected RectTransform TournamentOfflineText;
    [SerializeField]
    protected Animator TournamentRewardAnimator;
    [SerializeField]
    protected TextMeshProUGUI TournamentRewardText;
    [SerializeField]
    protected GameObject TournamentButtonFinishedObj;

    [SerializeField]
    protected PlayButtonUnlimitedBoosterOverlay playButtonUnlimitedBoosterOverlay;
    [SerializeField]
    protected HudController HudController;
    [SerializeField]
    protected Animator TopLeftAreaAnimator;
    [SerializeField]
    protected Animator TopRightAreaAnimator;
    [SerializeField]
    protected Animator BottomAreaAnimator;
    [SerializeField]
    protected Animator RightAreaAnimator;
    [SerializeField]
    protected Animator LeftAreaAnimator;
    [SerializeField]
    protected Animator CoinAnimator;
    [SerializeField]
    protected Animator LifeAddAnimator;
    [SerializeField]
    protected Animator CoinPlusButtonAnimator;
    [SerializeField]
    protected Animator LifePlusButtonAnimator;
    [SerializeField]
    protected CanvasGroup CanvasGroup;
    [SerializeField]
    protected GameObject randomLevelBadge;

    /// <summary>
    /// Holds the running offline-notice tween so that a new click can kill it before building
    /// another. Its OnComplete callback resets it to null.
    /// </summary>
    private Sequence tournamentOfflineTweenSequence;
    /// <summary>
    /// Localized label taken from the same GameObject as Time in Start. UpdateLifeView switches its
    /// key between "cooldown" and "full", so Start must fetch it before the first UpdateLifeView
    /// call.
    /// </summary>
    private LocalizedLabelUI _timeLabel;

    /// <summary>
    /// Pointer at the tasks button. Start creates it only when the level is above 1 and at most two
    /// quests match the predicate. SetActiveBottomArea hides and shows it, and a tasks click
    /// destroys it once more than two quests match.
    /// </summary>
    private PointerArrow _arrow;
    /// <summary>
    /// Advanced only from Update with the frame's delta time, so anything waiting on this timer
    /// moves forward only while the HUD is updating.
    /// </summary>
    public IPromiseTimer PromiseTimer = new PromiseTimer();
  
    /// <summary>
    /// Sets every widget from direct manager queries first and calls Subscribe last. Handlers
    /// therefore cover only changes made after this initial state is built.
    /// </summary>
    protected void Start()
    {
        _timeLabel = Time.gameObject.GetComponent<LocalizedLabelUI>();
        
        LifeButton.onClick.AddListener (LifeButtonClick);
        StarButton.onClick.AddListener (StarButtonClick);
        CoinButton.onClick.AddListener(CoinButtonClick);
        TasksButton.onClick.AddListener (TasksButtonClick);
        PlayButton.onClick.AddListener (PlayButtonClick);
        SettingsButton.onClick.AddListener(SettingsButtonClick);
        GiftNotificationButton.onClick.AddListener(GiftButtonClicked);
        DailyGiftReadyButton.onClick.AddListener(DailyGiftButtonClicked);
        SpecialOfferButton.onClick.AddListener(OnSpecialOfferButtonClicked);
        NewspaperButton.onClick.AddListener(OnNewspaperButtonClicked);
        DeliveryEventButton.onClick.AddListener(OnDeliveryEventButtonClicked);
        OrangeEventButton.onClick.AddListener(OnOrangeEventButtonClicked);
        TournamentButton.onClick.AddListener(OnTournamentButtonClicked);
        
        // Start sets the button from the current readiness. After that, OnDailyGiftReady and
        // OnDailyGiftClaimed toggle it.
        DailyGiftReadyButton.gameObject.SetActive(_dailyGiftManager.IsDailyGiftReady());

        // The overlay is activated and initialized only when at least one unlimited booster is
        // running. Otherwise it stays hidden and Init is not called.
        if (playButtonUnlimitedBoosterOverlay.IsAnyActive())
        {
            playButtonUnlimitedBoosterOverlay.gameObject.SetActive(true);
            playButtonUnlimitedBoosterOverlay.Init();
        }
        else
        {
            playButtonUnlimitedBoosterOverlay.gameObject.SetActive(false);
        }

        randomLevelBadge.SetActive(_levelManager.IsRandomMode());
        
        // The offer button needs all three checks to pass: the manager is ready, in-app package
        // infos are present, and an offer is active. If any one fails, the button stays hidden
        // until a SpecialOfferSignal arrives.
        if (_specialOfferManager.IsReady() && _fluxPaymentManager.HasInAppPackageInfos &&  _specialOfferManager.HaveActiveOffer())
        {
            SpecialOfferButton.gameObject.SetActive(true);
            SpecialOfferCountdownUi.SetCountdown(_specialOfferManager.GetActiveOfferTimeLeft(), 1f);
        }
        else
        {
            SpecialOfferButton.gameObject.SetActive(false);
        }
        
        RefreshNewspaperButton();
        
        // Both weekly event buttons start hidden. Only WeeklyEventRefreshUI shows them, after it
        // queries the weekly event manager.
        DeliveryEventButton.gameObject.SetActive(false);
        OrangeEventButton.gameObject.SetActive(false);
        
        // Tournament states work out like this. If the tournament is active, the button shows and
        // the finished marker is off. If it is not active but finished, both show. If it is
        // neither, both are hidden. The countdown area is separate: it shows only when joined and
        // not finished.
        TournamentButton.gameObject.SetActive(_tournamentManager.IsTournamentActive() || _tournamentManager.HasFinishedTournament());
        TournamentButtonFinishedObj.SetActive(!_tournamentManager.IsTournamentActive() && _tournamentManager.HasFinishedTournament());
        TournamentCountdownArea.SetActive(_tournamentManager.IsJoined() && !_tournamentManager.HasFinishedTournament());
        if (_tournamentManager.IsJoined())
        {
            TournamentCountdownUi.Set(_tournamentManager.GetRemainingTime());
        }
        
        RefreshLevel();
        
        Star.text = _inventoryManager.GetValue(ExchangeType.COIN, ScoreType.STAR).ToString();
        Coin.SetValue(_inventoryManager.GetValue(ExchangeType.COIN, ScoreType.COIN));

        UpdateLifeView();

        // The lives popup opens automatically only when the player arrives from Match3Scene with
        // no lives left.
        if (!_lifeManager.HasLife() && _loadingManager.PreviousScene == "Match3Scene")
        {
            _popupManager.Show<LivesPopup>();
        }
        
        // Arrow Pointer
        if (_mockScoreManager.GetLevel() > 1)
        {
            // Counts the active quests that are completed or ended completely. With a count of 0,
            // 1 or 2, the pointer arrow is added at the tasks button.
            var initActiveQuests =
                _extendedQuestManager.GetActiveQuests(
                    activeQuest =>  activeQuest.IsCompleted() || activeQuest.IsEndedCompletely());
             
            if (initActiveQuests.Count <= 2)
            {
                _arrow = PointerArrow.AddArrow(TasksButton.GetComponent<RectTransform>(), PointerArrow.Direction.Down);
            }
        }

        RefreshGiftNotificationButton();
        
        Subscribe();
    }

    /// <summary>
    /// Toggles only the settings button's GameObject and leaves its listener in place.
    /// </summary>
    public void SetSettingsButtonActive(bool isActive)
    {
        SettingsButton.gameObject.SetActive(isActive);
    }
  
    /// <summary>
    /// Detaches every handler Subscribe added, so that manager events and signals no longer call
    /// into this destroyed HUD.
    /// </summary>
    protected void OnDestroy()
    {
        CancelSubscription();
    }

    protected void Update()
    {
        // Escape is handled in priority order. It is ignored during a cutscene, skin selection or
        // an open photo share. Otherwise it goes to the current popup, or on MainScene with no
        // loading in progress it opens a quit confirmation.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // if any cutscene is running or player is on select skin screen don't go back to previous
            if (_cutsceneManager.IsAnyCutsceneRunning() || _skinSelectionHelper.IsInSelection())
                return;

            if (SharePhoto.IsOpen)
                return;

            // The open popup decides how to react to Escape, so the HUD never stacks a quit dialog
            // on top of another popup.
            if (_popupManager.IsAnyPopupOpen())
            {
                _popupManager.CurrentPopup.OnEscapePressed();
            }
            else if (!_loadingManager.IsLoading() && SceneManager.GetActiveScene().name == "MainScene")
            {
                // Built only on MainScene while nothing is loading. It carries localization keys,
                // an empty argument array, a no-op callback and QuitHelper.QuitGame as the action
                // that exits.
                var confirmationPopupData = new ConfirmationPopupData("ui.popup.confirmation.quit.title",
                    "ui.popup.confirmation.quit.definition", new string[] { }, () => { },
                    "ui.popup.confirmation.quit.button.cancel", QuitHelper.QuitGame,
                    declineText: "ui.popup.confirmation.quit.button.accept");

                _popupManager.Show<ConfirmationPopup>(confirmationPopupData);
            }
        }

        // The early returns above leave Update entirely. On a frame where Escape is ignored, the
        // timer does not advance.
        PromiseTimer.Update(UnityEngine.Time.deltaTime);
    }

    /// <summary>
    /// Public so that other code can refresh the level label after the score manager's level
    /// changes.
    /// </summary>
    public void RefreshLevel()
    {
        Level.text = _mockScoreManager.GetLevel().ToString();
    }

    #region Ui methods
    /// <summary>
    /// Handler for the inventory manager's OnInventoryProcess event. The star label is always
    /// re-read from the inventory. Coins change by the delta instead, with the flag true only for
    /// gains: a Value of 50 calls AddValue(50, true), and −20 calls AddValue(−20, false). The life
    /// count is refreshed at the end in every case.
    /// </summary>
    private void UpdateInventoryProcess(ExchangeData exchange = null)
    {
        Star.text = _inventoryManager.GetValue(ExchangeType.COIN, ScoreType.STAR).ToString();

        // Coin
        if (exchange.Type == ExchangeType.COIN && exchange.SubType == 1)
            Coin.AddValue(exchange.Value, exchange.Value > 0);

        // Life
        if (exchange.Type == ExchangeType.COIN && exchange.SubType == 3)
        {
            // Forcing the Idle state before setting the trigger makes the add-life animation
            // restart even if it is already playing.
            LifeAddAnimator.Play("Idle");
            LifeAddAnimator.SetTrigger("Play");
        }

        UpdateLifeView();
    }
    #endregion

    #region Helpers
    /// <summary>
    /// Chooses one of three life displays. With unlimited lives, the infinite icon shows and the
    /// countdown runs to the end of the unlimited period. With a max gain amount of 0, the count
    /// shows with the "full" key. Otherwise the count shows with a countdown to the next life
    /// update. The life manager's OnLifeUpdate event and inventory processing also call this.
    /// </summary>
    private void UpdateLifeView()
    {
        Life.text = _lifeManager.GetLife().ToString();
        Life.gameObject.SetActive(!_unlimitedTypeManager.IsActive(UnlimitedType.FREE_LIFE));

        // While FREE_LIFE is active, the numeric count is replaced by the infinite image. The
        // countdown then tracks the time left on the unlimited period, not the next refill.
        if (_unlimitedTypeManager.IsActive(UnlimitedType.FREE_LIFE))
        {
            InfiniteImage.gameObject.SetActive(true);
            Life.gameObject.SetActive(false);
            _timeLabel.SetLocalizationTextKey("cooldown");
            var remainingTime = _unlimitedTypeManager.GetRemainingTime(UnlimitedType.FREE_LIFE);
            Time.SetCountdown(remainingTime, 0.5f);
        } 
        else if (_lifeManager.GetMaxGainAmount() == 0)
        {
            // Reached when GetMaxGainAmount returns 0. The label switches to the "full" key and no
            // new countdown is set on Time.
            InfiniteImage.gameObject.SetActive(false);
            Life.gameObject.SetActive(true);
            _timeLabel.SetLocalizationTextKey("full");
        }
        else
        {
            // Default case: the count is visible and the countdown runs to the life manager's next
            // update time.
            InfiniteImage.gameObject.SetActive(false);
            Life.gameObject.SetActive(true);
            _timeLabel.SetLocalizationTextKey("cooldown");
            
            var remainingTime = _lifeManager.GetNextUpdateRemainingTime();
            Time.SetCountdown(remainingTime, 0.5f);
        }
    }
    #endregion

    #region Areas and Effects
    /// <summary>
    /// The arrow is a separate object from the bottom area's animator, so it has to be toggled by
    /// hand to appear and disappear with that area.
    /// </summary>
    public void SetActiveBottomArea(bool value)
    {
        if (_arrow != null)
        {
            _arrow.gameObject.SetActive(value);
        }

        // Each area's visibility goes through its animator's "Visible" bool rather than SetActive,
        // so the animator controls the transition.
        BottomAreaAnimator.SetBool("Visible", value);
    }

    public void SetActiveRightArea(bool value)
    {
        RightAreaAnimator.SetBool("Visible", value);
    }

    public void SetActiveLeftArea(bool value)
    {
        LeftAreaAnimator.SetBool("Visible", value);
    }

    public void SetActiveTopLeftArea(bool value)
    {
        TopLeftAreaAnimator.SetBool("Visible", value);
    }

    public void SetActiveTopRightArea(bool value)
    {
        TopRightAreaAnimator.SetBool("Visible", value);
    }

    /// <summary>
    /// Disabling the canvas group blocks input across the HUD. The two plus-button animators are
    /// hidden along with it through their "Visible" bools.
    /// </summary>
    public void SetInteractions(bool value)
    {
        CanvasGroup.interactable = value;
        CoinPlusButtonAnimator.SetBool("Visible", value);
        LifePlusButtonAnimator.SetBool("Visible", value);
    }
    #endregion

    #region OnButtonClicked methods
    /// <summary>
    /// Checks run in order, and the first failing one shows its own popup. If the level exceeds the
    /// Master level count (for example, level 501 with 500 levels), NoLevelPopup opens. If there
    /// are no lives, LivesPopup opens. Otherwise LevelEnterPopup opens and is initialized.
    /// </summary>
    private void PlayButtonClick()
    {
        if (_popupManager.IsAnyPopupOpen())
            return;

        if (_mockScoreManager.GetLevel() > _levelManager.GetLevelCount(Match3.LevelType.Master))
        {
            _popupManager.Show<NoLevelPopup>();
            return;
        }

        if (!_lifeManager.HasLife())
        {
            _popupManager.Show<LivesPopup>();
            return;
        }

        _popupManager.Show<LevelEnterPopup>().Init();
    }
  
    /// <summary>
    /// Uses the same quest predicate as Start. The arrow is destroyed only once more than two
    /// quests match, so with two or fewer it stays in place while the tasks popup opens.
    /// </summary>
    private void TasksButtonClick()
    {
        if (_popupManager.IsAnyPopupOpen())
            return;

        if (_arrow != null)
        {
            var initActiveQuests = _extendedQuestManager.GetActiveQuests(
                activeQuest => activeQuest.IsCompleted() || activeQuest.IsEndedCompletely());

            if (initActiveQuests.Count > 2)
            {
                Destroy(_arrow.gameObject);
            }
        }

        // The tab name passed in TasksPopupData picks the tab that opens. The gift button uses the
        // same popup with "InboxTab".
        _popupManager.Show<TasksPopup>(new TasksPopupData("TasksTab"));
    }
  
    private void LifeButtonClick()
    {
        if (_popupManager.IsAnyPopupOpen())
            return;

        _popupManager.Show<LivesPopup>();
    }
  
    private void CoinButtonClick()
    {
        if (_popupManager.IsAnyPopupOpen())
            return;

        _popupManager.Show<BankPopup>();
    }
    
    private void StarButtonClick()
    {
        if (_popupManager.IsAnyPopupOpen())
            return;
        
        _popupManager.Show<StarInfoPopup>();
    }

    private void SettingsButtonClick()
    {
        if (_popupManager.IsAnyPopupOpen())
            return;

        _popupManager.Show<SettingsPopup>();
    }
    
    private void GiftButtonClicked()
    {
        if (_popupManager.IsAnyPopupOpen())
            return;
        
        _popupManager.Show<TasksPopup>(new TasksPopupData("InboxTab"));
    }

    /// <summary>
    /// Readiness is checked again at click time, so a click on a stale button opens nothing.
    /// </summary>
    private void DailyGiftButtonClicked()
    {        
        if (_popupManager.IsAnyPopupOpen())
            return;

        if (_dailyGiftManager.IsDailyGiftReady())
        {
            _popupManager.Show<DailyGiftPopup>();
        }
    }

    private void OnSpecialOfferButtonClicked()
    {
        if (_popupManager.IsAnyPopupOpen())
            return;
        
        _popupManager.Show<SpecialOfferPopup>();
    }

    /// <summary>
    /// Takes the last DailyDrift entry in list order. The button shows only while
    /// RefreshNewspaperButton finds such an entry. After the popup opens, that newspaper is removed
    /// and the button is re-evaluated, so it hides once none remain.
    /// </summary>
    private void OnNewspaperButtonClicked()
    {
        var newspaper = _newspaperManager.MailboxNewspapers.Last(n => n.Layout == NewspaperLayout.DailyDrift);
        
        _popupManager.Show<NewspaperPopup>(null, newspaper);
            
        _newspaperManager.RemoveNewspaper(newspaper);
        RefreshNewspaperButton();
    }

    /// <summary>
    /// Opens without the open-popup guard the other buttons use. The same is true for the orange
    /// event button.
    /// </summary>
    private void OnDeliveryEventButtonClicked()
    {
        _popupManager.Show<DeliveryEventPopup>();
    }
    
    private void OnOrangeEventButtonClicked()
    {
        _popupManager.Show<OrangeEventPopup>();
    }

    /// <summary>
    /// Checks run in priority order. When the player is offline, only a short "offline" text
    /// animation plays. When the tournament is active, a joined player gets the detail loader and
    /// others get the start popup. When it has finished, the detail loader is queued instead of
    /// shown at once.
    /// </summary>
    private void OnTournamentButtonClicked() {
        if (!_tournamentManager.IsOnline()) {
            // Resets the text to its start pose before each play: centered, at 0.75 scale, and
            // fully transparent.
            TournamentOfflineText.gameObject.SetActive(true);
            TournamentOfflineText.anchoredPosition = Vector2.zero;
            TournamentOfflineText.localScale = Vector3.one * 0.75f;
            TournamentOfflineText.GetComponent<TextMeshProUGUI>().color = new Color(1f, 1f, 1f, 0f);
            var fadeDuration = 0.5f;
            var duration = 1f;
            // Killing the previous sequence stops two overlapping tweens from fighting over the
            // same RectTransform on repeated clicks.
            if (tournamentOfflineTweenSequence != null)
                tournamentOfflineTweenSequence.Kill();
            // For the first 0.5 s, the move to x = 50, the scale up to 1 and the fade in to full
            // alpha run together with OutBack easing. The appended 1 s tween targets the same x =
            // 50, so it only holds the text in place before OnComplete hides it, for about 1.5 s
            // in total.
            tournamentOfflineTweenSequence = DOTween.Sequence()
                .Append(TournamentOfflineText.DOAnchorPosX(50f, fadeDuration).SetEase(Ease.OutBack))
                .Insert(0f, TournamentOfflineText.DOScale(Vector3.one, fadeDuration).SetEase(Ease.OutBack))
                .Insert(0f, TournamentOfflineText.GetComponent<TextMeshProUGUI>().DOFade(1f, fadeDuration).SetEase(Ease.OutBack))
                .Append(TournamentOfflineText.DOAnchorPosX(50f, duration))
                .OnComplete(() => {
                    TournamentOfflineText.gameObject.SetActive(false);
                    tournamentOfflineTweenSequence = null;
                });
        }
        else if (_tournamentManager.IsTournamentActive()) { // tournament is active
            _logManager.logAction(200548, 0);
            // Joined players get the detail loader, with true as its argument.
            if (_tournamentManager.IsJoined()) { // user has joined to tournament
                _popupManager.Show<TournamentDetailLoadPopup>(null, true);
            }
            else {// user hasn't joined to a tournament
                _popupManager.Show<TournamentStartPopup>();
            }
        }
        else if (_tournamentManager.HasFinishedTournament()) {
            // With a finished tournament, the detail loader is queued through the popup manager
            // with false rather than shown directly.
            _popupManager.Queue<TournamentDetailLoadPopup>(100, null, false);
        }
    }

    /// <summary>
    /// Public hook that lets other code fire the coin animator's "Play" trigger.
    /// </summary>
    public void PlayCoinAnimation()
    {
        CoinAnimator.SetTrigger("Play");
    }
    #endregion

    #region Signals
    /// <summary>
    /// Every subscription here has a matching removal in CancelSubscription, so add or remove both
    /// together. Start calls this once.
    /// </summary>
    public void Subscribe()
    {
        _signalBus.Subscribe<LoadingSceneAnimationFinishedSignal>(OnLoadingSceneAnimationFinished);
        _inventoryManager.OnInventoryProcess += UpdateInventoryProcess;
        _lifeManager.OnLifeUpdate += UpdateLifeView;
        _newspaperManager.NewspaperArrived += OnNewspaperArrived;
        _signalBus.Subscribe<SpecialOfferSignal>(OnSpecialOfferChanged);

        _signalBus.Subscribe<WeeklyEventEndedSignal>(WeeklyEventEnded);
        _signalBus.Subscribe<WeeklyEventRefreshUISignal>(WeeklyEventRefreshUI);

        _signalBus.Subscribe<DailyGiftClaimedSignal>(OnDailyGiftClaimed);
        _signalBus.Subscribe<DailyGiftReadySignal>(OnDailyGiftReady);

        // All four gift signals share one parameterless refresh, because the button and badge
        // depend only on the social and inbox managers' state, not on the signal's contents.
        _signalBus.Subscribe<GiftReceivedSignal>(RefreshGiftNotificationButton);
        _signalBus.Subscribe<GiftAcceptedSignal>(RefreshGiftNotificationButton);
        _signalBus.Subscribe<GiftRequestReceivedSignal>(RefreshGiftNotificationButton);
        _signalBus.Subscribe<GiftRequestAcceptedSignal>(RefreshGiftNotificationButton);

        _signalBus.Subscribe<UnlimitedTypeActivatedSignal>(OnUnlimitedTypeActivated);
        _signalBus.Subscribe<UnlimitedTypeExtendedSignal>(OnUnlimitedTypeExtended);
        _signalBus.Subscribe<UnlimitedTypeFinishedSignal>(OnUnlimitedTypeFinished);

        _signalBus.Subscribe<TournamentStartedSignal>(TournamentStarted);
        _signalBus.Subscribe<TournamentJoinedSignal>(TournamentJoined);
        _signalBus.Subscribe<TournamentFinishedSignal>(TournamentFinished);
        _signalBus.Subscribe<TournamentOnlineSignal>(TournamentOnline);
        _signalBus.Subscribe<TournamentOfflineSignal>(TournamentOffline);
        _signalBus.Subscribe<TournamentResultsShownSignal>(TournamentResultsShown);
    }
    
    /// <summary>
    /// TryUnsubscribe is used so that a missing subscription does not throw. The C# events are
    /// detached only when their manager reference is non-null.
    /// </summary>
    public void CancelSubscription()
    {
        _signalBus.TryUnsubscribe<LoadingSceneAnimationFinishedSignal>(OnLoadingSceneAnimationFinished);

        if (_inventoryManager != null)
            _inventoryManager.OnInventoryProcess -= UpdateInventoryProcess;
        
        if (_lifeManager != null)
            _lifeManager.OnLifeUpdate -= UpdateLifeView;
        
        if (_newspaperManager != null)
            _newspaperManager.NewspaperArrived -= OnNewspaperArrived;
        
        _signalBus.TryUnsubscribe<SpecialOfferSignal>(OnSpecialOfferChanged);

        _signalBus.TryUnsubscribe<WeeklyEventEndedSignal>(WeeklyEventEnded);
        _signalBus.TryUnsubscribe<WeeklyEventRefreshUISignal>(WeeklyEventRefreshUI);

        _signalBus.TryUnsubscribe<DailyGiftClaimedSignal>(OnDailyGiftClaimed);
        _signalBus.TryUnsubscribe<DailyGiftReadySignal>(OnDailyGiftReady);
        
        _signalBus.TryUnsubscribe<GiftReceivedSignal>(RefreshGiftNotificationButton);
        _signalBus.TryUnsubscribe<GiftAcceptedSignal>(RefreshGiftNotificationButton);
        _signalBus.TryUnsubscribe<GiftRequestReceivedSignal>(RefreshGiftNotificationButton);
        _signalBus.TryUnsubscribe<GiftRequestAcceptedSignal>(RefreshGiftNotificationButton);
        
        _signalBus.TryUnsubscribe<UnlimitedTypeActivatedSignal>(OnUnlimitedTypeActivated);
        _signalBus.TryUnsubscribe<UnlimitedTypeExtendedSignal>(OnUnlimitedTypeExtended);
        _signalBus.TryUnsubscribe<UnlimitedTypeFinishedSignal>(OnUnlimitedTypeFinished);

        _signalBus.TryUnsubscribe<TournamentStartedSignal>(TournamentStarted);
        _signalBus.TryUnsubscribe<TournamentJoinedSignal>(TournamentJoined);
        _signalBus.TryUnsubscribe<TournamentFinishedSignal>(TournamentFinished);
        _signalBus.TryUnsubscribe<TournamentOnlineSignal>(TournamentOnline);
        _signalBus.TryUnsubscribe<TournamentOfflineSignal>(TournamentOffline);
        _signalBus.TryUnsubscribe<TournamentResultsShownSignal>(TournamentResultsShown);
    }

    /// <summary>
    /// Runs after the loading-scene animation. For a joined player, it refreshes the tournament
    /// countdown. It also shows any reward stored under "TournamentRewardHudBuffer" (a stored 30
    /// appears as "+30"), replays the reward animation and schedules the detail popup. The stored
    /// value is then set back to 0 whether or not the player joined, so each stored reward is shown
    /// at most once.
    /// </summary>
    private void OnLoadingSceneAnimationFinished(LoadingSceneAnimationFinishedSignal signal)
    {
        if (_tournamentManager.IsJoined()) {
            TournamentCountdownUi.Set(_tournamentManager.GetRemainingTime());
            var rewardBuffer = PlayerPrefs.GetInt("TournamentRewardHudBuffer");
            if (rewardBuffer > 0) {
                TournamentRewardText.text = "+" + rewardBuffer;
                // Plays "Reward" on the default layer from normalized time 0, so the animation
                // restarts from the beginning each time.
                TournamentRewardAnimator.Play("Reward", -1, 0);
                StartCoroutine(WaitAndShowTournamentDetailPopup());
            }
        }
        PlayerPrefs.SetInt("TournamentRewardHudBuffer", 0);
    }

    /// <summary>
    /// The one-second wait lets the reward animation play before the popup. Online status is
    /// checked again after the wait, and the popup is queued only if still online.
    /// </summary>
    private IEnumerator WaitAndShowTournamentDetailPopup() {
        yield return new WaitForSeconds(1f);
        if (_tournamentManager.IsOnline())
            _popupManager.Queue<TournamentDetailLoadPopup>(100, null, true);
    }

    /// <summary>
    /// The button shows while the total gift message count is positive. The inbox badge is added
    /// when any gift or gift request is still in the Received state, or when the inbox life reward
    /// is ready and its message was received. This method only ever adds the badge.
    /// </summary>
    private void RefreshGiftNotificationButton()
    {
        GiftNotificationButton.gameObject.SetActive(_socialInteractionManager.GetTotalGiftMessageCount() > 0);

        //TASK POPUP' TA YENI BIR MESAJ VAR ANLAMINA GELIYOR BU YUZDEN BUNU SET ETTIM
        bool hasNewMessage = _socialInteractionManager.GetGiftMessages().Any(m => m.State == MessageState.Received) 
                          || _socialInteractionManager.GetGiftRequestMessages().Any(m => m.State == MessageState.Received)
                          || (_inboxLifeManager.IsRewardReady() && _inboxLifeManager.MessageRecieved);

        if (hasNewMessage)
        {
            _badgeManager.AddBadge("taskpopup.inbox");
        }
    }
    
    public void OnDailyGiftReady(DailyGiftReadySignal signal)
    {
        DailyGiftReadyButton.gameObject.SetActive(true);
    }
    
    public void OnDailyGiftClaimed(DailyGiftClaimedSignal signal)
    {
        DailyGiftReadyButton.gameObject.SetActive(false);
    }
    
    /// <summary>
    /// Follows the signal's IsStarted flag rather than re-running Start's three checks. A started
    /// offer shows the button and resets the countdown from the manager's time left.
    /// </summary>
    private void OnSpecialOfferChanged(SpecialOfferSignal specialOfferSignal)
    {
        if (specialOfferSignal.IsStarted)
        {
            SpecialOfferButton.gameObject.SetActive(true);
            SpecialOfferCountdownUi.SetCountdown(_specialOfferManager.GetActiveOfferTimeLeft(), 1f);
        }
        else
        {
            SpecialOfferButton.gameObject.SetActive(false);
        }
    } 

    private void OnNewspaperArrived(Newspaper mewspaper)
    {
        RefreshNewspaperButton();
    }

    /// <summary>
    /// The button shows only while the mailbox holds at least one DailyDrift newspaper.
    /// OnNewspaperButtonClicked relies on this when it takes the last one.
    /// </summary>
    private void RefreshNewspaperButton()
    {
        NewspaperButton.gameObject
            .SetActive(_newspaperManager.MailboxNewspapers.Any(n => n.Layout == NewspaperLayout.DailyDrift));
    }

    /// <summary>
    /// A newly started tournament shows the button with no countdown and no finished marker,
    /// because the player has not joined yet.
    /// </summary>
    public void TournamentStarted(TournamentStartedSignal signal) {
        TournamentButton.gameObject.SetActive(true);
        TournamentCountdownArea.SetActive(false);
        TournamentButtonFinishedObj.SetActive(false);
    }

    /// <summary>
    /// Joining turns on the countdown area and sets it from the manager's remaining time.
    /// </summary>
    public void TournamentJoined(TournamentJoinedSignal signal) {
        TournamentButton.gameObject.SetActive(true);
        TournamentCountdownArea.SetActive(true);
        TournamentCountdownUi.Set(_tournamentManager.GetRemainingTime());
        TournamentButtonFinishedObj.SetActive(false);
    }

    /// <summary>
    /// The button stays visible only if the player joined and the manager reports a finished
    /// tournament. The finished marker is turned on either way.
    /// </summary>
    public void TournamentFinished(TournamentFinishedSignal signal) {
        TournamentButton.gameObject.SetActive(_tournamentManager.IsJoined() && _tournamentManager.HasFinishedTournament());
        TournamentCountdownArea.SetActive(false);
        TournamentButtonFinishedObj.SetActive(true);
    }

    /// <summary>
    /// These two handlers are subscribed but do nothing. Online status is instead checked at click
    /// time in OnTournamentButtonClicked.
    /// </summary>
    public void TournamentOnline(TournamentOnlineSignal signal) {
    }

    public void TournamentOffline(TournamentOfflineSignal signal) {
    }

    /// <summary>
    /// Once the results have been shown, every tournament element is hidden until another
    /// tournament signal arrives.
    /// </summary>
    public void TournamentResultsShown(TournamentResultsShownSignal signal) {
        TournamentButton.gameObject.SetActive(false);
        TournamentCountdownArea.SetActive(false);
        TournamentButtonFinishedObj.SetActive(false);
    }

    /// <summary>
    /// Hides only the button that matches the ended event's type and leaves the other event's
    /// button untouched.
    /// </summary>
    public void WeeklyEventEnded(WeeklyEventEndedSignal signal)
    {
        if (signal.weeklyEventType == WeeklyEventType.DeliveryEvent)
        {
            DeliveryEventButton.gameObject.SetActive(false);
        }
        else if (signal.weeklyEventType == WeeklyEventType.OrangeEvent)
        {
            OrangeEventButton.gameObject.SetActive(false);
        }
    }
    
    /// <summary>
    /// Re-reads both events from the weekly event manager. Each button shows with its countdown
    /// only while its event is active. The (int) cast drops any fractional part of the remaining
    /// time.
    /// </summary>
    public void WeeklyEventRefreshUI(WeeklyEventRefreshUISignal signal)
    {
        // DELIVERY EVENT
        if (_weeklyEventManager.IsEventActive(WeeklyEventType.DeliveryEvent))
        {
            DeliveryEventButton.gameObject.SetActive(true);
            DeliveryEventCountdownUi.Set((int)_weeklyEventManager.GetRemainingTime(WeeklyEventType.DeliveryEvent));
        }
        else
        {
            DeliveryEventButton.gameObject.SetActive(false);
        }
        
        // ORANGE EVENT
        if (_weeklyEventManager.IsEventActive(WeeklyEventType.OrangeEvent))
        {
            OrangeEventButton.gameObject.SetActive(true);
            OrangeEventCountdownUi.Set((int)_weeklyEventManager.GetRemainingTime(WeeklyEventType.OrangeEvent));
        }
        else
        {
            OrangeEventButton.gameObject.SetActive(false);
        }
    }
    
    /// <summary>
    /// Only the three booster types shown here affect the play-button overlay. Any other unlimited
    /// type, such as FREE_LIFE, is ignored here.
    /// </summary>
    public void OnUnlimitedTypeActivated(UnlimitedTypeActivatedSignal signal)
    {
        switch (signal.SubType)
        {
            case UnlimitedType.FREE_RAINBOW_COOKIE:
            case UnlimitedType.FREE_CHEESE:
            case UnlimitedType.FREE_HAMSTER:
                playButtonUnlimitedBoosterOverlay.gameObject.SetActive(true);
                playButtonUnlimitedBoosterOverlay.Init();
                break;
        }
    }

    /// <summary>
    /// Extensions need no HUD change here.
    /// </summary>
    public void OnUnlimitedTypeExtended(UnlimitedTypeExtendedSignal signal)
    {
        // noop
    }

    /// <summary>
    /// When one of these boosters ends, the overlay stays visible if another booster is still
    /// active. Init runs whether or not the overlay stays visible.
    /// </summary>
    public void OnUnlimitedTypeFinished(UnlimitedTypeFinishedSignal signal)
    {
        switch (signal.SubType)
        {
            case UnlimitedType.FREE_RAINBOW_COOKIE:
            case UnlimitedType.FREE_CHEESE:
            case UnlimitedType.FREE_HAMSTER:
                playButtonUnlimitedBoosterOverlay.gameObject.SetActive(playButtonUnlimitedBoosterOverlay.IsAnyActive());
                playButtonUnlimitedBoosterOverlay.Init();
                break;
        }
    }
    #endregion
}
