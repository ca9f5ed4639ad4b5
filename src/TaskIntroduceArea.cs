/*
 * Plays the intro animation that presents inactive quests. A static Instance exposes the single
 * area. Run fills up to as many item slots as there are, then plays an open animation chosen by
 * that count. The _running flag blocks overlapping runs until OnAnimationFinish clears it.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using com.calnero;
using com.calnero.quests;
using com.calnero.sounds;
using UnityEngine;
using UnityEngine.Serialization;
using Object = UnityEngine.Object;
using Zenject;

public class TaskIntroduceArea : MonoBehaviour
{
	public static TaskIntroduceArea Instance;
	
	[Inject] private SoundManager _soundManager;
	[Inject] private TaskIconProvider _taskIconProvider;
	[Inject] private ExtendedQuestManager _extendedQuestManager;
	[SerializeField] private List<TaskIntroduceItem> TaskIntroduceItems;
	[SerializeField] private Animator Animator;
	[SerializeField] private float ShowDelay = 0.5f;
	[SerializeField] private Animator TaskButtonAnimator;

	private bool _running;
	/// <summary>
	/// This field hides the inherited transform and caches it as a RectTransform. It is null if the
	/// object has a plain Transform.
	/// </summary>
	private RectTransform transform;

	public static bool PrintErrors = true;
	
	void Awake()
	{
		// A second instance only logs an error and then takes over Instance.
		if (Instance != null)
		{
			Debug.LogError("Multiple instance of TaskIntroduceArea!");
		}

		transform = base.transform as RectTransform;
		Instance = this;
	}

	public void Run()
	{
		StartCoroutine(Run(_extendedQuestManager.GetActiveQuests(QuestStateType.InActive)));
	}
	public IEnumerator Run(List<ActiveQuest> activeQuests)
	{
		// PrintErrors only silences the log. The run is refused either way.
		if (_running)
		{
			if(PrintErrors)
				Debug.LogError("TaskIntroduceArea already running!");
			yield break;
		}	
		// With no quests, the method returns before setting _running, so nothing is locked.
		if (activeQuests.Count == 0)
		{
			yield break;
		}

		_running = true;

		yield return new WaitForSeconds(ShowDelay);
		
		// Extra quests beyond the available slots are not shown. With 5 quests and 3 items, count
		// is 3 and "Task_Open3" is played.
		var count = Mathf.Min(activeQuests.Count, TaskIntroduceItems.Count);
		for (var i = 0; i < count; i++)
		{
			TaskIntroduceItems[i].Refresh(activeQuests[i], _soundManager, _taskIconProvider);
		}
		
		Animator.Play("Task_Open" + (count));
	}

	private void OnOpen()
	{
		TaskButtonAnimator.Play("TaskButton_Notification_Close");
	}

	private void OnOpeningFinish()
	{

	}

	/// <summary>
	/// This is the only place that clears _running, so every later Run is refused until it
	/// executes.
	/// </summary>
	private void OnAnimationFinish()
	{
		TaskButtonAnimator.Play("TaskButton_Notification_Open");
		_running = false;
	}
}
