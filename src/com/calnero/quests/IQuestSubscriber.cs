namespace com.calnero.quests
{
    /// <summary>
    /// Told by QuestManager after a quest changed state.
    /// </summary>
    public interface IQuestSubscriber : ISubscriber
    {
        void QuestRefreshed(ActiveQuest quest);
    }
}
