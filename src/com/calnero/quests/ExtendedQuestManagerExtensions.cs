using System.Collections.Generic;
using System.Linq;

namespace com.calnero.quests
{
    /// <summary>
    /// Queries on ExtendedQuestManager built from its quests and story data.
    /// </summary>
    public static class ExtendedQuestManagerExtensions
    {
        /// <summary>
        /// The areas the player works in: the active area and the areas of the running quests;
        /// null until the manager is ready.
        /// </summary>
        public static List<int> GetActiveAreaList(this ExtendedQuestManager manager)
        {
            if (manager == null || !manager.IsReady() || manager.StoryQuests == null)
            {
                return null;
            }
            var areas = manager.GetActiveQuests(q => q.IsRunning())
                .Select(q => manager.StoryQuests.GetStoryQuestByQuestId(q.Id))
                .Where(storyQuest => storyQuest != null)
                .Select(storyQuest => storyQuest.AreaNo)
                .ToList();
            if (manager.ActiveAreaNo > 0)
            {
                areas.Add(manager.ActiveAreaNo);
            }
            return areas.Distinct().OrderBy(a => a).ToList();
        }
    }
}
