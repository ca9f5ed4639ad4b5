using System;
using System.Collections.Generic;
using com.calnero.core.objective;

namespace com.calnero.quests
{
    /// <summary>
    /// A quest as the quest data gives it: its tasks, and what must hold before it starts (the
    /// quests finished before it and the player's level).
    /// </summary>
    [Serializable]
    public class Quest
    {
        public int Id;
        public string Name;
        public List<Task> Tasks = new List<Task>();
        public List<int> RequiredQuests = new List<int>();
        public int RequiredLevel;

        public override string ToString()
        {
            return "Quest " + Id;
        }
    }
}
