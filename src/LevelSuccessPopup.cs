/*
 * Runs the level-complete popup. Init stores the reward exchanges, and Start chooses which
 * animators, coin sprites and event areas are shown. Pointer clicks then walk a fixed sequence of
 * stages: the first click after OpeningFinished starts the reward tweens and submits the
 * exchanges. The public Start*Tween methods each resolve one of five promises, and once all have
 * resolved the popup either spawns an event gift or waits and leaves. Later clicks advance the
 * event gift and super hard level closing animations, gated by flags that animation callbacks set.
 * Every path ends in WaitAndChangeScene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using com.calnero.managers.exchangeManager;
using com.calnero.managers.inventoryManager;
using DG.Tweening;
using Match3;
using RSG;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Zenject;

/// <summary>
/// Clicks arrive through IPointerClickHandler, and OnEscapePressed feeds the same handler, so the
/// escape key and taps advance the same sequence of stages.
/// </summary>
public class LevelSuccessPopup : BasePopup, IPointerClickHandler
{
    [Inject] private ExchangeManager _exchangeManager;
    [Inject] private MockScoreManager _mockScoreManager;
    [Inject] private LoadingManager _loadingManager;
    [Inject] private LevelManager _levelManager;
    [Inject] private InventoryManager _inventoryManager;
    [Inject] private WeeklyEventManager _weeklyEventManager;
    [Inject] private LogManager _logManager;
    [Inject] private com.calnero.localization.LocalizationManager _localizationManager;

    public GameObject eventBronzeGiftPrefab;
    public GameObject eventSilverGiftPrefab;
    public GameObject eventGoldGiftPrefab;
    public GameObject superHardLevelGiftPrefab;
    public TextMeshProUGUI GoodJobText;
    public TextMeshProUGUI GoldText;

    public Transform tweenAnimationRoot;

    public LevelSuccessStarAnimationComponent starAnimationComponent;

    public List<LevelSuccessCoinAnimationComponent> coinAnimationComponents;
    public List<LevelSuccessCoinAnimationComponent> hardLevelcoinAnimationComponents;
    public List<LevelSuccessCoinAnimationComponent> randomLevelcoinAnimationComponents;
    public LevelSuccessDeliveryPackageAnimationComponent deliveryPackageAnimationComponent;
    public LevelSuccessOrangeAnimationComponent orangeAnimationComponent;

    public GameObject orangeSliceTweenPrefab;
    public GameObject deliveryPackageTweenPrefab;

    public Match3SoundComponent starAddSoundComponent;

    public DeliveryEventArea deliveryEventArea;
    public OrangeEventArea orangeEventArea;
    public RewardsArea rewardsArea;
    public RewardsArea superHardLevelRewardsArea;

    public Animator coinsAnimator;
    public Animator randomCoinsAnimator;
    public Animator starAnimator;
    public Animator superHardLevelGiftAnimator;
    public Animator deliveryPackageGiftAnimator;
    public Animator orangeGiftAnimator;

    public ScoreText coinText;
    public ScoreText starText;

    public TextMeshProUGUI eventWonText;

    public GameObject deliveryPackageInfoArea;
    public GameObject orangeInfoArea;
    public TextMeshProUGUI deliveryPackageInfoText;
    public TextMeshProUGUI orangeInfoText;
        
    /// <summary>
    /// Each reward tween has its own promise, and StartLevelRewardTweens waits on all five
    /// together. Every one must be resolved, even when its reward is absent, for the popup to move
    /// on; the Start*Tween methods resolve them at once in the empty case.
    /// </summary>
    RSG.Promise coinTweenPromise = new RSG.Promise();
    RSG.Promise starTweenPromise = new RSG.Promise();
    RSG.Promise deliveryPackageTweenPromise = new RSG.Promise();
    RSG.Promise orangeTweenPromise = new RSG.Promise();
    RSG.Promise hardLevelGiftTweenPromise = new RSG.Promise();

    /// <summary>
    /// _opening blocks all clicks from Start until OpeningFinished is called. _started flips when
    /// the first accepted click starts the reward tweens.
    /// </summary>
    bool _started;
    bool _opening;

    /// <summary>
    /// These are set when the gift's slide tween completes and by OnDeliveryEventClosing1End. They
    /// gate the event reward click and the event closing click in OnPointerClick.
    /// </summary>
    bool eventGiftTweenFinished;
    bool eventGiftOpeningFinished;

    /// <summary>
    /// Each flag marks an event click stage as used, so a repeated click falls through to the next
    /// stage instead of replaying the same animation.
    /// </summary>
    bool _eventRewardsClicked;
    bool _eventClosingClicked;

    /// <summary>
    /// allowSuperHardLevelClick is set by OnSuperHardLevelOpeningEnd, superHardLevelTweenFinished
    /// when the delay in StartHardLevelGiftTween elapses, and superHardLevelClosingClicked by the
    /// closing click.
    /// </summary>
    bool allowSuperHardLevelClick;
    bool superHardLevelTweenFinished;
    bool superHardLevelClosingClicked;

    /// <summary>
    /// Holds the coin sprites that take part in the coin tween. Start fills it from the base list
    /// plus the hard or random mode extras, and StartCoinTween shuffles it before tweening.
    /// </summary>
    List<LevelSuccessCoinAnimationComponent> activeCoinAnimationComponents = new List<LevelSuccessCoinAnimationComponent>();
    ExchangeData _star;
    ExchangeData _coin;
    ExchangeData _extraCoin;
    ExchangeData _deliveryPackage;
    ExchangeData _orange;
    List<ExchangeData> _deliveryRewards;
    List<ExchangeData> _orangeRewards;
    List<ExchangeData> _superHardLevelRewards;
    int _deliveryRewardRank;
    int _orangeRewardRank;

    GameObject eventGiftObj;
    GameObject superHardLevelGiftObj;

    /// <summary>
    /// Base delay in seconds before leaving; WaitAndChangeScene can wait it twice.
    /// </summary>
    public float WaitAfterAnimationFinish = 0.5f;

    /// <summary>
    /// When true, the popup still submits scores and hides after the wait, but stays in the current
    /// scene.
    /// </summary>
    private bool disableSceneChange;

    public LevelSuccessPopup() { }

    public void Init(
        ExchangeData star,
        ExchangeData coin,
        ExchangeData extraCoin,
        ExchangeData deliveryPackage,
        List<ExchangeData> deliveryRewards,
        int deliveryRewardRank,
        ExchangeData orange,
        List<ExchangeData> orangeRewards,
        int orangeRewardRank,
        List<ExchangeData> superHardLevelRewards,
        bool disableSceneChange = false
    )
    {
        this.disableSceneChange = disableSceneChange;

        // Suppress left panel and settings panel
        if (GameObject.Find("LeftPanel") != null)
        {
            // GameObject.Find only returns active objects, so a panel that is already hidden is
            // skipped.
            GameObject.Find("LeftPanel").SetActive(false);
        }
        if (GameObject.Find("SettingsPanel") != null)
        {
            GameObject.Find("SettingsPanel").SetActive(false);
        }

        // A null star, extraCoin, deliveryPackage or orange, or a null reward list, means that
        // reward is absent. Start and the tweens branch on these nulls to hide animators and
        // resolve promises at once.
        _coin = coin;
        _extraCoin = extraCoin;
        _star = star;

        // Example: coin 50 and extraCoin 20 show "70", while with no extraCoin the label shows 50.
        // The first coin sprite's tween adds the same sum to coinText.
        var totalCoin = coin.Value;
        if (extraCoin != null)
        {
            totalCoin += extraCoin.Value;
        }

        GoldText.text = totalCoin.ToString();

        _deliveryPackage = deliveryPackage;
        _deliveryRewards = deliveryRewards;
        _deliveryRewardRank = deliveryRewardRank;
        _orange = orange;
        _orangeRewards = orangeRewards;
        _orangeRewardRank = orangeRewardRank;

        _superHardLevelRewards = superHardLevelRewards;
    }

    void Start()
    {
        PopupManager.SetBlockerInvisible();

        BoosterManager.Instance.FadeOut();

        _opening = true;

        _levelManager.HideBoard();

        // The counters start from the current inventory totals, and the tweens later add this
        // level's amounts on top of these starting values.
        coinText.SetValue(_inventoryManager.GetValue(
            ExchangeType.Inventory,
            ScoreType.Gold
        ));

        starText.SetValue(_inventoryManager.GetValue(
            ExchangeType.Inventory,
            ScoreType.Star
        ));

        // init animation arrays
        if (_star == null)
        {
            starAnimator.gameObject.SetActive(false);
        }
        // Hard, super hard and random mode are all checked for the current level number against
        // the master level type.
        var isHardLevel = _levelManager.IsHardLevel(_levelManager.currentLevelNo, LevelType.Master);
        var isSHL = _levelManager.IsSuperHardLevel(_levelManager.currentLevelNo, LevelType.Master);
        var isRandomMode = _levelManager.IsRandomMode();

        // Hard-level and random-mode coin sprites are visible only in their own mode.
        foreach (var hlCoinAnimatioComponent in hardLevelcoinAnimationComponents)
        {
            hlCoinAnimatioComponent.gameObject.SetActive(isHardLevel);
        }
        foreach (var randomLevelcoinAnimationComponent in randomLevelcoinAnimationComponents)
        {
            randomLevelcoinAnimationComponent.gameObject.SetActive(isRandomMode);
        }
        // Example: in random mode the active list holds the base, random and hard sprites; on a
        // hard level it holds base and hard; otherwise only base. Random mode is checked first, so
        // it wins over a hard level.
        activeCoinAnimationComponents.AddRange(coinAnimationComponents);
        if (isRandomMode)
        {
            activeCoinAnimationComponents.AddRange(randomLevelcoinAnimationComponents);
            activeCoinAnimationComponents.AddRange(hardLevelcoinAnimationComponents);
        }
        else if (isHardLevel)
        {
            activeCoinAnimationComponents.AddRange(hardLevelcoinAnimationComponents);            
        }

        // Each gift animator is shown only when its reward was passed to Init.
        superHardLevelGiftAnimator.gameObject.SetActive(_superHardLevelRewards != null);
        deliveryPackageGiftAnimator.gameObject.SetActive(_deliveryPackage != null);
        orangeGiftAnimator.gameObject.SetActive(_orange != null);

        // Delivery Event
        if (_weeklyEventManager.IsEventActive(WeeklyEventType.DeliveryEvent))
        {
            // The delivery area starts with SetView(false). StartDeliveryPackageTween switches it
            // to SetView(true) when the first package lands.
            deliveryEventArea.gameObject.SetActive(true);
            deliveryEventArea.SetView(false);

            deliveryPackageInfoArea.gameObject.SetActive(true);
            deliveryPackageInfoText.text = _deliveryPackage.Value.ToString();
            // When both events are active, the orange title set further down overwrites this one.
            eventWonText.text = _localizationManager.GetLocalizedString("ui.popup.levelsuccess.deliveryevent.title");
        }
        else
        {
            deliveryEventArea.gameObject.SetActive(false);
            deliveryPackageInfoArea.gameObject.SetActive(false);
        }

        if (_deliveryRewards != null)
        {
            // Both event reward paths set the same DeliveryEvent animator flag.
            Animator.SetBool("DeliveryEvent", true);

            var giftPackRewardId = 0;
            // Ranks 1 to 3 pick the gift pack id; any other rank leaves it at 0.
            switch (_deliveryRewardRank)
            {
                case 1: 
                    giftPackRewardId = 200501; // rank1-2-3 are linked to the 200501-2-3
                    break;
                case 2: 
                    giftPackRewardId = 200502; 
                    break;
                case 3: 
                    giftPackRewardId = 200503; 
                    break;
            }

            // When both delivery and orange rewards are present, rewardsArea is initialised twice
            // and the orange call below replaces this one.
            rewardsArea.Init(_deliveryRewards, giftPackRewardId);
            deliveryEventArea.AnimateRewardReady(_deliveryRewardRank);
        }

        // Orange Event
        if (_weeklyEventManager.IsEventActive(WeeklyEventType.OrangeEvent))
        {
            orangeEventArea.gameObject.SetActive(true);
            orangeEventArea.SetView(false);

            if (_orange != null)
            {
                orangeInfoArea.gameObject.SetActive(true);
                orangeInfoText.text = _orange.Value.ToString();
            }
            else
            {
                orangeInfoArea.gameObject.SetActive(false);
            }
            eventWonText.text = _localizationManager.GetLocalizedString("ui.popup.levelsuccess.orangeevent.title");
        }
        else
        {
            orangeEventArea.gameObject.SetActive(false);
            orangeInfoArea.gameObject.SetActive(false);
        }

        if (_orangeRewards != null)
        {
            // Unlike the delivery branch, this one also plays the area's fill-enter animation.
            Animator.SetBool("DeliveryEvent", true);

            var giftPackRewardId = 0;
            switch (_orangeRewardRank)
            {
                case 1: 
                    giftPackRewardId = 200521; 
                    break;
                case 2: 
                    giftPackRewardId = 200522; 
                    break;
                case 3: 
                    giftPackRewardId = 200523; 
                    break;
            }
            
            rewardsArea.Init(_orangeRewards, giftPackRewardId);
            orangeEventArea.AnimateRewardReady(_orangeRewardRank);
            orangeEventArea.AnimateFillEnter();
        }

        // Super Hard Level
        if (_superHardLevelRewards != null)
        {
            // The animator flag and the rewards area are set only when super hard level rewards
            // exist.
            Animator.SetBool("SuperHardLevel", true);
            superHardLevelRewardsArea.Init(_superHardLevelRewards, 100022); // SHL Gift Box
        }

        // The super hard check comes before the hard check, so a level that is both shows the
        // super hard title.
        if (isSHL)
        {
            GoodJobText.text = _localizationManager.GetLocalizedString("ui.popup.levelsuccess.superhard.title");
        }
        else if (isHardLevel)
        {
            GoodJobText.text = _localizationManager.GetLocalizedString("ui.popup.levelsuccess.hard.title");
        }
        else
        {
            GoodJobText.text = _localizationManager.GetLocalizedString("ui.popup.levelsuccess.normal.title");
        }

        if (AutoPlayer.RunWithMatch3)
        {
            // Under the auto player, a coroutine simulates a click every 0.25 s and steps the
            // popup through each stage without input.
            StartCoroutine(AutoClickRoutine());
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (_opening)
        {
            // don't allow to close before opening finished
            return;
        }

        // The first accepted click starts the rewards. Because _started is then true, later clicks
        // skip this branch and the exchanges are submitted only once.
        if (!_started)
        {
            StartLevelRewardTweens();
            return;
        }

        // Stages are tried in this order and each returns after acting, so one click advances at
        // most one stage. A click whose stage isn't ready does nothing.
        if (eventGiftTweenFinished && !_eventRewardsClicked)
        {
            if (_deliveryRewards != null || _orangeRewards != null)
            {
                OnEventRewardClick();
                return;
            }
        }

        if (eventGiftOpeningFinished && !_eventClosingClicked)
        {
            if (_deliveryRewards != null || _orangeRewards != null)
            {
                OnEventClosingClick();
                return;
            }
        }

        // Checked last. OnSuperHardLevelOpeningEnd enables it, and superHardLevelClosingClicked
        // makes it a single use.
        if(allowSuperHardLevelClick && !superHardLevelClosingClicked) {
            if (_superHardLevelRewards != null)
            {
                OnSuperHardLevelClosingClick();
                return;
            }
        }
    }

    /// <summary>
    /// Example with the default 0.5: if the delivery event is running but no delivery reward was
    /// won, there are two waits, 1.0 s in total; otherwise 0.5 s. The else-if chain adds at most
    /// one extra wait, even when both events qualify.
    /// </summary>
    private IEnumerator WaitAndChangeScene()
    {
        yield return new WaitForSeconds(WaitAfterAnimationFinish);
        if (_weeklyEventManager.IsEventActive(WeeklyEventType.DeliveryEvent) && _deliveryRewards == null)
        {
            yield return new WaitForSeconds(WaitAfterAnimationFinish);
        } 
        else if (_weeklyEventManager.IsEventActive(WeeklyEventType.OrangeEvent) && _orangeRewards == null)
        {
            yield return new WaitForSeconds(WaitAfterAnimationFinish);
        }

        // Scores are submitted before the popup is hidden. The hide happens whether or not the
        // scene changes.
        _mockScoreManager.Submit();

        PopupManager.Hide<LevelSuccessPopup>();
        if (!disableSceneChange)
        {
            // Editor mode clears the level and returns to the editor scene; otherwise the main
            // scene loads through LoadingManager.
            if (_levelManager.IsEditorMode())
            {
                _levelManager.ClearAll();
                SceneManager.LoadSceneAsync("Match3EditorScene");
            }
            else
            {
                _loadingManager.LoadMainScene();
            }
        }
    }

    void StartLevelRewardTweens()
    {
        // Exit fires on the popup and on every reward animator at once, including ones that Start
        // deactivated.
        Animator.SetTrigger("Exit");

        coinsAnimator.SetTrigger("Exit");
        randomCoinsAnimator.SetTrigger("Exit");
        starAnimator.SetTrigger("Exit");
        superHardLevelGiftAnimator.SetTrigger("Exit");
        deliveryPackageGiftAnimator.SetTrigger("Exit");
        orangeGiftAnimator.SetTrigger("Exit");
        _started = true;

        // The callback runs once all five promises have resolved. With super hard level rewards it
        // does nothing, because OnSuperHardLevelRewardExit takes the same step later. Otherwise it
        // spawns an event gift, or leaves when no gift was reached.
        Promise.All(
            coinTweenPromise,
            starTweenPromise,
            deliveryPackageTweenPromise,
            orangeTweenPromise,
            hardLevelGiftTweenPromise
        ).Done(delegate
        {
            // Additional Reward

            if (_superHardLevelRewards == null) // Wait for super hard level gift tween
            {
                if (CreateEventRewardObj() == false)
                {
                    StartCoroutine(WaitAndChangeScene());
                }    
            }
            
        });

        // Exchanges are submitted as soon as the animations start, not when they finish. The coin
        // exchange is always submitted and the others only when present, all with the same id
        // 100001.
        _exchangeManager.SubmitExchange(_coin, 100001);

        if (_star != null)
        {
            _exchangeManager.SubmitExchange(_star, 100001);
        }
        if (_extraCoin != null)
        {
            _exchangeManager.SubmitExchange(_extraCoin, 100001);
        }
        if (_deliveryPackage != null)
        {
            _exchangeManager.SubmitExchange(_deliveryPackage, 100001);
        }
        if (_orange != null)
        {
            _exchangeManager.SubmitExchange(_orange, 100001);
        }
    }

    public IPromise StartCoinTween()
    {
        // The first and last list entries have special roles: the first updates the counter and
        // the last resolves the promise. Shuffling randomises which sprites get them.
        activeCoinAnimationComponents.Shuffle();

        StartCoroutine(StarTweenCoroutine(coinTweenPromise));

        return coinTweenPromise;
    }

    /// <summary>
    /// Example with five sprites: index 0 starts at once and adds coin plus extraCoin to coinText
    /// when it lands. Indices 1 to 3 start 0.025 s apart, and index 4 starts at about 0.1 s and
    /// resolves the promise when it lands.
    /// </summary>
    IEnumerator StarTweenCoroutine(RSG.Promise promise)
    {
        activeCoinAnimationComponents[0].StartTween(() =>
        {
            var coinV = _coin.Value;
            if(_extraCoin != null) 
            {
                coinV += _extraCoin.Value;
            }
            
            coinText.AddValue(coinV, true);
        });
        yield return new WaitForSeconds(0.025f);
        for (var i = 1; i < activeCoinAnimationComponents.Count - 1; i++)
        {
            activeCoinAnimationComponents[i].StartTween(() => {});
            yield return new WaitForSeconds(0.025f);
        }
        activeCoinAnimationComponents[activeCoinAnimationComponents.Count - 1].StartTween(() =>
        {
            promise.Resolve();
        });
    }

    public IPromise StartStarTween()
    {
        // With no star, the promise resolves at once so Promise.All isn't held up. Otherwise it
        // resolves when the star lands, after the sound object is enabled and the counter is
        // increased.
        if (_star == null)
        {
            starTweenPromise.Resolve();
            return starTweenPromise;
        }

        starAnimationComponent.StartTween(() =>
        {
            starAddSoundComponent.gameObject.SetActive(true);

            starText.AddValue(_star.Value, false);
            starTweenPromise.Resolve();
        });

        return starTweenPromise;
    }

    public IPromise StartDeliveryPackageTween()
    {
        // Runs only while the delivery event is active; otherwise the promise resolves
        // immediately.
        if (_weeklyEventManager.IsEventActive(WeeklyEventType.DeliveryEvent))
        {
            // Each package copy is spawned from the prefab at the static package's parent
            // position. It is parented under tweenAnimationRoot as the first sibling, so it draws
            // behind later siblings, and aimed at the same tween target.
            var initialPosition = deliveryPackageAnimationComponent.transform.parent.position;
            var tweenPackageObj = GameObject.Instantiate(deliveryPackageTweenPrefab, initialPosition, Quaternion.identity);
            tweenPackageObj.transform.SetParent(tweenAnimationRoot);
            tweenPackageObj.transform.localScale = Vector3.one;
            tweenPackageObj.transform.SetAsFirstSibling();
            tweenPackageObj.GetComponentInChildren<LevelSuccessDeliveryPackageAnimationComponent>().tweenTarget = deliveryPackageAnimationComponent.tweenTarget;
            tweenPackageObj.GetComponentInChildren<LevelSuccessDeliveryPackageAnimationComponent>().StartTween(() =>
            {
                deliveryEventArea.SetView(true);
                deliveryEventArea.AnimatePackage();
                // The promise resolves 1.1 s after the first package lands.
                DOVirtual.DelayedCall(1.1f, () => { deliveryPackageTweenPromise.Resolve(); });
            });

            // Example: a Value of 3 spawns the first package now, plus two more at 0.1 s and 0.2
            // s. Each landing replays AnimatePackage, but only the first resolves the promise. The
            // static package hides at 0.4 s, or at once when Value is 1 or less.
            if (_deliveryPackage.Value > 1)
            {
                for (var i = 0; i < _deliveryPackage.Value - 1; i++)
                {
                    DOVirtual.DelayedCall(0.1f * (i+1), () => 
                    {
                        var tweenPackageObjs = GameObject.Instantiate(deliveryPackageTweenPrefab, initialPosition, Quaternion.identity);
                        tweenPackageObjs.transform.SetParent(tweenAnimationRoot);
                        tweenPackageObjs.transform.localScale = Vector3.one;
                        tweenPackageObjs.transform.SetAsFirstSibling();
                        tweenPackageObjs.GetComponentInChildren<LevelSuccessDeliveryPackageAnimationComponent>().tweenTarget = deliveryPackageAnimationComponent.tweenTarget;
                        tweenPackageObjs.GetComponentInChildren<LevelSuccessDeliveryPackageAnimationComponent>().StartTween(() => 
                        {
                            deliveryEventArea.AnimatePackage();
                        });
                    });
                }

                DOVirtual.DelayedCall(0.4f, () => 
                {
                    deliveryPackageAnimationComponent.gameObject.SetActive(false);
                });
            }
            else 
            {
                deliveryPackageAnimationComponent.gameObject.SetActive(false);
            }
        }
        else 
        {
            deliveryPackageTweenPromise.Resolve();
        }

        return deliveryPackageTweenPromise;
    }

    public IPromise StartOrangeTween()
    {
        // Needs both an active orange event and an orange reward; otherwise the promise resolves
        // immediately.
        if (_weeklyEventManager.IsEventActive(WeeklyEventType.OrangeEvent) && _orange != null)
        {
            var initialPosition = orangeAnimationComponent.transform.parent.position;
            var tweenSliceObj = GameObject.Instantiate(orangeSliceTweenPrefab, initialPosition, Quaternion.identity);
            tweenSliceObj.transform.SetParent(tweenAnimationRoot);
            tweenSliceObj.transform.localScale = Vector3.one;
            tweenSliceObj.transform.SetAsFirstSibling();
            tweenSliceObj.GetComponentInChildren<LevelSuccessOrangeAnimationComponent>().tweenTarget = orangeAnimationComponent.tweenTarget;
            tweenSliceObj.GetComponentInChildren<LevelSuccessOrangeAnimationComponent>().StartTween(() =>
            {
                orangeEventArea.SetView(true);
                orangeEventArea.AnimatePackage();
                DOVirtual.DelayedCall(1.1f, () => { orangeTweenPromise.Resolve(); });
            });

            // Unlike the delivery tween, the number of extra slices is fixed at four whatever
            // _orange.Value is. They spawn at 0.1 s to 0.4 s and their landing callbacks are
            // empty.
            for (var i = 0; i < 4; i++)
            {
                DOVirtual.DelayedCall(0.1f * (i+1), () => 
                {
                    var tweenPackageObjs = GameObject.Instantiate(orangeSliceTweenPrefab, initialPosition, Quaternion.identity);
                    tweenPackageObjs.transform.SetParent(tweenAnimationRoot);
                    tweenPackageObjs.transform.localScale = Vector3.one;
                    tweenPackageObjs.transform.SetAsFirstSibling();
                    tweenPackageObjs.GetComponentInChildren<LevelSuccessOrangeAnimationComponent>().tweenTarget = orangeAnimationComponent.tweenTarget;
                    tweenPackageObjs.GetComponentInChildren<LevelSuccessOrangeAnimationComponent>().StartTween(() => 
                    {

                    });
                });
            }

            // The static orange hides at 0.4 s, the same moment the last extra slice spawns.
            DOVirtual.DelayedCall(0.4f, () => 
            {
                orangeAnimationComponent.gameObject.SetActive(false);
            });
        }
        else 
        {
            orangeTweenPromise.Resolve();
        }

        return orangeTweenPromise;
    }

    public IPromise StartHardLevelGiftTween()
    {
        // The hidden animator object is replaced by a prefab instance parented to the popup at
        // world origin. The promise resolves a third of a second later.
        if(_superHardLevelRewards != null)
        {
            superHardLevelGiftAnimator.gameObject.SetActive(false);
            superHardLevelGiftObj = GameObject.Instantiate(superHardLevelGiftPrefab, Vector3.zero, Quaternion.identity, transform);

            DOVirtual.DelayedCall(1f/3f, () =>
            {
                superHardLevelTweenFinished = true;
                hardLevelGiftTweenPromise.Resolve();
            });
        }
        else 
        {
            hardLevelGiftTweenPromise.Resolve();
        }

        return hardLevelGiftTweenPromise;
    }

    /// <summary>
    /// Sibling order sets draw order under the popup: first sibling draws behind its other
    /// children, last sibling in front. Both methods do nothing before the gift exists.
    /// </summary>
    public void BringSuperHardLevelGiftBack()
    {
        if (superHardLevelGiftObj != null)
        {
            superHardLevelGiftObj.transform.SetAsFirstSibling();   
        }
    }

    public void BringSuperHardLevelGiftForward()
    {
        if (superHardLevelGiftObj != null)
        {
            superHardLevelGiftObj.transform.SetAsLastSibling();
        }
    }

    /// <summary>
    /// Delivery is checked first, so if both areas report a reached gift, only the delivery gift is
    /// made. The rank picks the bronze, silver or gold prefab, placed at the reached marker and
    /// slid to anchored position (0, -90) over a third of a second. Returns false when no gift was
    /// reached, so callers leave instead.
    /// </summary>
    bool CreateEventRewardObj()
    {

        if (deliveryEventArea.IsGiftReached())
        {
            switch (deliveryEventArea.GetReachedRank())
            {
                case 1: 
                    eventGiftObj = GameObject.Instantiate(eventBronzeGiftPrefab, deliveryEventArea.GetReachedRT().transform.position, Quaternion.identity, transform);
                    break;
                case 2:
                    eventGiftObj = GameObject.Instantiate(eventSilverGiftPrefab, deliveryEventArea.GetReachedRT().transform.position, Quaternion.identity, transform);
                    break;
                case 3:
                    eventGiftObj = GameObject.Instantiate(eventGoldGiftPrefab, deliveryEventArea.GetReachedRT().transform.position, Quaternion.identity, transform);
                    break;
            }

            eventGiftObj.GetComponent<RectTransform>().DOAnchorPos(new Vector2(0, -90), 1f/3).OnComplete(() =>
            {
                eventGiftTweenFinished = true;
            });
            deliveryEventArea.SetRewardObjects(true);
            
            return true;
        }
        else if (orangeEventArea.IsGiftReached())
        {
            switch (orangeEventArea.GetReachedRank())
            {
                case 1: 
                    eventGiftObj = GameObject.Instantiate(eventBronzeGiftPrefab, orangeEventArea.GetReachedRT().transform.position, Quaternion.identity, transform);
                    break;
                case 2:
                    eventGiftObj = GameObject.Instantiate(eventSilverGiftPrefab, orangeEventArea.GetReachedRT().transform.position, Quaternion.identity, transform);
                    break;
                case 3:
                    eventGiftObj = GameObject.Instantiate(eventGoldGiftPrefab, orangeEventArea.GetReachedRT().transform.position, Quaternion.identity, transform);
                    break;
            }

            eventGiftObj.GetComponent<RectTransform>().DOAnchorPos(new Vector2(0, -90), 1f/3).OnComplete(() =>
            {
                eventGiftTweenFinished = true;
            });
            orangeEventArea.SetRewardObjects(true);

            // Only the orange path plays the fill-exit animation, 0.75 s after the gift appears.
            DOVirtual.DelayedCall(0.75f, () =>
            {
                orangeEventArea.AnimateFillExit();
            });

            return true;
        }

        return false;
    }

    void OnEventRewardClick()
    {
        // The popup's EventClosing state and the gift's GiftExit play together. The next stage
        // waits for OnDeliveryEventClosing1End.
        _eventRewardsClicked = true;

        Animator.Play("EventClosing");
        eventGiftObj.GetComponent<Animator>().Play("GiftExit");
    }

    void OnDeliveryEventClosing1End()
    {
        // Opens the event closing stage. Both event paths use this flag, whatever the name says.
        eventGiftOpeningFinished = true;
    }

    void OnEventClosingClick()
    {
        _eventClosingClicked = true;
        Animator.Play("EventClosing2");
    }

    void OnSuperHardLevelClosingClick()
    {
        superHardLevelClosingClicked = true;
        Animator.Play("SuperHardLevelClosing");
    }

    IEnumerator AutoClickRoutine()
    {
        // Loops with no exit, passing null event data, which OnPointerClick never reads.
        while (true)
        {
            yield return new WaitForSeconds(0.25f);
            OnPointerClick(null);
        }
    }

    public void OpeningFinished()
    {
        // Clears the opening lock so OnPointerClick starts handling clicks.
        _opening = false;
    }

    public void OnDeliveryRewardExit()
    {
        // Final step of the event reward path.
        StartCoroutine(WaitAndChangeScene());
    }

    public void OnSuperHardLevelOpeningEnd()
    {
        allowSuperHardLevelClick = true;
    }

    public void OnSuperHardLevelRewardExit()
    {
        // After the super hard level gift leaves, an event gift may still follow; otherwise the
        // popup waits and changes scene, as the Promise.All callback does.
        if (CreateEventRewardObj() == false)
        {
            StartCoroutine(WaitAndChangeScene());
        }
    }

    public override void OnEscapePressed()
    {
        OnPointerClick(null);
    }

    /// <summary>
    /// Both overrides are empty, so these methods play no show or hide animation.
    /// </summary>
    public override void PlayHideAnimation(Action callback = null)
    {
    }

    public override void PlayShowAnimation(Action callback = null)
    {
    }
}
