/*
 * Layers story structure on top of the general quest system: it loads task, quest and episode
 * collections, rebuilds each episode's quest graph, and tracks which area and episode are active
 * and how much of the episode is done. At startup it waits for the quest and time managers, reads
 * the assets, restores saved progress, hides unfinished prerequisite quests, subscribes to quest
 * events and saves. While the game runs, quest and task changes drive the cutscene chain (pre
 * scene, task introduction, post scene, next task or episode end), and timed tasks are tracked
 * through timer entries keyed by task id. It also builds a cached replay list of the cutscenes the
 * player has already reached.
 */
using System;
using System.Collections;
using RSG;
using UnityEngine;
using Zenject;
using FluxCore.DataGenerator;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;

using com.calnero.utils;
using com.calnero.quests;
using com.calnero.managers;
using com.calnero.core.objective;

public class ExtendedQuestManager : BaseManager<ExtendedQuestManager>, IQuestSubscriber, ITimeRegister
{
    [Inject] private LogManager _logManager;
    [Inject] private DataManager _dataManager;
    [Inject] private CutsceneManager _cutsceneManager;
    [Inject] private TimeManager _timeManager;
    [Inject] private PopupManager _popupManager;
    [Inject] private QuestManager _questManager;

    public StoryTaskCollection StoryTasks;
    public StoryQuestCollection StoryQuests;
    private EpisodeDataCollection _episodeDataCollection;

    /// <summary>
    /// Timer keys are this prefix plus the task id. StartQuestTimer creates them, the countdown and
    /// status methods look them up, and onTimeFinish strips the prefix to recover the id.
    /// </summary>
    private const string TimedTaskPrefix = "TimedTasks_";

    /// <summary>
    /// Cached result of GetCompletedCutSceneList. It is reused while _isQuestListDirty is false.
    /// </summary>
    private List<string> _completeCutsceneList;

    public int ActiveAreaNo;
    public int ActiveEpisodeNo;
    /// <summary>
    /// Sum of the story task percentages of the finished quests in the active episode. When it
    /// reaches 100, the end of the last task completes the episode instead of activating the next
    /// quest.
    /// </summary>
    public int EpisodeCompletePercentage;
    public Sprite ActiveEpisodeImage;

    private int ActiveQuestLimit = 5;
    public event Action<EpisodeData, ActiveQuest> OnEpisodeComplete;
    public event Action<EpisodeData, ActiveQuest> OnAreaComplete;
    public event Action<int, ActiveQuest> OnActiveAreaChanged;
    public event Action<int> OnTimedTaskComplete;
    /// <summary>
    /// Starts true so the first call to GetCompletedCutSceneList builds the list. Both refresh
    /// callbacks set it again.
    /// </summary>
    private bool _isQuestListDirty = true;

    /// <summary>
    /// Area numbers added by CompleteEpisode, each at most once. The list lives only in memory
    /// here.
    /// </summary>
    public List<int> CompletedAreas = new List<int>();




    #region ISubscriber Implementation

    public override void AddDelegate(ISubscriber subscriber)
    {

    }

    public override void RemoveDelegate(ISubscriber subscriber)
    {

    }

    #endregion


    #region Initialization Methods

    protected override bool CanInitialize()
    {
        // ComposeGraphs reads the quest manager's collections, so both managers must be ready
        // before initialization starts.
        return base.CanInitialize() && _questManager.IsReady() && _timeManager.IsReady();
    }

    protected override IEnumerator InitializeManager()
    {
        // The three reads only register callbacks. The fields are filled by the time WaitForAssets
        // finishes, and everything after the yield depends on them.
        ReadCollection<StoryTaskCollection>("StoryTasks", (collection) =>
        {
            StoryTasks = collection;
        });
        ReadCollection<StoryQuestCollection>("StoryQuests", (collection) =>
        {
            StoryQuests = collection;
        });
        ReadCollection<EpisodeDataCollection>("Episodes", (collection) =>
        {
            _episodeDataCollection = collection;
        });

        yield return WaitForAssets();

        // The saved area and episode numbers loaded here are overwritten in every branch of
        // ComposeGraphs. The following Save then writes the recomputed values back.
        LoadFluxData();
        ComposeGraphs();
        Subscribe();
        SetManagerReady();

        Save();
        yield break;
    }

    protected override void LoadFluxData()
    {
        // Copies the persisted area and episode numbers into the public fields. The percentage is
        // not stored and is recomputed in ComposeGraphs.
        FluxEpisodicQuestsData fluxEpisodicQuestsData = _dataManager.GetData<FluxEpisodicQuestsData>("EpisodicQuests");
        ActiveAreaNo = fluxEpisodicQuestsData.ActiveAreaNo;
        ActiveEpisodeNo = fluxEpisodicQuestsData.ActiveEpisodeNo;
    }

    protected override void SaveFluxData(bool isImmediate)
    {
        // Writes back only when the data entry exists. A null entry skips saving.
        FluxEpisodicQuestsData fluxEpisodicQuestsData = _dataManager.GetData<FluxEpisodicQuestsData>("EpisodicQuests");
        if (fluxEpisodicQuestsData != null)
        {
            fluxEpisodicQuestsData.ActiveAreaNo = ActiveAreaNo;
            fluxEpisodicQuestsData.ActiveEpisodeNo = ActiveEpisodeNo;
            _dataManager.SetData("EpisodicQuests", fluxEpisodicQuestsData);
        }
    }

    /// <summary>
    /// Rebuilds the episode graphs and then repairs quest visibility. Every unfinished quest in an
    /// episode whose last quest is done, and every unfinished ancestor of a running quest, is
    /// switched to Hide; missing active entries are created first. Afterwards it derives the active
    /// area, episode and completion percentage.
    /// </summary>
    private void ComposeGraphs()
    {
        TimerHelper.StartTimer("ExtendedQuest_ComposeGraph");
        StoryQuests.ComposeGraphs(_questManager.questCollection);
        var reActivateQuests = new List<ActiveQuest>();
        // Takes the key of the last completed episode in the dictionary's iteration order. It
        // stays 0 when no episode's last quest is finished.
        int lastCompletedEpisodeNo = 0;

        foreach (var kv in StoryQuests.EpisodeLastQuest)
        {
            ActiveQuest activeQuest = _questManager.activeQuestCollection.FindQuestById(kv.Value);
            if (activeQuest != null)
            {
                if (activeQuest.IsCompleted() || activeQuest.IsEndedCompletely())
                {
                    lastCompletedEpisodeNo = kv.Key;
                    // The last quest of this episode is finished, so any quest of the episode
                    // still open gets an active entry and is queued for hiding.
                    foreach (StoryQuest storyQuest in StoryQuests.EpisodeQuestGraphs[kv.Key].UnorderedNodeList())
                    {
                        var subQuest = _questManager.activeQuestCollection.FindQuestById(storyQuest.QuestId);
                        if (subQuest == null)
                        {
                            subQuest = new ActiveQuest { Id = storyQuest.QuestId };
                            _questManager.activeQuestCollection.ActiveQuestList.Add(subQuest);
                        }
                        if (!subQuest.IsCompleted() && !subQuest.IsEndedCompletely())
                        {
                            reActivateQuests.Add(subQuest);
                        }
                    }
                }
            }
        }

        // Collected before any state change below, so it still includes quests that were queued
        // for hiding above. The Contains check skips those.
        var activeQuests = _questManager.activeQuestCollection.GetActiveQuests(activeQuest => activeQuest.IsRunning());
        foreach (var activeQuest in activeQuests)
        {
            if (reActivateQuests.Contains(activeQuest))
            {
                continue;
            }
            var storyQuest = StoryQuests.GetStoryQuestByQuestId(activeQuest.Id);
            // ListToRoot yields the quest's ancestors in its episode graph. The running quest
            // itself is not added here, since GetBackTraceQuests appends it separately.
            var quests = StoryQuests.EpisodeQuestGraphs[storyQuest.EpisodeNo].ListToRoot(storyQuest);
            foreach (var quest in quests)
            {
                var activeQuest1 = _questManager.activeQuestCollection.FindQuestById(quest.QuestId);
                if (activeQuest1 == null)
                {
                    activeQuest1 = new ActiveQuest { Id = quest.QuestId };
                    _questManager.activeQuestCollection.ActiveQuestList.Add(activeQuest1);
                }
                if (!activeQuest1.IsCompleted() && !activeQuest1.IsEndedCompletely())
                {
                    reActivateQuests.Add(activeQuest1);
                }
            }
        }

        // Iterates a copy. The list may hold the same quest twice, which only repeats the Hide
        // call.
        foreach (var activeQuest in reActivateQuests.ToList())
        {
            activeQuest.ChangeState(QuestStateType.Hide);
        }

        // Area and episode follow the first running quest; the percentage is the sum of the story
        // task percentages of the finished quests in that episode (counted at their completion, as
        // QuestRefreshed does, whether or not the tasks popup has accepted them yet).
        var activeQuestRuning = _questManager.activeQuestCollection.ActiveQuestList.Find(q => q.IsRunning());
        if (activeQuestRuning != null)
        {
            var storyQuest = StoryQuests.GetStoryQuestByQuestId(activeQuestRuning.Id);
            ActiveAreaNo = storyQuest.AreaNo;
            ActiveEpisodeNo = storyQuest.EpisodeNo;
            EpisodeCompletePercentage = 0;
            var storyQuestsByEpisode = StoryQuests.GetStoryQuestsByEpisode(ActiveAreaNo, ActiveEpisodeNo);
            foreach (var kv in storyQuestsByEpisode)
            {
                var activeQuest = _questManager.activeQuestCollection.FindQuestById(kv.Key);
                if (activeQuest != null)
                {
                    if (activeQuest.IsCompleted() || activeQuest.IsEndedCompletely())
                    {
                        foreach (Task task in activeQuest.questInfo.Tasks)
                        {
                            EpisodeCompletePercentage += StoryTasks.getStoryTaskByTaskId(task.Id).Percentage;
                        }
                    }
                }
            }
        }
        else
        {

            // Nothing is running. With no completed episode the player starts at area 1, episode
            // 1. Otherwise the last completed episode is shown at 100 percent.
            if (lastCompletedEpisodeNo == 0)
            {
                ActiveAreaNo = 1;
                ActiveEpisodeNo = 1;
                EpisodeCompletePercentage = 0;
            }
            else
            {
                EpisodeCompletePercentage = 100;
                ActiveEpisodeNo = lastCompletedEpisodeNo;
                ActiveAreaNo = _episodeDataCollection.GetEpisodeByNo(lastCompletedEpisodeNo).areaNo;
            }
        }
        SetActiveEpisodeImage();
        TimerHelper.EndTimer("ExtendedQuest_ComposeGraph");
    }

    private void SetActiveEpisodeImage()
    {
        // The sprite is assigned in the callback, so ActiveEpisodeImage keeps its previous value
        // until the asset has loaded.
        LoadAsset<Sprite>("episode_images", $"episode_area_image_{ActiveAreaNo}", (sprite) =>
        {
            ActiveEpisodeImage = sprite;
        });
    }

    /// <summary>
    /// Collects the cutscene ids of every quest on the back-trace path, in path order. Each task
    /// contributes its pre, timer-start, time-up and post scenes in that order, skipping empty
    /// ones. Example: a task with only pre and post scenes adds two ids.
    /// </summary>
    public List<string> GetBackTraceCutScenes(int questId, bool includeSelf = true)
    {
        int countSceneCount = 0;
        List<int> backTraceQuests = GetBackTraceQuests(questId, includeSelf);

        var quests = new List<Quest>(backTraceQuests.Count);

        foreach (int backTraceQuest in backTraceQuests)
        {
            var quest = _questManager.questCollection.FindQuestById(backTraceQuest);
            // Sorts the task list of the shared quest definition in place, which also changes the
            // order other readers of that quest see.
            quest.Tasks.Sort();
            // Capacity estimate of four ids per task, the most a task can add below.
            countSceneCount += quest.Tasks.Count * 4;
            quests.Add(quest);
        }

        var list = new List<string>(countSceneCount);

        foreach (var quest in quests)
        {
            foreach (Task task in quest.Tasks)
            {
                var storyTask = StoryTasks.getStoryTaskByTaskId(task.Id);
                if (!String.IsNullOrEmpty(storyTask.PreSceneId))
                {
                    list.Add(storyTask.PreSceneId);
                }
                if (!String.IsNullOrEmpty(storyTask.TimeStartSceneId))
                {
                    list.Add(storyTask.TimeStartSceneId);
                }
                if (!String.IsNullOrEmpty(storyTask.TimeUpSceneId))
                {
                    list.Add(storyTask.TimeUpSceneId);
                }
                if (!String.IsNullOrEmpty(storyTask.PostSceneId))
                {
                    list.Add(storyTask.PostSceneId);
                }
            }
        }

        return list;
    }
    /// <summary>
    /// Returns the quest ids leading up to a quest across episodes. For each lower-numbered
    /// episode, in dictionary order, it gives the path to that episode's last quest plus the last
    /// quest itself. Then it gives the path inside the quest's own episode, and the quest when
    /// includeSelf is set. Example: a quest in episode 3 yields episodes 1 and 2 in full up to
    /// their last quests, then its ancestors in episode 3.
    /// </summary>
    public List<int> GetBackTraceQuests(int questId, bool includeSelf = true)
    {
        var storyQuest = StoryQuests.GetStoryQuestByQuestId(questId);
        int countQuestCount = 0;

        foreach (var kv in StoryQuests.EpisodeQuestGraphs)
        {
            if (kv.Key < storyQuest.EpisodeNo)
            {
                // Presizes the result from the node counts of the earlier episodes' graphs. This
                // is only a capacity hint; the current episode's entries may grow the list.
                countQuestCount += kv.Value.Count;
            }
        }

        var list = new List<StoryQuest>(countQuestCount);

        foreach (var kv in StoryQuests.EpisodeQuestGraphs)
        {
            if (kv.Key >= storyQuest.EpisodeNo)
            {
                continue;
            }

            // Every earlier episode must have an entry in EpisodeLastQuest, or this indexer
            // throws.
            var lastQuestId = StoryQuests.EpisodeLastQuest[kv.Key];
            var lastQuest = StoryQuests.GetStoryQuestByQuestId(lastQuestId);
            list.AddRange(kv.Value.ListToRoot(lastQuest));
            list.Add(lastQuest);
        }

        var currentGraph = StoryQuests.EpisodeQuestGraphs[storyQuest.EpisodeNo];

        list.AddRange(currentGraph.ListToRoot(storyQuest));

        if (includeSelf)
        {
            list.Add(storyQuest);
        }

        return list.Select(storyQuest1 => storyQuest1.QuestId).ToList();
    }

    /// <summary>
    /// Finish time is the timer's begin date plus its duration. Example: a begin of 10:00 with 1800
    /// seconds gives 10:30. For a task not in Countdown it logs an error and returns the current
    /// local time.
    /// </summary>
    public DateTime GetCountdownFinishTimeOfTask(ActiveTask activeTask)
    {
        if (activeTask.State != TaskState.Countdown)
        {
            Debug.LogError(activeTask + " task not in Countdown");
            return System.DateTime.Now;
        }

        ActiveTimeEntry activeTimeEntry = _timeManager.getActiveEntry(this.gameObject, TimedTaskPrefix + activeTask.TaskId);
        return activeTimeEntry.beginDate.AddSeconds(activeTimeEntry.durationSeconds);
    }

    /// <summary>
    /// True as soon as any task of any active quest has a live timer entry under the prefixed key.
    /// </summary>
    public bool IsAnyTimedTaskRunning()
    {
        foreach (ActiveQuest activeQuest in _questManager.activeQuestCollection.ActiveQuestList)
        {
            foreach (ActiveTask activeTask in activeQuest.ActiveTaskList)
            {
                if (_timeManager.activeEntryExists(gameObject, TimedTaskPrefix + activeTask.TaskId))
                {
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// A task still marked Countdown whose timer entry is gone has run out, so it moves to Countup.
    /// Other states are left untouched.
    /// </summary>
    public void RefreshTimedTaskStatus(ActiveTask activeTask)
    {
        if (activeTask.State == TaskState.Countdown)
        {
            ActiveTimeEntry activeTimeEntry = _timeManager.getActiveEntry(this.gameObject, TimedTaskPrefix + activeTask.TaskId);
            if (activeTimeEntry == null)
            {
                SetTaskState(activeTask, TaskState.Countup);
            }
        }
    }

    public bool ActivateNextQuest()
    {
        return _questManager.CheckForNewAvailableQuests();
    }

    public void CompleteTask(ActiveTask task)
    {
        _questManager.FinishTask(task);
    }

    public void SetTaskState(ActiveTask task, TaskState state)
    {
        _questManager.SetTaskState(task, state);
    }

    /// <summary>
    /// Returns the unfinished task with the lowest Order. First throws when every task is
    /// completed.
    /// </summary>
    public ActiveTask GetActiveTask(ActiveQuest activeQuest)
    {
        return activeQuest.ActiveTaskList.FindAll(t => !t.IsCompleted()).OrderBy(t => t.TaskInfo.Order).First();
    }

    public ActiveTask GetLastCompletedTask(ActiveQuest activeQuest)
    {
        // Returns the completed task with the highest Order. Last throws when no task is
        // completed.
        return activeQuest.ActiveTaskList.FindAll(t => t.IsCompleted()).OrderBy(t => t.TaskInfo.Order).Last();
    }

    /// <summary>
    /// Starts the timer for a wait task, marks it Countdown, then plays the timer-start scene if
    /// there is one. afterTimeStartScene runs once that scene's promise resolves, or immediately
    /// when there is no scene. The task must carry the Y parameter, or the lookup on the next line
    /// fails.
    /// </summary>
    public void StartQuestTimer(ActiveTask activeTask, Action afterTimeStartScene)
    {
        StoryTask storyTask = StoryTasks.getStoryTaskByTaskId(activeTask.TaskInfo.Id);
        // The stored value is parsed with the invariant culture, so a point is its decimal
        // separator.
        double num = (double)float.Parse(activeTask.TaskInfo.TaskParameters.Find(taskParameter => taskParameter.Key == PayXStarWaitYMinute.YParameterName).Value, CultureInfo.InvariantCulture);
        // The parameter is in minutes and the timer takes seconds. Example: "1.5" becomes 90
        // seconds.
        _timeManager.startTimeEntry(this.gameObject, TimedTaskPrefix + activeTask.TaskId, (float)num * 60f, false);
        SetTaskState(activeTask, TaskState.Countdown);
        if (!String.IsNullOrEmpty(storyTask.TimeStartSceneId))
        {
            _cutsceneManager.PlayCutsceneByName(storyTask.TimeStartSceneId).Then(() =>
            {
                afterTimeStartScene();
            });
        }
        else
        {
            afterTimeStartScene();
        }
    }

    public void AcceptQuest(ActiveQuest q)
    {
        _questManager.AcceptQuest(q);
    }

    public List<ActiveQuest> GetActiveQuests()
    {
        return _questManager.activeQuestCollection.ActiveQuestList;
    }

    public List<ActiveQuest> GetActiveQuests(QuestStateType state)
    {
        // Matches exactly one state. The params overload below accepts several.
        return GetActiveQuests((ActiveQuest q) => { return q.QuestState == state; });
    }

    public List<ActiveQuest> GetActiveQuests(params QuestStateType[] states)
    {
        List<QuestStateType> stateList = states.ToList();
        return GetActiveQuests((ActiveQuest q) => { return stateList.Contains(q.QuestState); });
    }

    public List<ActiveQuest> GetActiveQuests(Predicate<ActiveQuest> filter)
    {
        // Filtering is delegated to the quest manager's collection.
        return _questManager.activeQuestCollection.GetActiveQuests(filter);
    }

    /// <summary>
    /// Builds the replay list of cutscenes already reached. The result is cached until a quest or
    /// task refresh marks it dirty, and the cached list instance itself is returned. The order is:
    /// the back-trace scenes of each running quest; that quest's own scenes up to its first
    /// unfinished task; then the full traces of completed quests not covered by any running quest.
    /// The hash set keeps back-trace scenes from repeating.
    /// </summary>
    public List<string> GetCompletedCutSceneList()
    {
        if (!_isQuestListDirty)
        {
            return _completeCutsceneList;
        }

        int countSceneCount = 0;
        var completeQuestList = new List<int>(_questManager.activeQuestCollection.ActiveQuestList.Count);

        foreach (var activeQuest in _questManager.activeQuestCollection.ActiveQuestList)
        {
            // A quest counts as finished when it is completed, or ended completely without being
            // deleted.
            if (activeQuest.IsCompleted() || (activeQuest.IsEndedCompletely() && !activeQuest.IsDeleted()))
            {
                completeQuestList.Add(activeQuest.Id);
                countSceneCount += activeQuest.TaskDetails.Count * 4;
            }
        }

        var cutsceneList = new List<string>(countSceneCount);
        var includedReplayCutscenes = new HashSet<string>(StringComparer.Ordinal);

        foreach (var activeQuest in _questManager.activeQuestCollection.ActiveQuestList.FindAll(q => q.IsRunning()))
        {
            // The trace includes the running quest. Any completed quest on it is dropped from the
            // list, because this running quest's trace already covers its scenes.
            foreach (int id in GetBackTraceQuests(activeQuest.Id))
            {
                if (completeQuestList.Contains(id))
                {
                    completeQuestList.Remove(id);
                }
            }

            var backTraceCutScenes = GetBackTraceCutScenes(activeQuest.Id, false);

            // If the trace's final scene is already listed, an earlier running quest has added
            // this trace, so it is skipped.
            if (backTraceCutScenes.Count > 0 && !cutsceneList.Contains(backTraceCutScenes.Last()))
            {
                foreach (string backTraceCutScene in backTraceCutScenes)
                {
                    if (includedReplayCutscenes.Contains(backTraceCutScene))
                        continue;

                    cutsceneList.Add(backTraceCutScene);
                    includedReplayCutscenes.Add(backTraceCutScene);
                }
            }

            // Walks the running quest's tasks in Order. Each task adds its pre scene, and for type
            // 2 tasks also the timer scenes its state has reached. The walk stops after the first
            // task that is not completed.
            foreach (ActiveTask activeTask in activeQuest.ActiveTaskList.OrderBy(t => t.TaskInfo.Order))
            {
                var storyTask = StoryTasks.getStoryTaskByTaskId(activeTask.TaskId);
                if (!String.IsNullOrEmpty(storyTask.PreSceneId))
                {
                    cutsceneList.Add(storyTask.PreSceneId);
                    includedReplayCutscenes.Add(storyTask.PreSceneId);
                }

                if (activeTask.TaskInfo.Type == 2)
                {
                    // In Countdown only the start scene has played. In Countup or Completed the
                    // time-up scene has played too. Any other state of a type 2 task ends the walk
                    // before its post scene.
                    if (activeTask.State == TaskState.Countdown)
                    {
                        if (!String.IsNullOrEmpty(storyTask.TimeStartSceneId))
                        {
                            cutsceneList.Add(storyTask.TimeStartSceneId);
                            includedReplayCutscenes.Add(storyTask.TimeStartSceneId);
                        }
                    }
                    else if (activeTask.State == TaskState.Countup || activeTask.State == TaskState.Completed)
                    {
                        if (!String.IsNullOrEmpty(storyTask.TimeStartSceneId))
                        {
                            cutsceneList.Add(storyTask.TimeStartSceneId);
                            includedReplayCutscenes.Add(storyTask.TimeStartSceneId);
                        }

                        if (!String.IsNullOrEmpty(storyTask.TimeUpSceneId))
                        {
                            cutsceneList.Add(storyTask.TimeUpSceneId);
                            includedReplayCutscenes.Add(storyTask.TimeUpSceneId);
                        }
                    }
                    else
                    {
                        break;
                    }
                }

                if (activeTask.State == TaskState.Completed)
                {
                    if (!String.IsNullOrEmpty(storyTask.PostSceneId))
                    {
                        cutsceneList.Add(storyTask.PostSceneId);
                        includedReplayCutscenes.Add(storyTask.PostSceneId);
                    }
                }
                else
                {
                    break;
                }
            }
        }

        // The remaining completed quests lie on no running quest's trace. Each adds its full trace
        // including itself, unless the trace's last scene was already included.
        if (completeQuestList.Count > 0)
        {
            foreach (var id in completeQuestList)
            {
                List<string> backTraceCutScenes = GetBackTraceCutScenes(id);

                string replayCutscene = backTraceCutScenes.Count > 0 ? backTraceCutScenes[backTraceCutScenes.Count - 1] : null;
                bool replayCutsceneIncludedBefore = replayCutscene != null && includedReplayCutscenes.Contains(replayCutscene);

                if (backTraceCutScenes.Count > 0 && !replayCutsceneIncludedBefore)
                {
                    foreach (string backTraceCutScene in backTraceCutScenes)
                    {
                        bool canInclude = !includedReplayCutscenes.Contains(backTraceCutScene);
                        if (canInclude)
                        {
                            cutsceneList.Add(backTraceCutScene);
                            includedReplayCutscenes.Add(backTraceCutScene);
                        }
                    }
                }
            }
        }

        // Only cleared after a full rebuild, so a later refresh callback forces a rebuild on the
        // next call.
        _isQuestListDirty = false;
        _completeCutsceneList = cutsceneList;

        return cutsceneList;
    }

    /// <summary>
    /// Reacts to quest state changes. Started moves the active area and episode to the quest's own,
    /// saves, plays the first task's pre scene and then shows the task introduction. Completed adds
    /// the quest's task percentages to the episode total; for example, tasks worth 20 and 30 add
    /// 50.
    /// </summary>
    public void QuestRefreshed(ActiveQuest quest)
    {
        _isQuestListDirty = true;
        switch (quest.QuestState)
        {
            case QuestStateType.Started:
                StoryQuest storyQuest = StoryQuests.GetStoryQuestByQuestId(quest.Id);
                // An area change reloads the image, saves and raises OnActiveAreaChanged with the
                // new area number.
                if (ActiveAreaNo != storyQuest.AreaNo)
                {
                    ActiveAreaNo = storyQuest.AreaNo;
                    SetActiveEpisodeImage();
                    Save();
                    if (OnActiveAreaChanged != null)
                    {
                        OnActiveAreaChanged(ActiveAreaNo, quest);
                    }
                }
                if (ActiveEpisodeNo != storyQuest.EpisodeNo)
                {
                    ActiveEpisodeNo = storyQuest.EpisodeNo;
                    // A new episode restarts the percentage at 0 before any of its quests
                    // complete.
                    EpisodeCompletePercentage = 0;
                    Save();
                }
                // The task with the lowest Order is taken as the first one. First throws when the
                // quest has no tasks.
                var firstTask = quest.ActiveTaskList.OrderBy(t => t.TaskInfo.Order).First();
                if (firstTask != null)
                {
                    _logManager.logAction(200200, firstTask.TaskId);
                    StoryTask firstStoryTask = StoryTasks.getStoryTaskByTaskId(firstTask.TaskInfo.Id);
                    if (!string.IsNullOrEmpty(firstStoryTask.PreSceneId))
                    {
                        _cutsceneManager.PlayCutsceneByName(firstStoryTask.PreSceneId).Then(() =>
                        {
                            ShowNewTaskIntroduce();
                        });
                    }
                    else
                    {
                        ShowNewTaskIntroduce();
                    }
                }
                break;
            case QuestStateType.Completed:
                var activeTasks = quest.ActiveTaskList;

                foreach (var activeTask in activeTasks.OrderBy(t => t.TaskInfo.Order))
                {
                    EpisodeCompletePercentage += StoryTasks.getStoryTaskByTaskId(activeTask.TaskId).Percentage;
                }

                break;
        }
    }

    /// <summary>
    /// Only completion has work here: the task's post scene plays, and then the chain moves on to
    /// the next task or the end of the quest.
    /// </summary>
    public void TaskRefreshed(ActiveTask task)
    {
        _isQuestListDirty = true;

        switch (task.State)
        {
            case TaskState.Locked:
                break;
            case TaskState.Active:
                break;
            case TaskState.Completed:
                StoryTask storyTask = StoryTasks.getStoryTaskByTaskId(task.TaskInfo.Id);
                if (!string.IsNullOrEmpty(storyTask.PostSceneId))
                {
                    _cutsceneManager.PlayCutsceneByName(storyTask.PostSceneId).Then(() =>
                    {
                        PlayPreCutsceneIfExist(task);
                    });
                }
                else
                {
                    PlayPreCutsceneIfExist(task);
                }
                break;
            case TaskState.Deleted:
                break;
        }
    }

    /// <summary>
    /// Continues the chain after a completed task. For the last task in the list, the episode
    /// completes if the percentage has reached 100; otherwise the next quest is activated. Any
    /// other task hands over to the task whose Order is one higher: its pre scene plays, then the
    /// introduction is shown. If no such task exists, nothing happens.
    /// </summary>
    private void PlayPreCutsceneIfExist(ActiveTask activeTask)
    {
        List<ActiveTask> activeTasks = activeTask.activeObjective.ActiveTaskList;
        // Compares by list position, not by Order. The last element of ActiveTaskList is treated
        // as the final task.
        if (activeTasks[activeTasks.Count - 1] == activeTask)
        {
            if (EpisodeCompletePercentage >= 100)
            {
                CompleteEpisode((ActiveQuest)activeTask.activeObjective);
            }
            else
            {
                ActivateNextQuest();
            }
        }
        else
        {
            ActiveTask nextTask = activeTasks.Find(t => t.TaskInfo.Order == activeTask.TaskInfo.Order + 1);
            if (nextTask != null)
            {
                StoryTask nextStoryTask = StoryTasks.getStoryTaskByTaskId(nextTask.TaskInfo.Id);
                _logManager.logAction(200200, nextTask.TaskId);
                if (!string.IsNullOrEmpty(nextStoryTask.PreSceneId))
                {
                    _cutsceneManager.PlayCutsceneByName(nextStoryTask.PreSceneId).Then(() =>
                    {
                        ShowNewTaskIntroduce();
                    });
                }
                else
                {
                    ShowNewTaskIntroduce();
                }
            }
        }
    }

    private void ShowNewTaskIntroduce()
    {
        TaskIntroduceArea.Instance.Run();
    }

    /// <summary>
    /// Only the quest marked IsLastQuest ends the episode. An end-of-area episode records the area
    /// once and raises OnAreaComplete; any other episode raises OnEpisodeComplete. Any other quest
    /// just activates the next quest.
    /// </summary>
    private void CompleteEpisode(ActiveQuest activeQuest)
    {
        var storyQuest = StoryQuests.GetStoryQuestByQuestId(activeQuest.Id);
        if (storyQuest.IsLastQuest)
        {
            EpisodeData episodeData = _episodeDataCollection.GetEpisodeByNo(storyQuest.EpisodeNo);
            if (episodeData.IsEndOfArea)
            {
                if(!CompletedAreas.Contains(episodeData.areaNo))
                {
                    CompletedAreas.Add(episodeData.areaNo);
                }
                if (OnAreaComplete != null)
                {
                    OnAreaComplete(episodeData, activeQuest);
                }
            }
            else
            {
                if (OnEpisodeComplete != null)
                {
                    OnEpisodeComplete(episodeData, activeQuest);
                }
            }
        }
        else
        {
            ActivateNextQuest();
        }
    }
    #endregion

    #region IQuestSubscriber Implementation

    /// <summary>
    /// Registers for task events and as a quest delegate. CancelSubscription undoes both and should
    /// be paired with it.
    /// </summary>
    public void Subscribe()
    {
        _questManager.TaskRefreshed += TaskRefreshed;
        _questManager.AddDelegate(this);
    }

    public void CancelSubscription()
    {
        _questManager.TaskRefreshed -= TaskRefreshed;
        _questManager.RemoveDelegate(this);
    }
    #endregion

    #region ITimeRegister Implementation

    /// <summary>
    /// Handles finished timers whose key contains the prefix. Example: "TimedTasks_42" yields task
    /// id 42. It raises OnTimedTaskComplete and then plays the time-up scene at the earliest free
    /// moment.
    /// </summary>
    public void onTimeFinish(string subscribeKey, int callTimes = 1)
    {
        if (subscribeKey.Contains(TimedTaskPrefix))
        {
            var taskId = int.Parse(subscribeKey.Replace(TimedTaskPrefix, String.Empty));

            if (OnTimedTaskComplete != null)
            {
                OnTimedTaskComplete(taskId);
            }

            var st = StoryTasks.getStoryTaskByTaskId(taskId);
            if (!String.IsNullOrEmpty(st.TimeUpSceneId))
            {
                // A running cutscene gets the time-up scene chained after its completion promise.
                // An open popup gets a queued popup carrying the scene id. Otherwise the scene
                // plays at once.
                if (_cutsceneManager.IsAnyCutsceneRunning())
                {
                    Debug.Log(st.TimeUpSceneId + " mevcut cutscene bitince oynatılacak.");
                    _cutsceneManager.currentCutscene.OnComplete.Then(() =>
                    {
                        return _cutsceneManager.PlayCutsceneByName(st.TimeUpSceneId);
                    });
                }
                else if (_popupManager.IsAnyPopupOpen())
                {
                    Debug.Log(st.TimeUpSceneId + " mevcut popup kapatılınca oynayacak.");
                    _popupManager.Queue<CutsceneQueuePopup>(0, null, st.TimeUpSceneId);
                }
                else
                {
                    _cutsceneManager.PlayCutsceneByName(st.TimeUpSceneId);
                }

            }

        }
    }
    #endregion

    #region EpisodeData

    public EpisodeData GetEpisodeByNo(int episodeNo)
    {
        EpisodeData episodeData = _episodeDataCollection.GetEpisodeByNo(episodeNo);
        return episodeData;
    }
    #endregion

    /// <summary>
    /// True only for the last quest of an episode that also ends its area.
    /// </summary>
    public bool IsLastAreaQuest(int questId)
    {
        var storyQuest = StoryQuests.GetStoryQuestByQuestId(questId);

        if (!storyQuest.IsLastQuest)
        {
            return false;
        }

        EpisodeData episodeData = _episodeDataCollection.GetEpisodeByNo(storyQuest.EpisodeNo);

        return episodeData.IsEndOfArea;
    }

    /// <summary>
    /// Area numbers are assumed to be consecutive. Example: a quest in area 3 gives 4, without
    /// checking that area 4 exists.
    /// </summary>
    public int GetNextAreaNo(int questId)
    {
        var storyQuest = StoryQuests.GetStoryQuestByQuestId(questId);

        return storyQuest.AreaNo + 1;
    }
}
