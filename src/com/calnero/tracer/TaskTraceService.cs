/*
 * Logs every quest and task refresh that QuestManager reports. The constructor subscribes both
 * handlers. Dispose removes them.
 */
using System;
using com.calnero.core.objective;
using com.calnero.quests;
using UnityEngine;

namespace com.calnero.tracer
{
    /// <summary>
    /// Writes every quest and task state change to the log, to follow a player's progress.
    /// </summary>
    public class TaskTraceService : IDisposable
    {
        private readonly QuestManager _questManager;

        public TaskTraceService(QuestManager questManager)
        {
            _questManager = questManager;
            _questManager.QuestRefreshed += OnQuestRefreshed;
            _questManager.TaskRefreshed += OnTaskRefreshed;
        }

        private void OnQuestRefreshed(ActiveQuest quest)
        {
            Debug.Log("[TaskTrace] " + quest);
        }

        private void OnTaskRefreshed(ActiveTask task)
        {
            // A task without an active objective is logged under quest 0.
            Debug.Log("[TaskTrace] quest " + (task.activeObjective != null ? task.activeObjective.Id : 0) + ": " + task);
        }

        /// <summary>
        /// Until this runs, the manager's events keep this service alive and logging.
        /// </summary>
        public void Dispose()
        {
            _questManager.QuestRefreshed -= OnQuestRefreshed;
            _questManager.TaskRefreshed -= OnTaskRefreshed;
        }
    }
}
