using com.calnero.requirements;
using Zenject;

namespace com.calnero.quests
{
    /// <summary>
    /// A quest may start once every quest it requires is done (completed or ended) and the player
    /// has reached its required level.
    /// </summary>
    public class QuestRequirementController : IRequirementController
    {
        [InjectOptional] private MockScoreManager _mockScoreManager;

        public bool IsRequirementMet(Quest quest)
        {
            if (quest.RequiredLevel > 0 && (_mockScoreManager == null || _mockScoreManager.GetLevel() < quest.RequiredLevel))
            {
                return false;
            }
            var questManager = QuestManager.Current;
            foreach (var requiredId in quest.RequiredQuests)
            {
                var required = questManager != null ? questManager.activeQuestCollection.FindQuestById(requiredId) : null;
                if (required == null || !(required.IsCompleted() || (required.IsEndedCompletely() && !required.IsDeleted())))
                {
                    return false;
                }
            }
            return true;
        }
    }
}
