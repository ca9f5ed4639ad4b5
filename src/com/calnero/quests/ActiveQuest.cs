using System.Collections.Generic;
using System.Linq;
using com.calnero.core.objective;

namespace com.calnero.quests
{
    /// <summary>
    /// Live state of a quest the player has reached. Its tasks are made from the quest data the
    /// first time they are needed, the first (by Order) active and the others locked.
    /// ChangeState tells QuestManager, which notifies the subscribers and saves.
    /// </summary>
    public class ActiveQuest : ActiveObjective
    {
        public QuestStateType QuestState;

        private Quest _questInfo;

        public Quest questInfo
        {
            get
            {
                if (_questInfo == null && QuestManager.Current != null && QuestManager.Current.questCollection != null)
                {
                    _questInfo = QuestManager.Current.questCollection.FindQuestById(Id);
                }
                return _questInfo;
            }
            set { _questInfo = value; }
        }

        public override List<ActiveTask> ActiveTaskList
        {
            get
            {
                if (_activeTaskList.Count == 0 && questInfo != null)
                {
                    var first = true;
                    foreach (var task in questInfo.Tasks.OrderBy(t => t.Order))
                    {
                        _activeTaskList.Add(new ActiveTask(this, task, first ? TaskState.Active : TaskState.Locked));
                        first = false;
                    }
                }
                return _activeTaskList;
            }
        }

        /// <summary>
        /// The tasks with their saved details; the same list as ActiveTaskList.
        /// </summary>
        public List<ActiveTask> TaskDetails
        {
            get { return ActiveTaskList; }
        }

        public void ChangeState(QuestStateType state)
        {
            QuestState = state;
            if (QuestManager.Current != null)
            {
                QuestManager.Current.OnQuestStateChanged(this);
            }
        }

        public bool IsRunning()
        {
            return QuestState == QuestStateType.InActive || QuestState == QuestStateType.activated;
        }

        /// <summary>
        /// All tasks done, not yet accepted by the player.
        /// </summary>
        public bool IsCompleted()
        {
            return QuestState == QuestStateType.Completed;
        }

        /// <summary>
        /// Accepted, skipped or deleted: nothing is left to do in it.
        /// </summary>
        public bool IsEndedCompletely()
        {
            return QuestState == QuestStateType.EndedCompletely || QuestState == QuestStateType.Hide || QuestState == QuestStateType.Deleted;
        }

        public bool IsDeleted()
        {
            return QuestState == QuestStateType.Deleted;
        }

        /// <summary>
        /// Shown in the tasks popup: running, or done and waiting to be accepted.
        /// </summary>
        public bool IsVisible()
        {
            return IsRunning() || IsCompleted();
        }

        public override string ToString()
        {
            return "Quest " + Id + " (" + QuestState + ")";
        }
    }
}
