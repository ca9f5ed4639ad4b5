/*
 * Builds the map at startup and keeps area tints and find-item indicators in step with quest
 * progress. LoadAllAreas is a coroutine that instantiates every area template, replays completed
 * cutscenes through ProcessMap, tints areas and shows indicators for locked quests, reporting each
 * stage to ProgressTracker. mapAreaDict, filled by LoadArea, is the lookup that GetItem,
 * TaskRefreshed and OnActiveAreaChanged depend on. Initialize must run before LoadAllAreas because
 * it creates ProgressTracker.
 */
using UnityEngine;
using System.Collections;
using com.calnero.quests;
using com.calnero.core.objective;
using System;
using System.Collections.Generic;
using System.Linq;
using com.calnero.utils;
using Zenject;
using FluxCore;

namespace com.calnero.puzzlecafe
{
	public class AreaLoader : ITaskSubscriber, IInitializable, IDisposable, ISubscriber
	{
		ItemDataManager _itemDataManager;
		AreaDataManager _areaDataManager;
		CutsceneManager _cutsceneManager;
		QuestManager _questManager;
		ExtendedQuestManager _extendedQuestManager;
		LocatorLoader _locatorLoader;
		FoodManager _foodManager;
		private static readonly List<int> AlwaysVisibleAreas = new List<int>() { 0, 1, 2, 4 }; // Areas that cannot be locked inspite of quest progress.
		/// <summary>
		/// Keyed by the area's template name, so loading the same template name twice replaces the
		/// earlier entry.
		/// </summary>
		Dictionary<string, MapAreaComponent> mapAreaDict = new Dictionary<string, MapAreaComponent>();
		public ProgressTracker ProgressTracker { get; private set; }

		[Inject]
		public AreaLoader(ItemDataManager itemDataManager, AreaDataManager areaDataManager, CutsceneManager cutsceneManager, QuestManager questManager, ExtendedQuestManager extendedQuestManager, LocatorLoader locatorLoader, FoodManager foodManager)
		{
			_itemDataManager = itemDataManager;
			_areaDataManager = areaDataManager;
			_cutsceneManager = cutsceneManager;
			_questManager = questManager;
			_extendedQuestManager = extendedQuestManager;
			_locatorLoader = locatorLoader;
			_foodManager = foodManager;
		}

		public void Initialize()
		{
			ProgressTracker = new ProgressTracker("AreaLoad");
			// Registers three named stages with values 80, 5 and 40. LoadAllAreas updates init
			// with the fraction of areas loaded and sets the other two to 1.
			ProgressTracker.AddProgress("init", 80f);
			ProgressTracker.AddProgress("completed", 5f);
			ProgressTracker.AddProgress("process", 40f);

			_extendedQuestManager.OnActiveAreaChanged += OnActiveAreaChanged;
			Subscribe();
		}

		public void Dispose()
		{
			_extendedQuestManager.OnActiveAreaChanged -= OnActiveAreaChanged;
			CancelSubscription();
		}

		public IEnumerator LoadAllAreas()
		{
			float lastSkipped = Time.realtimeSinceStartup;
			var areaList = _areaDataManager.GetAreaList();

			int i = 0;

			foreach (var ad in areaList)
			{
				LoadArea(ad);
				i++;
				// Fraction of areas loaded; for example, the 3rd of 12 areas reports 0.25.
				ProgressTracker.UpdateProgress("init", i / (float)areaList.Count);

				// Skip a frame after each 0.33 seconds.
				if (Time.realtimeSinceStartup - lastSkipped > 0.33f)
				{
					lastSkipped = Time.unscaledTime;
					yield return null;
				}
			}

			TimerHelper.StartTimer("AreaLoad", "GetCompleted");
			var completedCutsceneList = _extendedQuestManager.GetCompletedCutSceneList();
			TimerHelper.EndTimer("AreaLoad", "GetCompleted");

			ProgressTracker.UpdateProgress("completed", 1);

			// These yields place the cutscene list lookup, map processing and indicator display on
			// separate frames.
			yield return null;

			ProcessMap(completedCutsceneList);
			ProgressTracker.UpdateProgress("process", 1);

			yield return null;

			ShowTimedQuestIndicators();

            _foodManager.CalculateFoodWeights();
        }

		public void LoadArea(AreaData area)
		{
			TimerHelper.StartTimer("AreaLoad", "Instantiate");

			GameObject go = GameObject.Instantiate(area.GetTemplate());
			// Naming the instance after its template keeps the object name matching its dictionary
			// key.
			go.name = area.templateName;
			MapAreaComponent mapAreaComponent = go.GetComponent<MapAreaComponent>();
			mapAreaDict[area.templateName] = mapAreaComponent;

			var items = mapAreaComponent.GetItemList();

			foreach (MapItemBase m in items)
			{
				try
				{
					// Items are matched to data by their GameObject name within this area's
					// number. A failed lookup is logged, and the remaining items still load.
					m.VisualController.SetItemData(_itemDataManager.GetItemByTemplateName(m.gameObject.name, area.areaNo));
				}
				catch
				{
					LogManager.sendLogErrorEvent("Cannot set item " + m.gameObject.name + " at " + area.templateName);
				}
			}

			TimerHelper.EndTimer("AreaLoad", "Instantiate");

			TimerHelper.StartTimer("AreaLoad", "LoadLocator");
			_locatorLoader.LoadLocators(area);
			TimerHelper.EndTimer("AreaLoad", "LoadLocator");
		}

		public List<MapAreaComponent> GetAllAreas()
		{
			return mapAreaDict.Values.ToList();
		}

		public MapAreaComponent GetMapArea(string name)
		{
			if (mapAreaDict != null && mapAreaDict.ContainsKey(name))
			{
				return mapAreaDict[name];
			}
			return null;
		}

		public MapItemBase GetItem(ItemData item)
		{
			AreaData ad = _areaDataManager.GetAreaByNo(item.areaNo);
			var mapArea = GetMapArea(ad.templateName);
			// Assumes the item's area has been loaded, because GetMapArea returns null for an
			// unknown name.
			var mapItemBase = mapArea.GetItem(item.templateName);

			return mapItemBase;
		}

		public void ProcessMap(List<string> completedCutsceneList)
		{
			TimerHelper.StartTimer("AreaLoad", "Process");

			// Command data processing is off while completed cutscenes replay in Startup execution
			// mode, and it is switched back on before tinting.
			CutsceneCommand.Factory.ProcessCommandData = false;
			foreach (var cutsceneName in completedCutsceneList)
			{
				if (string.IsNullOrEmpty(cutsceneName))
				{
					continue;
				}

				Cutscene cutscene = _cutsceneManager.GetCutscene(cutsceneName);

				if (cutscene == null || cutscene.commandList == null)
				{
					if (_cutsceneManager.CutsceneLogs)
					{
						Debug.LogWarning("Could not find cutscene named " + cutsceneName);
					}

					continue;
				}

				cutscene.ExecutionMode = ExecutionMode.Startup;
				cutscene.Start();
			}

			CutsceneCommand.Factory.ProcessCommandData = true;

			TimerHelper.EndTimer("AreaLoad", "Process");

			TintProcess();
		}

		void TintProcess()
		{
			TimerHelper.StartTimer("AreaLoad", "TintColor");

			var areaList = _areaDataManager.GetAreaList();
			foreach (AreaData a in areaList)
			{
				MapAreaComponent area = GetMapArea(a.templateName);

				if (area == null)
				{
					continue;
				}

				// With ActiveAreaNo 2, areas 0 to 2 are unlocked by number and area 4 by
				// AlwaysVisibleAreas, while area 3 gets the locked tint.
				bool isUnlocked = area.AreaNo <= _extendedQuestManager.ActiveAreaNo ||
					AlwaysVisibleAreas.Contains(area.AreaNo);
				area.SetUnlockTint(isUnlocked);
			}
			TimerHelper.EndTimer("AreaLoad", "TintColor");
		}

		public void Subscribe()
		{
			// Registers this object with the quest manager so that TaskRefreshed is called;
			// CancelSubscription, run from Dispose, removes it.
			_questManager.AddDelegate(this);
		}

		public void CancelSubscription()
		{
			if (_questManager != null)
			{
				_questManager.RemoveDelegate(this);
			}
		}

		public void TaskRefreshed(ActiveTask activeTask)
		{
			// Only find-item tasks matter here, since their ItemId parameter names the map item
			// that gets an indicator. int.Parse throws if the value is not a number.
			if (activeTask.TaskInfo.Type == (int)TaskType.FindItem)
			{
				TaskParameter parameter = activeTask.TaskInfo.TaskParameters.Find(p => p.Key == "ItemId");

				if (parameter == null)
				{
					return;
				}

				int itemId = int.Parse(parameter.Value);

				ItemData item = _itemDataManager.GetItemById(itemId);
				AreaData ad = _areaDataManager.GetAreaByNo(item.areaNo);
				mapAreaDict[ad.templateName].GetItem(item.templateName).VisualController.ShowIndicator(activeTask);
			}
		}

		void ShowTimedQuestIndicators()
		{
			var activeQuests = _extendedQuestManager.GetActiveQuests();
			// Takes quests in the Locked state and resolves their find-item tasks to area and item
			// template names. Tasks lacking an ItemId parameter become null and are filtered out.
			var timedTasks = activeQuests.Where(activeQuest => activeQuest.QuestState == QuestStateType.Locked)
			.Select(activeQuest => _extendedQuestManager.GetActiveTask(activeQuest))
			.Where(activeTask => activeTask.TaskInfo.Type == (int)TaskType.FindItem)
			.Select(activeTask =>
				{
					TaskParameter parameter = activeTask.TaskInfo.TaskParameters.Find(p => p.Key == "ItemId");

					if (parameter == null)
					{
						return null;
					}
					int itemId = int.Parse(parameter.Value);
					ItemData item = _itemDataManager.GetItemById(itemId);
					AreaData area = _areaDataManager.GetAreaByNo(item.areaNo);

					return new
					{
						activeTask,
						item = item.templateName,
						area = area.templateName
					};
				}
			).Where(timedTask => timedTask != null).ToList();

            foreach (var timedTask in timedTasks)
            {
                mapAreaDict[timedTask.area].GetItem(timedTask.item).VisualController.ShowIndicator(timedTask.activeTask);
            }
		}

		/// <summary>
		/// Only ever applies the unlocked tint, and only to the newly active area. Locked tints
		/// come from TintProcess.
		/// </summary>
		void OnActiveAreaChanged(int activeAreaNo, ActiveQuest activeQuest)
		{
			AreaData ad = _areaDataManager.GetAreaByNo(activeAreaNo);
			mapAreaDict[ad.templateName].SetUnlockTint(true);
		}
	}
}
