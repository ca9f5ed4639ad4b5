using System.Collections.Generic;
using UnityEngine;

namespace com.calnero.quests
{
    /// <summary>
    /// The story side of every task (collection "StoryTasks").
    /// </summary>
    public class StoryTaskCollection : ScriptableObject
    {
        public List<StoryTask> StoryTasks = new List<StoryTask>();

        private Dictionary<int, StoryTask> _byId;

        /// <summary>
        /// A task the story data does not list has no cutscenes and no share.
        /// </summary>
        public StoryTask getStoryTaskByTaskId(int taskId)
        {
            if (_byId == null || _byId.Count != StoryTasks.Count)
            {
                _byId = new Dictionary<int, StoryTask>();
                foreach (var storyTask in StoryTasks)
                {
                    _byId[storyTask.TaskId] = storyTask;
                }
            }
            StoryTask found;
            if (!_byId.TryGetValue(taskId, out found))
            {
                found = new StoryTask { TaskId = taskId };
            }
            return found;
        }
    }
}
