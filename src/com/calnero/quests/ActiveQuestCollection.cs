using System;
using System.Collections.Generic;

namespace com.calnero.quests
{
    /// <summary>
    /// The quests the player has reached. GetActiveQuests without a filter uses the default one
    /// QuestManager was given (the running quests).
    /// </summary>
    public class ActiveQuestCollection
    {
        public List<ActiveQuest> ActiveQuestList = new List<ActiveQuest>();

        public Predicate<ActiveQuest> DefaultFilter;

        public ActiveQuest FindQuestById(int id)
        {
            return ActiveQuestList.Find(q => q.Id == id);
        }

        public List<ActiveQuest> GetActiveQuests()
        {
            return DefaultFilter != null ? ActiveQuestList.FindAll(DefaultFilter) : new List<ActiveQuest>(ActiveQuestList);
        }

        public List<ActiveQuest> GetActiveQuests(Predicate<ActiveQuest> filter)
        {
            return ActiveQuestList.FindAll(filter);
        }
    }
}
