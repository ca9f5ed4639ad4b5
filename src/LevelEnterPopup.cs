/*
 * Builds and runs the pre-level popup: Init stores the level to load and whether it opens from
 * inside the match-3 scene, and Start then fills in the title, the target items, the booster items
 * and the event areas. Once the show animation ends, a booster tutorial may dim the popup and lift
 * one booster item above the dim. Play or Retry writes the chosen boosters into the level manager
 * and loads the match-3 scene. OnClose undoes what Start hid and drops the signal subscription,
 * and the playButtonClicked flag tells it whether a scene load is already under way.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using FluxCore;
using Match3;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using com.calnero.localization;

public class LevelEnterPopup : BasePopup
{
    [Inject] private LoadingManager _loadingManager;
    [Inject] private TutorialManager _tutorialManager;
    [Inject] private LocalizationManager _localizationManager;
    [Inject] private GameConfigurationManager _gameConfigurationManager;
    [Inject] private LevelManager _levelManager;
    [Inject] private MockScoreManager _mockScoreManager;
    [Inject] private SceneResourceHolder _sceneResourceHolder;
    [Inject] private WeeklyEventManager _weeklyEventManager;
    [Inject] private Match3ResultTracker _match3ResultTracker;
    [Inject] private UnlimitedTypeManager _unlimitedTypeManager;
    [InjectOptional] private CharacterManager _characterManager;
    [Inject] private SignalBus _signalBus;

    [SerializeField] private Button CloseButton;
    [SerializeField] private Button PlayButton;
    [SerializeField] private Button RetryButton;
    [SerializeField] private TextMeshProUGUI LevelText;
    [SerializeField] private TextMeshProUGUI LevelTextHard;
    [SerializeField] private TextMeshProUGUI LevelTextSuperHard;
    [SerializeField] private Transform TargetPanel;

    [SerializeField] private LevelTargetItem LevelTargetItemPrefab;
    public LevelEnterBoosterItem rainbowBoosterItem;
    public LevelEnterBoosterItem bombFireworkBoosterItem;
    public LevelEnterBoosterItem doublePlaneBoosterItem;

    public DeliveryEventArea deliveryEventArea;
    public OrangeEventArea orangeEventArea;
    public GameObject retryAudioSourceObj;

    public Image tutorialFade;
    public TutorialBubbleController tutorialBubble;
    Transform previousParent;

    /// <summary>
    /// Set by Init and read by Start, so Init has to be called before the popup's Start runs.
    /// </summary>
    int level;
    List<TargetData> targets;
    bool match3Mode;
    /// <summary>
    /// Set only by PlayButtonClicked; OnClose checks it to skip the scene and HUD restore when a
    /// level load has already begun.
    /// </summary>
    bool playButtonClicked;

    public void Init(bool match3Mode = false)
    {
        level = _levelManager.GetLevelToLoad();
        this.match3Mode = match3Mode;
    }

    public void PreSelectBoosters(List<BoosterType> boosterTypes)
    {
        StartCoroutine(WaitAndPreSelectBoosters(boosterTypes));
    }

    /// <summary>
    /// Waits one frame so the PreSelect calls land after Start has given each booster item its
    /// type.
    /// </summary>
    IEnumerator WaitAndPreSelectBoosters(List<BoosterType> boosterTypes)
    {
        yield return null;

        // Types without a case are skipped, and a type listed twice calls PreSelect twice on the
        // same item.
        foreach (var type in boosterTypes)
        {
            switch (type)
            {
                case BoosterType.BombAndFirework:
                    bombFireworkBoosterItem.PreSelect();
                    break;
                case BoosterType.Rainbow:
                    rainbowBoosterItem.PreSelect();
                    break;
                case BoosterType.DoublePlanes:
                    doublePlaneBoosterItem.PreSelect();
                    break;
            }
        }
    }

    public override void PlayShowAnimation(Action callback = null)
    {
        // The caller's callback is not passed on; the base animation's completion always runs
        // CheckTutorial instead.
        base.PlayShowAnimation(() =>
        {
            CheckTutorial();
        });
    }

    protected void Start()
    {
        // Matched by the Unsubscribe in OnClose.
        _signalBus.Subscribe<UnlimitedTypeFinishedSignal>(OnUnlimitedTypeFinished);
        CloseButton.onClick.AddListener(CloseButtonClicked);
        PlayButton.onClick.AddListener(PlayButtonClicked);
        RetryButton.onClick.AddListener(RetryButtonClicked);

        bombFireworkBoosterItem.SetType(BoosterType.BombAndFirework);
        doublePlaneBoosterItem.SetType(BoosterType.DoublePlanes);
        rainbowBoosterItem.SetType(BoosterType.Rainbow);

        // All three title labels get the same localized text plus the level number, e.g. the label
        // text followed by " 7" for level 7; in random mode only the plain LevelText is replaced.
        LevelText.text = _localizationManager.GetLocalizedString("ui.popup.levelenter.title.level") + " " + level;
        LevelTextHard.text = _localizationManager.GetLocalizedString("ui.popup.levelenter.title.level") + " " + level;
        LevelTextSuperHard.text = _localizationManager.GetLocalizedString("ui.popup.levelenter.title.level") + " " + level;
        if (_levelManager.IsRandomMode())
        {
            LevelText.text = _localizationManager.GetLocalizedString("ui.popup.levelenter.title.randomlevel");
        }

        // Targets always come from the Master level type, and each one gets its own
        // LevelTargetItem under TargetPanel.
        targets = _levelManager.GetTargetsFor(level, LevelType.Master);
        foreach (var target in targets)
        {
            var item = Instantiate<LevelTargetItem>(LevelTargetItemPrefab, TargetPanel, false);
            item.Init(target);
        }

        // In match-3 mode only Retry is shown, otherwise only Play; both end up in
        // PlayButtonClicked.
        RetryButton.gameObject.SetActive(match3Mode);
        PlayButton.gameObject.SetActive(!match3Mode);

        if (_weeklyEventManager.IsEventActive(WeeklyEventType.DeliveryEvent))
        {
            deliveryEventArea.gameObject.SetActive(true);
            deliveryEventArea.SetView(false);
        }
        else
        {
            deliveryEventArea.gameObject.SetActive(false);
        }

        if (_weeklyEventManager.IsEventActive(WeeklyEventType.OrangeEvent))
        {
            orangeEventArea.gameObject.SetActive(true);
            orangeEventArea.SetView();
        }
        else
        {
            orangeEventArea.gameObject.SetActive(false);
        }

        // Runs whether or not the orange event is active, and OnClose pairs it with
        // AnimateFillExit.
        orangeEventArea.AnimateFillEnter();

        if (match3Mode)
        {
            // Inside the match-3 scene the side and settings panels are found by object name and
            // hidden, but only if they exist.
            GameObject leftPanel = GameObject.Find("LeftPanel");
            if (leftPanel != null)
            {
                leftPanel.SetActive(false);
            }

            GameObject settingsPanel = GameObject.Find("SettingsPanel");
            if (settingsPanel != null)
            {
                settingsPanel.SetActive(false);
            }
        }
        else if (_sceneResourceHolder.Hud != null)
        {
            // Outside match-3 mode the HUD is hidden under this lock key, and OnClose shows it
            // again with the same key.
            _sceneResourceHolder.Hud.Hide("LevelEnterPopup_Lock");
        }

        retryAudioSourceObj.SetActive(match3Mode);

        if(_characterManager != null)
            _characterManager.HideCharacters(this.Data.Name);
    }

    void CheckTutorial()
    {
        // Clears any leftover fade tween and hides the dim and bubble before deciding whether a
        // tutorial applies.
        tutorialFade.DOKill();
        tutorialFade.gameObject.SetActive(false);
        tutorialBubble.gameObject.SetActive(false);

        int currentLevel = _mockScoreManager.GetLevel();

        // The current level is compared with the configured unlock levels (13, 20 and 25 when not
        // configured), and the else-if chain runs at most one tutorial; e.g. at level 20 with
        // defaults only the bomb-and-firework tutorial is considered, and only if it is not
        // complete.
        if (currentLevel == _gameConfigurationManager.GetIntConfiguration("UnlockLevel.Booster.Rainbow", 13))
        {
            if (!_tutorialManager.IsTutorialComplete(TutorialDataType.BoosterRainbowUse))
            {
                ShowTutorialFade();
                tutorialBubble.SetText(_localizationManager.GetLocalizedString("puzzle.tutorial.booster.use.rainbow"));
                tutorialBubble.gameObject.SetActive(true);
                tutorialBubble.ShowBubble();
                // The booster is reparented under the fade so it draws above the dim, and
                // previousParent holds its old parent so the completion callback can put it back.
                previousParent = rainbowBoosterItem.transform.parent;
                rainbowBoosterItem.transform.SetParent(tutorialFade.transform);
                // The callback runs when the item reports the tutorial action done: it removes the
                // dim and bubble, marks the tutorial complete so it will not show again, and
                // restores the parent.
                rainbowBoosterItem.SetTutorialMode(() =>
                {
                    HideTutorialFade();
                    tutorialBubble.HideBubble();
                    _tutorialManager.CompleteTutorial(TutorialDataType.BoosterRainbowUse);
                    rainbowBoosterItem.transform.SetParent(previousParent);
                });
            }
        }
        else if (currentLevel == _gameConfigurationManager.GetIntConfiguration("UnlockLevel.Booster.BombAndFirework", 20))
        {
            if (!_tutorialManager.IsTutorialComplete(TutorialDataType.BoosterBombFireworkUse))
            {
                ShowTutorialFade();
                tutorialBubble.SetText(_localizationManager.GetLocalizedString("puzzle.tutorial.booster.use.bombfirework"));
                tutorialBubble.gameObject.SetActive(true);
                tutorialBubble.ShowBubble();
                previousParent = bombFireworkBoosterItem.transform.parent;
                bombFireworkBoosterItem.transform.SetParent(tutorialFade.transform);
                bombFireworkBoosterItem.SetTutorialMode(() =>
                {
                    HideTutorialFade();
                    tutorialBubble.HideBubble();
                    _tutorialManager.CompleteTutorial(TutorialDataType.BoosterBombFireworkUse);
                    bombFireworkBoosterItem.transform.SetParent(previousParent);
                });
            }
        }
        else if (currentLevel == _gameConfigurationManager.GetIntConfiguration("UnlockLevel.Booster.DoublePlanes", 25))
        {
            if (!_tutorialManager.IsTutorialComplete(TutorialDataType.BoosterDoublePlaneUse))
            {
                ShowTutorialFade();
                tutorialBubble.SetText(_localizationManager.GetLocalizedString("puzzle.tutorial.booster.use.doubleplanes"));
                tutorialBubble.gameObject.SetActive(true);
                tutorialBubble.ShowBubble();
                previousParent = doublePlaneBoosterItem.transform.parent;
                doublePlaneBoosterItem.transform.SetParent(tutorialFade.transform);
                doublePlaneBoosterItem.SetTutorialMode(() =>
                {
                    HideTutorialFade();
                    tutorialBubble.HideBubble();
                    _tutorialManager.CompleteTutorial(TutorialDataType.BoosterDoublePlaneUse);
                    doublePlaneBoosterItem.transform.SetParent(previousParent);
                });
            }
        }
    }

    void ShowTutorialFade()
    {
        tutorialFade.gameObject.SetActive(true);
        // Starts from fully transparent black, then tweens alpha to 0.5 over 0.25 seconds; killing
        // earlier tweens first stops a pending hide from deactivating the fade midway.
        tutorialFade.color = new Color(0, 0, 0, 0);
        tutorialFade.DOKill();
        tutorialFade.DOFade(0.5f, 0.25f);
    }

    void HideTutorialFade()
    {
        tutorialFade.DOKill();
        // The fade object is deactivated only once the 0.25 second fade-out finishes.
        tutorialFade.DOFade(0, 0.25f).OnComplete(() => { tutorialFade.gameObject.SetActive(false); });
    }

    public void RefreshViewsAfterBuy()
    {
        bombFireworkBoosterItem.RefreshAfterBuy();
        doublePlaneBoosterItem.RefreshAfterBuy();
        rainbowBoosterItem.RefreshAfterBuy();
    }

    void CloseButtonClicked()
    {
        this.PopupManager.Hide<LevelEnterPopup>();
    }

    void PlayButtonClicked()
    {
        // Set before hiding so that OnClose skips loading the main scene and showing the HUD.
        playButtonClicked = true;
        this.PopupManager.ClearQueue();
        this.PopupManager.Hide<LevelEnterPopup>();

        // Cleared so boosters from an earlier play do not carry over.
        _levelManager.selectedBoostersToLoad.Clear();

        // An active unlimited booster adds an entry even when not selected, and the stored value
        // is whether the unlimited mode is on; e.g. selected bomb with no unlimited gives
        // (BombAndFirework, false).
        if (bombFireworkBoosterItem.IsSelected() || _unlimitedTypeManager.IsActive(UnlimitedType.BombFirework))
            _levelManager.selectedBoostersToLoad.Add(BoosterType.BombAndFirework, _unlimitedTypeManager.IsActive(UnlimitedType.BombFirework));
        if (doublePlaneBoosterItem.IsSelected() || _unlimitedTypeManager.IsActive(UnlimitedType.DoublePlanes))
            _levelManager.selectedBoostersToLoad.Add(BoosterType.DoublePlanes, _unlimitedTypeManager.IsActive(UnlimitedType.DoublePlanes));
        if (rainbowBoosterItem.IsSelected() || _unlimitedTypeManager.IsActive(UnlimitedType.Rainbow))
            _levelManager.selectedBoostersToLoad.Add(BoosterType.Rainbow, _unlimitedTypeManager.IsActive(UnlimitedType.Rainbow));

        _loadingManager.LoadMatch3Scene();
    }

    void RetryButtonClicked()
    {
        // Retry goes through the same path as Play, so it also hides the popup and loads the
        // match-3 scene.
        PlayButtonClicked();
    }

    void OnUnlimitedTypeFinished(UnlimitedTypeFinishedSignal signal)
    {
        // Only the booster item whose unlimited mode ended is refreshed; other subtypes are
        // ignored.
        switch (signal.SubType)
        {
            case UnlimitedType.Rainbow:
                rainbowBoosterItem.RefreshAfterUnlimitedFinish();
                break;
            case UnlimitedType.BombFirework:
                bombFireworkBoosterItem.RefreshAfterUnlimitedFinish();
                break;
            case UnlimitedType.DoublePlanes:
                doublePlaneBoosterItem.RefreshAfterUnlimitedFinish();
                break;
            default:
                break;
        }
    }

    public override void OnClose()
    {
        base.OnClose();

        // Closing without Play leaves match-3 mode by loading the main scene, or otherwise shows
        // the HUD again with the lock key Start used.
        if (!playButtonClicked)
        {
            if (match3Mode)
            {
                _loadingManager.LoadMainScene();
            }
            else if (_sceneResourceHolder.Hud != null)
            {
                _sceneResourceHolder.Hud.Show("LevelEnterPopup_Lock");
            }
        }
        orangeEventArea.AnimateFillExit();

        if(_characterManager != null)
            _characterManager.ShowCharacters(this.Data.Name);

        _signalBus.Unsubscribe<UnlimitedTypeFinishedSignal>(OnUnlimitedTypeFinished);
    }
}
