using System;
using UnityEngine;

namespace com.calnero.core.objective
{
    /// <summary>
    /// Tells the task class of a task type and, at start, reports the TaskTypes that have no
    /// registered class in TaskFactory.
    /// </summary>
    public class TaskTypeService : MonoBehaviour
    {
        private void Start()
        {
            foreach (TaskTypes type in Enum.GetValues(typeof(TaskTypes)))
            {
                if (!TaskFactory.IsRegistered(type.ToString()))
                {
                    Debug.LogError("TaskTypeService: task type " + type + " has no class");
                }
            }
        }

        public bool IsKnown(int taskType)
        {
            return Enum.IsDefined(typeof(TaskTypes), taskType) && TaskFactory.IsRegistered(((TaskTypes)taskType).ToString());
        }

        public bool IsTimed(Task task)
        {
            return task != null && task.Type == (int)TaskType.STAY_X_MINUTE;
        }
    }
}
