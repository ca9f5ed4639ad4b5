using System;

namespace com.calnero.quests
{
    /// <summary>
    /// Where a quest stands in the story: its area and episode, and whether it is the episode's
    /// last quest.
    /// </summary>
    [Serializable]
    public class StoryQuest
    {
        public int QuestId;
        public int AreaNo;
        public int EpisodeNo;
        public bool IsLastQuest;
    }
}
