/*
 * A single row in the tasks popup that shows one quest and lets the player pay stars to advance
 * it. Init must run before Unity calls Start, because Start and Fill read ActiveQuest straight
 * away. Fill decides, from the task type and state, the star price in _startAmount, whether the
 * quest is stepped or timed, and which of the star, coin and "Do!" areas is shown. Clicking the
 * button either starts a timer, opens the timed-task popup, or completes the task. Paying goes
 * through PlaySpendAnimation, which checks the star exchange and plays the star tweens before the
 * deduction callback runs.
 */
using FluxCore.Adaptors;
using System;
using System.Linq;
using System.Globalization;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using com.calnero.localization;
using com.calnero.managers.exchangeManager;
using com.calnero.managers.inventoryManager;
using com.calnero.quests;
using com.calnero.core.objective;
using com.calnero.core.assetloader;
using com.calnero.localization.ui;

public class TaskItem : MonoBehaviour
{
    /// <summary>
    /// Injected by Zenject, so every field marked [Inject] is filled before Start runs.
    /// </summary>
    [Inject] PopupManager _popupManager;
    [Inject] ExtendedQuestManager _extendedQuestManager;
    [Inject] com.calnero.sounds.SoundManager _soundManager;
    [Inject] IAssetLoader _assetLoader;
	[Inject] LocalizationManager _localizationManager;
    [Inject] InventoryManager _inventoryManager;
    [Inject] LogManager _logManager;
    [Inject] ExchangeManager _exchangeManager;
    [Inject] TaskIconProvider _taskIconProvider;
    [Inject] ConnectionManager _connectionManager;
	
    #region Serialized Fields
    [SerializeField] private GameObject StarTweenUIObjectPrefab;
    [SerializeField] private Animator Animator;

    [Header("Main Child Objects")]
    [SerializeField] private Image TaskImage;
    [SerializeField] private Button TaskButton;
    [SerializeField] private TextMeshProUGUI StarButtonText;
    [SerializeField] private TextMeshProUGUI CoinButtonText;
    [SerializeField] private TextMeshProUGUI DoItText;
    [SerializeField] private TextMeshProUGUI TaskDescription;
    [SerializeField] private Animator StarAddAnimator;

    [Header("Mini Star Tween")]
    [SerializeField] private Image MiniStarTween;
    [SerializeField] private TextMeshProUGUI MiniStarTweenText;

    [Header("Timer Child Objects")]
    [SerializeField] private GameObject TimerArea;
    [SerializeField] private TimeDifferenceUI Timer;
    [SerializeField] private Animator TimerAnimator;
    [SerializeField] private GameObject StarArea;
    [SerializeField] private GameObject CoinArea;
    [SerializeField] private GameObject DoItArea;
    [SerializeField] private Image StarImage;

    [Header("Stepped Child Objects")]
    [SerializeField] private TaskItemSlider TaskItemSlider;
    #endregion
	
    private TasksPopup _tasksPopup;
    public ActiveQuest ActiveQuest { get; private set; }
    public ActiveTask ActiveTask { get; private set; }
	
    /// <summary>
    /// Star cost charged by the next click, set by Fill; zero makes CompleteTask skip the spend
    /// animation.
    /// </summary>
    private int _startAmount;
    private PointerArrow _arrow;
	
    /// <summary>
    /// Set by Fill and read by OnTaskButtonClick to pick the click behaviour.
    /// </summary>
    private bool _timedTask;
    private bool _stepQuest;

    public void Init(ActiveQuest activeQuest, TasksPopup tasksPopup)
    {
        _tasksPopup = tasksPopup;
        ActiveQuest = activeQuest;
    }

    private void Start()
    {
        // The button stays disabled until SetInteraction enables it, or until CompleteTask bails
        // out because bundles are missing.
        TaskButton.enabled = false;
        TaskButton.onClick.AddListener(OnTaskButtonClick);

        TaskDescription.text = _localizationManager.GetLocalizedString(ActiveQuest.questInfo.Name);

        // The sprite can arrive after this item is destroyed; Unity's overloaded null check on
        // TaskImage catches that case.
        _taskIconProvider.GetSprite(ActiveQuest.Id, sprite =>
        {
            if (TaskImage != null)
            {
                TaskImage.sprite = sprite;
            }
        });

		TimerArea.SetActive(false);
		TaskButton.gameObject.SetActive(true);
		MiniStarTween.gameObject.SetActive(false);
		TaskItemSlider.gameObject.SetActive(false);
		TimerArea.gameObject.SetActive(false);
		CoinArea.gameObject.SetActive(false);
		StarArea.gameObject.SetActive(true);
		DoItArea.gameObject.SetActive(false);

        // Lets Fill run again when this task's timer ends; OnDestroy removes the handler.
        _extendedQuestManager.OnTimedTaskComplete += OnTimedTaskFinish;

        Fill();
    }

    private void Fill()
    {
        if (ActiveQuest.IsRunning())
        {
            // The price of the current task is the star amount shown and later spent.
            ActiveTask = _extendedQuestManager.GetActiveTask(ActiveQuest);
            _startAmount = ActiveTask.TaskInfo.Price.Value;
            StarButtonText.text = _startAmount.ToString();

            // A quest with more than one task is stepped: with 3 tasks and 1 completed, the slider
            // starts at 1/3.
            if (ActiveQuest.ActiveTaskList.Count > 1)
            {
                _stepQuest = true;
                var doneQuestCount = ActiveQuest.ActiveTaskList.FindAll(activeTask => activeTask.State == TaskState.COMPLETED).Count;
				TaskItemSlider.gameObject.SetActive(true);
                TaskItemSlider.Init(doneQuestCount, ActiveQuest.ActiveTaskList.Count);
            }

            switch ((TaskType)ActiveTask.TaskInfo.Type)
            {
                case TaskType.SPEND_STARS:
                    // The pointer arrow is added only while at most one quest is completed or
                    // completely ended.
                    if (_extendedQuestManager.GetActiveQuests(activeQuest => activeQuest.IsCompleted() || activeQuest.IsEndedCompletely()).Count <= 1)
                    {
                        _arrow = PointerArrow.AddArrow(TaskButton.transform as RectTransform, PointerArrow.Direction.Up, 25);
                    }
                    break;
                case TaskType.STAY_X_MINUTE:
                    _timedTask = true;
                    // Refreshes the state before it is read below, so a timer that ended while the
                    // popup was closed shows as finished.
                    _extendedQuestManager.RefreshTimedTaskStatus(ActiveTask);
                    if (ActiveTask.State == TaskState.NOTSTARTED)
                    {
                        TimerArea.SetActive(true);
                        // The Y parameter holds minutes as an invariant-culture number, so "1.5"
                        // becomes 90 seconds; a missing key or a bad format throws here.
                        var minute = 60 * float.Parse(ActiveTask.TaskInfo.TaskParameters.Find(taskParameter => taskParameter.Key == PayXStarWaitYMinute.YParameterName).Value, CultureInfo.InvariantCulture);
                        Timer.SetTimeSpan(TimeSpan.FromSeconds(minute));
                    }
                    else if (ActiveTask.State == TaskState.RUNNING)
                    {
                        TimerArea.SetActive(true);
                        TimerAnimator.enabled = true;
                        // The remaining seconds are the finish time minus the server time,
                        // truncated; when the countdown ends, the whole popup closes.
                        Timer.SetCountdown((int)(_extendedQuestManager.GetCountdownFinishTimeOfTask(ActiveTask) - Timestamp.GetServerDateTime()).TotalSeconds, 0.5f);
                        Timer.SetCompleteCallback(() => { _tasksPopup.Close(); });
                        CoinArea.gameObject.SetActive(true);
                        StarArea.gameObject.SetActive(false);
                        DoItArea.gameObject.SetActive(false);
                        CoinButtonText.text = "2000";
                    }
                    else if (ActiveTask.State == TaskState.TIMER_FINISHED)
                    {
                        TimerArea.SetActive(false);
                        Timer.SetCompleteCallback(null);
                        // With the timer finished nothing more is charged, so the next click
                        // completes the task without the star animation.
                        _startAmount = 0;
                        CoinArea.gameObject.SetActive(false);
                        StarArea.gameObject.SetActive(false);
                        DoItArea.gameObject.SetActive(true);
                        DoItText.text = "Do!";
                    }
                    break;
                default:
                    // Any other task type keeps the default star area and is only logged.
                    Debug.LogError("Unknown task type for " + ActiveQuest + " " + ActiveTask.TaskInfo.Type);
                    break;
            }
        }
        else
        {
			// A quest that isn't running shows no button; the price shown is that of its
			// highest-Order task. An empty task list would make Last throw.
			TaskButton.gameObject.SetActive(false);
			_startAmount = ActiveQuest.ActiveTaskList.OrderBy(activeTask => activeTask.TaskInfo.Order).Last().TaskInfo.Price.Value;
			StarButtonText.text = _startAmount.ToString();
        }
    }

    private void OnTaskButtonClick()
    {
        // Blocks repeated clicks while the animation or asset checks are in progress.
        TaskButton.enabled = false;
		
        if (_arrow != null)
        {
            Destroy(_arrow.gameObject);
        }

        // A timed task goes through three states: NOTSTARTED pays and starts the timer, RUNNING
        // reopens the timer popup, and any later state completes the task.
        if (_timedTask)
        {
            if (ActiveTask.State == TaskState.NOTSTARTED)
            {
                StartTimedTask();
            }
            else if (ActiveTask.State == TaskState.RUNNING)
            {
                _tasksPopup.Close();
                _popupManager.Show<TimedTaskPopup>().Init(ActiveTask, true);
            }
            else
            {
                CompleteTask();
            }
        }
        else
        {
            CompleteTask();
        }
    }

    private void OnTimedTaskFinish(int taskId)
    {
        // ActiveTask is null when the quest wasn't running. Only this item's own task triggers
        // Fill again, which switches the row to the "Do!" state.
        if (ActiveTask != null && taskId == ActiveTask.TaskId)
        {
            Fill();
        }
    }

    public void CompleteTask()
    {
        // Before the last quest of an area can be completed, both bundles of the next area must be
        // cached; with next area 4 these are "map_area_4" and "map_area_4_items".
        if (_extendedQuestManager.IsLastAreaQuest(ActiveQuest.Id))
        {
            var nextAreaNo = _extendedQuestManager.GetNextAreaNo(ActiveQuest.Id);
            var neData = new string[] { "map_area_" + nextAreaNo, "map_area_" + nextAreaNo + "_items" };
            if (!_assetLoader.IsAllBundlesCached(neData))
            {
                if (_connectionManager.HasNetworkConnection())
                {
                    // The prefetch result is ignored. The click simply ends, and the player can
                    // click again once the bundles are cached.
                    _assetLoader.PrefetchAssetBundles(neData, (loaded, failed) => { });
                }
                else
                {
                    _popupManager.Show<ConnectionErrorPopup>();
                }
                // Enabling the button again here lets the player retry after a download or after
                // reconnecting.
                TaskButton.enabled = true;
                return;
            }
        }
        
        // Popup interaction stays off during the animation; the end of PlaySpendAnimation turns it
        // back on.
        _tasksPopup.SetInteraction(false);
        // The task id is read before completion, because CompleteTask on the manager may move the
        // quest to its next task.
        var taskId = _extendedQuestManager.GetActiveTask(ActiveQuest).TaskId;
        _logManager.logAction(200201, taskId);
        
        if (_stepQuest)
        {
            // The slider moves forward at once, ahead of the star animation.
            TaskItemSlider.IncreaseValue();
        }
        if (_startAmount > 0)
        {
            PlaySpendAnimation(() =>
            {
                // A SET exchange with a negative star amount deducts the price: a price of 5 sends
                // -5 stars, tagged with the same action code and task id that were logged above.
                _inventoryManager.Process(new ExchangeData(ExchangeType.SET, (int)BasicCurrency.STAR, -1 * _startAmount), 200201, taskId);
                _tasksPopup.Close();
                _extendedQuestManager.CompleteTask(ActiveTask);
                _logManager.logAction(200202, ActiveTask.TaskId);
            });
        }
        else
        {
            _logManager.logAction(200202, ActiveTask.TaskId);
            _tasksPopup.Close();
            _extendedQuestManager.CompleteTask(ActiveTask);
        }
    }

    /// <summary>
    /// Pays the timer's star price through the spend animation, closes the popup, then starts the
    /// timer. When the manager calls back, the timer popup opens only if the task is still RUNNING,
    /// because a very short timer may already have finished.
    /// </summary>
    private void StartTimedTask()
    {
        PlaySpendAnimation(() =>
        {
            _inventoryManager.Process(new ExchangeData(ExchangeType.SET, (int)BasicCurrency.STAR, -1 * _startAmount));
            _tasksPopup.Close();
            _extendedQuestManager.StartQuestTimer(ActiveTask, () =>
            {
                _extendedQuestManager.RefreshTimedTaskStatus(ActiveTask);
                if (ActiveTask.State == TaskState.RUNNING)
                {
                    _popupManager.Show<TimedTaskPopup>().Init(ActiveTask);
                }
                else
                {
                    Debug.Log("TimedTaskPopup didnt open for " + ActiveTask + " timer finished.");
                }
            });
        });
    }

    /// <summary>
    /// Nothing is spent or animated unless the star exchange is valid; otherwise the popup closes,
    /// NoStarPopup opens and the callback never runs. The star deduction itself happens only inside
    /// the callback, after the whole sequence has played.
    /// </summary>
    private void PlaySpendAnimation(Action callback)
    {
        if (_exchangeManager.CheckExchangeValidity(new ExchangeData(ExchangeType.SET, (int)BasicCurrency.STAR, -1 * _startAmount)).isValid)
        {
            // The task rewards are queued with the reward giver here, before the stars are
            // actually deducted in the callback.
            AfterCutsceneRewardGiver.Instance.AddRewards(ActiveTask.TaskInfo.Rewards);
            _soundManager.PlaySound("3");
            int i;
            // One star object is created per unit of price: _startAmount - 1 extra stars here plus
            // the main star below, each starting 0.2 s after the previous one. For a price of 3,
            // the extras start at 0 s and 0.2 s.
            for (i = 0; i < _startAmount - 1; i++)
            {
                var starTweenUI = Instantiate(StarTweenUIObjectPrefab, _tasksPopup.transform, false);
                starTweenUI.transform.position = DropFloatController.Terminals[DropFloatTerminalType.Star].transform.position;
                // Each star jumps from the HUD star terminal to the mini star over 0.75 s, then
                // restarts the star-add animation and destroys itself.
                DOTween.Sequence().AppendInterval(i * 0.2f).Append(starTweenUI.transform.DOJump(MiniStarTween.transform.position, 2, 1, 0.75f).SetEase(Ease.InQuad)).AppendCallback(() =>
                {
                    PlayStarAddAnimation();
                    Destroy(starTweenUI);
                });
            }
            // After the loop, i equals max(0, _startAmount - 1), so the main star starts last; for
            // a price of 3 it starts at 0.4 s.
            var mainStarTweenUI = Instantiate(StarTweenUIObjectPrefab, _tasksPopup.transform, false);
            mainStarTweenUI.transform.position = DropFloatController.Terminals[DropFloatTerminalType.Star].transform.position;
            // Only the main star's sequence continues: wait 0.85 s, fade the button out over 0.2
            // s, then show the mini star with "-price" and move it up 15 units. After a further
            // 0.3 s, interaction comes back and the callback runs.
            DOTween.Sequence().AppendInterval(i * 0.2f).Append(mainStarTweenUI.transform.DOJump(MiniStarTween.transform.position, 2, 1, 0.75f).SetEase(Ease.InQuad)).AppendCallback(() =>
            {
                PlayStarAddAnimation();
                Destroy(mainStarTweenUI);
            }).AppendInterval(0.85f).Append(TaskButton.image.DOFade(0, 0.2f)).AppendCallback(() =>
            {
                TaskButton.gameObject.SetActive(false);
                MiniStarTween.gameObject.SetActive(true);
                MiniStarTweenText.text = "-" + ActiveTask.TaskInfo.Price.Value;
            }).Append(MiniStarTween.rectTransform.DOMoveY(MiniStarTween.rectTransform.position.y + 15, 0.15f)).AppendInterval(0.3f).OnComplete(() =>
            {
                _tasksPopup.SetInteraction(true);
                MiniStarTween.gameObject.SetActive(false);
                callback();
            });
        }
        else
        {
            _tasksPopup.Close();
            _popupManager.Show<NoStarPopup>();
        }
    }

    private void OnDestroy()
    {
        // Without this, the manager would keep calling OnTimedTaskFinish on a destroyed item.
        _extendedQuestManager.OnTimedTaskComplete -= OnTimedTaskFinish;
    }

    public void SetInteraction(bool value)
    {
        TaskButton.enabled = value;
    }

    public void PlayEnterAnimation()
    {
        Animator.SetTrigger("Enter");
    }

    public void PlayExitAnimation()
    {
        Animator.SetBool("Exit", true);
        // The 0.5 s delay leaves time for the exit animation before the object is removed.
        Destroy(gameObject, 0.5f);
    }

    private void PlayStarAddAnimation()
    {
        // Restarting from normalized time 0, with Update(0) applying the first frame at once, lets
        // stars that land close together each retrigger the effect.
        StarAddAnimator.Play("Task_StarAdd", -1, 0f);
        StarAddAnimator.Update(0);
    }
}
