/*
 * Builds and animates the tasks tab. Start makes items for activated and ended quests. It shows
 * the progress bar as it stood before the ended quests counted, and waits for the popup's enter
 * animation. It then accepts the ended quests, animates the bar up to the current percentage and
 * adds inactive quests as new, now activated, items. Interaction stays off during all of this and
 * comes back only after the bar animation ends. The three item lists are shared with
 * SetInteraction and DoRandomTask.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using com.calnero;
using com.calnero.localization.ui;
using com.calnero.quests;
using com.calnero.sounds;
using DG.Tweening;
using Newtonsoft.Json;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class TasksTab : BaseTab
{
	[Inject] private ExtendedQuestManager _extendedQuestManager;
	[Inject] private SoundManager _soundManager;
	[Inject] private LogManager _logManager;
	[Inject] private BadgeManager _badgeManager;
	[Inject] private com.calnero.RateApp.RateAppManager _rateAppManager;
	[SerializeField] private TasksPopup TasksPopup;
	[SerializeField] private GameObject SliderParticles;
	[SerializeField] private TextMeshProUGUI SliderValueText;
	[SerializeField] private Slider DayProgressSlider;
	[SerializeField] private TaskItem TaskItemPrefab;
	[SerializeField] private ScrollRect TaskScroller;
	[SerializeField] private GameObject NewStoriesArea;
	[SerializeField] private LocalizedLabelUI DayText;
	[SerializeField] private Image EpisodeImage;
	[SerializeField] private GameObject RateAppTaskPrefab;
	[SerializeField] private TaskProgressReward TaskProgressReward25;
	[SerializeField] private TaskProgressReward TaskProgressReward75;
	private List<TaskItem> finishedQuestsTaskItems = new List<TaskItem>();
	private List<TaskItem> newQuestsTaskItems = new List<TaskItem>();
	private List<TaskItem> activeQuestsTaskItems = new List<TaskItem>();

	private IEnumerator Start()
	{
		TasksPopup.SetInteraction(false);
		_badgeManager.ClearBadge("taskpopup.todo");
		// The lists are rebuilt here, so Start alone decides their contents.
		finishedQuestsTaskItems = new List<TaskItem>();
		newQuestsTaskItems = new List<TaskItem>();
		activeQuestsTaskItems = new List<TaskItem>();
		
		EpisodeImage.sprite = _extendedQuestManager.ActiveEpisodeImage;
		
		// The empty-state area is shown when no quest is visible. It is checked again after new
		// quests are added.
		if(_extendedQuestManager.GetActiveQuests(a => a.IsVisible()).Count == 0)
		{
			NewStoriesArea.SetActive(true);
		}

		List<ActiveQuest> activeQuests = _extendedQuestManager.GetActiveQuests(QuestStateType.activated);
		foreach (ActiveQuest activeQuest in activeQuests)
		{
			var task = Instantiate(TaskItemPrefab, TaskScroller.content, false);
			task.Init(activeQuest, TasksPopup);
			activeQuestsTaskItems.Add(task);
		}
		
		List<ActiveQuest> finishedQuests = _extendedQuestManager.GetActiveQuests(QuestStateType.ended);
		foreach (ActiveQuest finishedQuest in finishedQuests)
		{
			var task = Instantiate(TaskItemPrefab, TaskScroller.content, false);
			task.Init(finishedQuest, TasksPopup);
			finishedQuestsTaskItems.Add(task);
		}

		EpisodeData episode = _extendedQuestManager.GetEpisodeByNo(_extendedQuestManager.ActiveEpisodeNo);
		// The bar starts where it stood before the finished quests, accepted below, were counted (at their completion).
		int shownPercentage = _extendedQuestManager.EpisodeCompletePercentage - finishedQuests.SelectMany(q => q.ActiveTaskList)
			.Sum(t => _extendedQuestManager.StoryTasks.getStoryTaskByTaskId(t.TaskId).Percentage);
		// For example, at 60 percent with ended tasks worth 10 and 5, the bar starts at 45 and the
		// label reads "%45".
		DayProgressSlider.value = shownPercentage;
		// Both reward markers start from the pre-acceptance value, so ValueChanged later compares
		// the old and new progress.
		TaskProgressReward25.Init(shownPercentage, episode.quarterRewards, 200224);
		TaskProgressReward75.Init(shownPercentage, episode.thirdQuarterRewards, 200225);
		
		SliderValueText.text = "%" + (int)DayProgressSlider.value;
		DayText.SetLocalizationTextKey(episode.name);

		int siblingIndexOffset = 0;
		// The rate-app item is appended last, and the offset of -1 makes new quest items go in
		// before it.
		if (_rateAppManager.IsActiveAndEnabled && 
			_rateAppManager.IsActivatedOnce &&
			_rateAppManager.IsTaskTriggerReady())
		{
			Instantiate(RateAppTaskPrefab, TaskScroller.content, false);
			siblingIndexOffset--;
		}

		// Accepting quests and animating waits until the popup has finished entering, so these
		// effects can be seen.
		yield return new WaitUntil(() => TasksPopup.EnterAnimationFinished);
		
		if (finishedQuestsTaskItems.Count > 0)
		{
			// All exit animations start together, and one 0.45 second wait covers them.
			foreach (var taskItem in finishedQuestsTaskItems)
			{
				_extendedQuestManager.AcceptQuest(taskItem.ActiveQuest);
				_soundManager.PlaySound("5");
				taskItem.PlayExitAnimation();
			}
			yield return new WaitForSeconds(0.45f);
		}

		// The bar is animated only when acceptance raised the percentage. It takes 0.75 seconds
		// plus a 0.75 second hold before the rewards are notified and the particles are hidden.
		if (_extendedQuestManager.EpisodeCompletePercentage > DayProgressSlider.value)
		{
			SliderParticles.gameObject.SetActive(true);
			DOTween.Sequence()
				.Append(DayProgressSlider.DOValue(_extendedQuestManager.EpisodeCompletePercentage, 0.75f)
					.OnUpdate(() => { SliderValueText.text = "%" + (int)DayProgressSlider.value; }).SetEase(Ease.InOutSine))
				.AppendInterval(0.75f)
				.OnComplete(() =>
				{
					TaskProgressReward25.ValueChanged(_extendedQuestManager.EpisodeCompletePercentage);
					TaskProgressReward75.ValueChanged(_extendedQuestManager.EpisodeCompletePercentage);
					SliderParticles.gameObject.SetActive(false);
				});
		}
		
		List<ActiveQuest> newQuests = _extendedQuestManager.GetActiveQuests(QuestStateType.InActive);
		foreach (ActiveQuest newQuest in newQuests)
		{
			var task = Instantiate(TaskItemPrefab, TaskScroller.content, false);
			// childCount - 1 keeps the item last. With the rate-app item present, for example with
			// 5 children, it goes to index 3, just before the rate-app item at index 4.
			task.transform.SetSiblingIndex(task.transform.parent.childCount - 1 + siblingIndexOffset);
			task.Init(newQuest, TasksPopup);
			task.transform.localScale = Vector3.zero;
			newQuestsTaskItems.Add(task);
		}
		if (newQuestsTaskItems.Count > 0)
		{
			foreach (var taskItem in newQuestsTaskItems)
			{
				taskItem.transform.localScale = Vector3.zero;
				_soundManager.PlaySound("6");
				// New quests move to activated as they are shown, so on the next open they are
				// listed among the activated quests.
				taskItem.ActiveQuest.ChangeState(QuestStateType.activated);
				taskItem.PlayEnterAnimation();
			}
			yield return new WaitForSeconds(0.45f);
		}
		
		if(activeQuests.Count + newQuests.Count == 0)
		{
			NewStoriesArea.SetActive(true);
		}
		
		// This wait ends once OnComplete hides the particles, so interaction returns only after
		// the bar animation.
		yield return new WaitWhile(() => SliderParticles.activeSelf);
		TasksPopup.SetInteraction(true);

	}

	public override void OnOpenedByTabClick()
	{
		base.OnOpenedByTabClick();
		_logManager.logAction(200214);
	}

	public override void SetInteraction(bool value)
	{
		TaskScroller.vertical = value;
		// Finished items are left out, because they have already played their exit animation.
		foreach (var taskItem in newQuestsTaskItems)
		{
			taskItem.SetInteraction(value);
		}
		foreach (var taskItem in activeQuestsTaskItems)
		{
			taskItem.SetInteraction(value);
		}
	}

	/// <summary>
	/// Active items are preferred and new items are the fallback. It returns false and logs an
	/// error when neither list has an item.
	/// </summary>
	public bool DoRandomTask()
	{
		if (activeQuestsTaskItems.Count > 0)
		{
			activeQuestsTaskItems.GetRandomElement().CompleteTask();
			return true;
		}
		if (newQuestsTaskItems.Count > 0)
		{
			newQuestsTaskItems.GetRandomElement().CompleteTask();
			return true;
		}
		
		Debug.LogError("No task for random task do.");
		return false;
	}
}
