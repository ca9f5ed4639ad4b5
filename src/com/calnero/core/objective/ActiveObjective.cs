using System.Collections.Generic;

namespace com.calnero.core.objective
{
    /// <summary>
    /// Something in progress made of tasks (a quest): its id and the live state of its tasks.
    /// </summary>
    public abstract class ActiveObjective
    {
        public int Id;

        protected readonly List<ActiveTask> _activeTaskList = new List<ActiveTask>();

        public virtual List<ActiveTask> ActiveTaskList
        {
            get { return _activeTaskList; }
        }
    }
}
