/*
 * Runs the quest lifecycle over the shared ActiveQuestCollection. The static Current lets
 * ActiveQuest look up quest data and report state changes, so ChangeState leads to
 * OnQuestStateChanged, which saves and then tells the quest subscribers. Task changes go through
 * FinishTask or SetTaskState, which save and then call NotifyTask. Startup reads the quest
 * collection asset, falls back to an empty collection, installs the default filter and loads the
 * saved states before the manager is marked ready. While loading, the _loading flag stops both
 * saving and notifying.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using com.calnero.core.objective;
using com.calnero.managers;
using com.calnero.requirements;
using FluxCore.DataGenerator;
using UnityEngine;
using Zenject;

namespace com.calnero.quests
{
    /// <summary>
    /// Runs the quests: starts those whose requirements are met, moves their tasks on, and tells
    /// the subscribers (IQuestSubscriber, ITaskSubscriber and the two events) after every change.
    /// Quest states are kept in the saved section "Quests" (running ones under Quests, finished
    /// ones under CompletedQuests) and the task states of running quests in "Tasks".
    /// </summary>
    public class QuestManager : BaseManager<QuestManager>
    {
        public const string QuestsKey = "Quests";
        public const string TasksKey = "Tasks";
        public const string CollectionName = "Quests";

        /// <summary>
        /// Set in Awake and again in InitializeManager, so ActiveQuest can reach the collection
        /// while LoadFluxData rebuilds tasks.
        /// </summary>
        public static QuestManager Current { get; private set; }

        [Inject] private DataManager _dataManager;
        [Inject] private IRequirementController _requirementController;
        /// <summary>
        /// Handed to activeQuestCollection. When it is null, GetActiveQuests with no filter returns
        /// every reached quest.
        /// </summary>
        [InjectOptional] private Predicate<ActiveQuest> _defaultFilter;
        /// <summary>
        /// When true, ended quests keep their saved state but their task states are not written.
        /// </summary>
        [InjectOptional(Id = "DeleteEndedQuests")] private bool _deleteEndedQuests;
        /// <summary>
        /// When true, deleted quests are removed from the list and left out of the save, so they
        /// count as never reached.
        /// </summary>
        [InjectOptional(Id = "RemoveDeletedQuestState")] private bool _removeDeletedQuestState;

        public QuestCollection questCollection;
        public readonly ActiveQuestCollection activeQuestCollection = new ActiveQuestCollection();

        public event Action<ActiveQuest> QuestRefreshed;
        public event Action<ActiveTask> TaskRefreshed;

        private readonly List<ISubscriber> _subscribers = new List<ISubscriber>();
        /// <summary>
        /// True only inside LoadFluxData. It blocks OnQuestStateChanged and SaveFluxData, so
        /// rebuilding the quests neither writes partial data nor notifies anyone.
        /// </summary>
        private bool _loading;

        private void Awake()
        {
            Current = this;
        }

        protected override bool CanInitialize()
        {
            return base.CanInitialize() && _dataManager.IsReady();
        }

        protected override IEnumerator PreloadAssets()
        {
            // If the callback leaves the collection null, InitializeManager creates an empty one.
            ReadCollection<QuestCollection>(CollectionName, collection => { questCollection = collection; });
            yield return WaitForAssets();
        }

        protected override IEnumerator InitializeManager()
        {
            Current = this;
            // With an empty collection, CheckForNewAvailableQuests and the quest lookups still
            // work and simply find no quests.
            if (questCollection == null)
            {
                questCollection = ScriptableObject.CreateInstance<QuestCollection>();
            }
            activeQuestCollection.DefaultFilter = _defaultFilter;
            // Runs before SetManagerReady, and SaveFluxData refuses to run while the manager is
            // not ready, so loading cannot cause a save.
            LoadFluxData();
            SetManagerReady();
            yield break;
        }

        public override void AddDelegate(ISubscriber subscriber)
        {
            // A subscriber added twice is kept once, so it is told about each change only once.
            if (!_subscribers.Contains(subscriber))
            {
                _subscribers.Add(subscriber);
            }
        }

        public override void RemoveDelegate(ISubscriber subscriber)
        {
            _subscribers.Remove(subscriber);
        }

        /// <summary>
        /// Starts every quest not reached yet whose requirements are met; true when one started.
        /// </summary>
        public bool CheckForNewAvailableQuests()
        {
            var started = new List<ActiveQuest>();
            foreach (var quest in questCollection.QuestList)
            {
                // Reached quests are skipped unless deleted. A deleted quest whose requirements
                // hold again is swapped for a fresh ActiveQuest, and its tasks are rebuilt with
                // the first one active.
                var existing = activeQuestCollection.FindQuestById(quest.Id);
                if (existing != null && !existing.IsDeleted())
                {
                    continue;
                }
                if (!_requirementController.IsRequirementMet(quest))
                {
                    continue;
                }
                if (existing != null)
                {
                    activeQuestCollection.ActiveQuestList.Remove(existing);
                }
                var activeQuest = new ActiveQuest { Id = quest.Id, questInfo = questCollection.FindQuestById(quest.Id) };
                activeQuestCollection.ActiveQuestList.Add(activeQuest);
                started.Add(activeQuest);
            }
            // States change only after the loop, so every newly started quest is already in the
            // list before any subscriber hears about one of them.
            foreach (var activeQuest in started)
            {
                activeQuest.ChangeState(QuestStateType.Started);
            }
            return started.Count > 0;
        }

        /// <summary>
        /// Completes the task and makes the next one (by Order) current; the last task completes
        /// the quest, which is told before the task.
        /// </summary>
        public void FinishTask(ActiveTask task)
        {
            // A task that is already completed is ignored, so a repeated call neither moves the
            // quest on nor notifies again.
            if (task == null || task.IsCompleted())
            {
                return;
            }
            task.State = TaskState.Completed;
            var quest = task.activeObjective as ActiveQuest;
            ActiveTask next = null;
            if (quest != null)
            {
                // Picks the locked task with the lowest Order. With orders 1, 2 and 3 and task 1
                // just finished, task 2 becomes active. The quest completes only when no task is
                // locked and every task is completed.
                next = quest.ActiveTaskList.Where(t => t.State == TaskState.Locked).OrderBy(t => t.TaskInfo.Order).FirstOrDefault();
                if (next != null)
                {
                    next.State = TaskState.Active;
                }
                else if (quest.ActiveTaskList.All(t => t.IsCompleted()))
                {
                    // ChangeState saves and tells the quest subscribers before the task
                    // notifications below are sent.
                    quest.ChangeState(QuestStateType.Completed);
                }
            }
            // Saves after both task states are set, so the finished task and the newly active one
            // are written together.
            Save();
            NotifyTask(task);
            if (next != null)
            {
                NotifyTask(next);
            }
        }

        public void SetTaskState(ActiveTask task, TaskState state)
        {
            // A completed state goes through FinishTask so the next task unlocks. Any other state
            // is set on this task alone.
            if (state == TaskState.Completed)
            {
                FinishTask(task);
                return;
            }
            task.State = state;
            Save();
            NotifyTask(task);
        }

        /// <summary>
        /// The player takes a finished quest (a running one is finished first): it ends completely.
        /// </summary>
        public void AcceptQuest(ActiveQuest quest)
        {
            // A null or already ended quest is ignored, so accepting a quest twice does nothing.
            if (quest == null || quest.IsEndedCompletely())
            {
                return;
            }
            // A running quest has its tasks forced to completed and passes through Completed
            // first, so subscribers see both changes and each one is saved.
            if (quest.IsRunning())
            {
                foreach (var task in quest.ActiveTaskList)
                {
                    task.State = TaskState.Completed;
                }
                quest.ChangeState(QuestStateType.Completed);
            }
            quest.ChangeState(QuestStateType.EndedCompletely);
        }

        /// <summary>
        /// Takes a reached quest back: it is deleted (and forgotten when deleted states are not
        /// kept), so it can start again.
        /// </summary>
        public void DeactivateQuest(int questId)
        {
            var quest = activeQuestCollection.FindQuestById(questId);
            if (quest == null)
            {
                return;
            }
            // ChangeState saves the quest as Deleted. If deleted states are not kept, the quest is
            // then removed and saved again, which drops it from the saved section.
            quest.ChangeState(QuestStateType.Deleted);
            if (_removeDeletedQuestState)
            {
                activeQuestCollection.ActiveQuestList.Remove(quest);
                Save();
            }
        }

        /// <summary>
        /// Called by ActiveQuest.ChangeState.
        /// </summary>
        public void OnQuestStateChanged(ActiveQuest quest)
        {
            // During loading, quests are built with their states set directly, and nothing is
            // saved or announced.
            if (_loading)
            {
                return;
            }
            // A quest that changes state before it was listed is added here, so it is included in
            // the save.
            if (!activeQuestCollection.ActiveQuestList.Contains(quest))
            {
                activeQuestCollection.ActiveQuestList.Add(quest);
            }
            Save();
            if (QuestRefreshed != null)
            {
                QuestRefreshed(quest);
            }
            // The subscriber list is copied, so a subscriber can add or remove subscribers while
            // it is being told.
            foreach (var subscriber in _subscribers.OfType<IQuestSubscriber>().ToList())
            {
                subscriber.QuestRefreshed(quest);
            }
        }

        private void NotifyTask(ActiveTask task)
        {
            if (TaskRefreshed != null)
            {
                TaskRefreshed(task);
            }
            foreach (var subscriber in _subscribers.OfType<ITaskSubscriber>().ToList())
            {
                subscriber.TaskRefreshed(task);
            }
        }

        protected override void LoadFluxData()
        {
            _loading = true;
            // The list is cleared so that loading again does not duplicate quests.
            activeQuestCollection.ActiveQuestList.Clear();
            var questsData = _dataManager.GetData<FluxQuestsData>(QuestsKey);
            var tasksData = _dataManager.GetData<FluxTasksData>(TasksKey);
            if (questsData != null)
            {
                // Running quests are read before finished ones, so an id found under both keeps
                // its running entry and the second one is skipped.
                foreach (var pair in questsData.Quests.Concat(questsData.CompletedQuests))
                {
                    int id;
                    if (!int.TryParse(pair.Key, out id) || activeQuestCollection.FindQuestById(id) != null)
                    {
                        continue;
                    }
                    // ActiveTaskList builds the tasks from questInfo through Current. A quest
                    // missing from the collection gets no tasks.
                    var quest = new ActiveQuest { Id = id, QuestState = (QuestStateType)pair.Value };
                    activeQuestCollection.ActiveQuestList.Add(quest);
                    foreach (var task in quest.ActiveTaskList)
                    {
                        int state;
                        // Finished quests get every task completed whatever was saved, because
                        // SaveFluxData may leave out their task states. Quests with other states
                        // take their saved task states or keep the defaults.
                        if (quest.QuestState == QuestStateType.Completed || quest.QuestState == QuestStateType.EndedCompletely)
                        {
                            task.State = TaskState.Completed;
                        }
                        else if (tasksData != null && tasksData.Tasks.TryGetValue(task.TaskId.ToString(), out state))
                        {
                            task.State = (TaskState)state;
                        }
                    }
                }
            }
            _loading = false;
        }

        protected override void SaveFluxData(bool isImmediate)
        {
            // Nothing is written while loading or before the manager is ready.
            if (_loading || !IsReady())
            {
                return;
            }
            // The three maps are cleared, so entries for quests that are no longer in the list
            // disappear from the save.
            var questsData = _dataManager.GetData<FluxQuestsData>(QuestsKey) ?? new FluxQuestsData();
            var tasksData = _dataManager.GetData<FluxTasksData>(TasksKey) ?? new FluxTasksData();
            questsData.Quests.Clear();
            questsData.CompletedQuests.Clear();
            tasksData.Tasks.Clear();
            foreach (var quest in activeQuestCollection.ActiveQuestList)
            {
                if (quest.IsDeleted() && _removeDeletedQuestState)
                {
                    continue;
                }
                // Completed quests and every ending state, Deleted included, go under
                // CompletedQuests. A Started quest goes under Quests.
                var finished = quest.IsCompleted() || quest.IsEndedCompletely();
                (finished ? questsData.CompletedQuests : questsData.Quests)[quest.Id.ToString()] = (int)quest.QuestState;
                // An ended quest keeps its state, but its task states are not written.
                if (quest.IsEndedCompletely() && _deleteEndedQuests)
                {
                    continue;
                }
                foreach (var task in quest.ActiveTaskList)
                {
                    // Task states are keyed by task id only, so the same TaskId in two quests
                    // shares one saved entry.
                    tasksData.Tasks[task.TaskId.ToString()] = (int)task.State;
                }
            }
            _dataManager.SetData(QuestsKey, questsData);
            _dataManager.SetData(TasksKey, tasksData);
        }
    }
}
