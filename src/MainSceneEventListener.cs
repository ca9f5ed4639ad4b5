/*
 * Turns quest completion events into log actions and reward popups, and keeps the popup queue
 * locked during cutscenes. Start subscribes to cutscene signals at once, but it waits for the
 * quest and area managers to report ready before hooking the completion events.
 */
using System.Collections;
using com.calnero.quests;
using Core.Manager.Concrete;
using FluxCore;
using UnityEngine;
using Zenject;

public class MainSceneEventListener : MonoBehaviour
{
	#region Injection

	[Inject] private LogManager _logManager;
	[Inject] private ExtendedQuestManager _extendedQuestManager;
	[Inject] private PopupManager _popupManager;
	[Inject] private SignalBus _signalBus;
	[Inject] private AreaDataManager _areaDataManager;

	#endregion
	
	private IEnumerator Start()
	{
		_signalBus.Subscribe<CutsceneSignal>(OnCutsceneSignal);
		
		yield return new WaitUntil(() => _extendedQuestManager.IsReady() && _areaDataManager.IsReady());
		
		_extendedQuestManager.OnAreaComplete += OnAreaComplete;
		_extendedQuestManager.OnEpisodeComplete += OnEpisodeComplete;
	}

	private void OnDestroy()
	{
		_signalBus.TryUnsubscribe<CutsceneSignal>(OnCutsceneSignal);
		
		if (_extendedQuestManager != null)
		{
			_extendedQuestManager.OnAreaComplete -= OnAreaComplete;
			_extendedQuestManager.OnEpisodeComplete -= OnEpisodeComplete;
		}
	}

	private void OnEpisodeComplete(EpisodeData episode, ActiveQuest quest)
	{
		_logManager.logAction(200221, episode.episodeNo);
		_popupManager.Show<EpisodeCompletePopup>().Init(EpisodeCompletePopup.EpisodeKey, episode.rewards);
	}

	private void OnAreaComplete(EpisodeData episode, ActiveQuest quest)
	{
		// An area completion logs the episode action as well as the area action, then shows the
		// popup with the area key instead of the episode key.
		_logManager.logAction(200221, episode.episodeNo);
		_logManager.logAction(200222, episode.areaNo);
		_popupManager.Show<EpisodeCompletePopup>().Init(EpisodeCompletePopup.AreaKey, episode.rewards);
	}
	
	private void OnCutsceneSignal(CutsceneSignal cutsceneSignal)
	{
		if (cutsceneSignal.IsStarted)
		{
			// Using the same "cutscene" lock name pairs each start signal with its end signal.
			_popupManager.AddQueueLock("cutscene");
		}
		else
		{
			_popupManager.RemoveQueueLock("cutscene");
		}
	}
}
