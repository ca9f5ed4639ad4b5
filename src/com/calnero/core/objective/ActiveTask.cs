namespace com.calnero.core.objective
{
    /// <summary>
    /// Live state of one task of an active quest.
    /// </summary>
    public class ActiveTask
    {
        public ActiveObjective activeObjective;
        public Task TaskInfo;
        public TaskState State;

        public ActiveTask(ActiveObjective objective, Task taskInfo, TaskState state)
        {
            activeObjective = objective;
            TaskInfo = taskInfo;
            State = state;
        }

        /// <summary>
        /// TaskId reads through TaskInfo, so it needs TaskInfo to be set.
        /// </summary>
        public int TaskId
        {
            get { return TaskInfo.Id; }
        }

        /// <summary>
        /// Only Completed counts; every other state reads as not completed.
        /// </summary>
        public bool IsCompleted()
        {
            return State == TaskState.Completed;
        }

        public override string ToString()
        {
            return "Task " + TaskId + " (" + State + ")";
        }
    }
}
