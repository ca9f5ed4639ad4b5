using com.calnero.quests;

namespace com.calnero.requirements
{
    /// <summary>
    /// Decides whether a quest's requirements are met, so QuestManager may start it.
    /// </summary>
    public interface IRequirementController
    {
        bool IsRequirementMet(Quest quest);
    }
}
