using System;
using System.Collections.Generic;

namespace com.calnero.core.objective
{
    /// <summary>
    /// Registry of the task classes by type name (GosInstaller registers the TaskTypes); Create
    /// turns a task read from the quest data into an instance of its registered class.
    /// </summary>
    public static class TaskFactory
    {
        private static readonly Dictionary<string, Type> TaskClasses = new Dictionary<string, Type>();

        public static void RegisterTaskType(string name, Type type)
        {
            if (type == null || !typeof(Task).IsAssignableFrom(type))
            {
                UnityEngine.Debug.LogError("TaskFactory: no task class for " + name);
                return;
            }
            TaskClasses[name] = type;
        }

        public static bool IsRegistered(string name)
        {
            return TaskClasses.ContainsKey(name);
        }

        /// <summary>
        /// A copy of the task as its registered class, or the task itself when its type has none.
        /// </summary>
        public static Task Create(Task data)
        {
            Type type;
            if (data == null || !TaskClasses.TryGetValue(((TaskTypes)data.Type).ToString(), out type) || type == data.GetType())
            {
                return data;
            }
            var task = (Task)Activator.CreateInstance(type);
            task.CopyFrom(data);
            return task;
        }
    }
}
