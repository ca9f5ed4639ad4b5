namespace com.calnero.core.objective
{
    /// <summary>
    /// Told by QuestManager after a task changed state.
    /// </summary>
    public interface ITaskSubscriber : ISubscriber
    {
        void TaskRefreshed(ActiveTask task);
    }
}
