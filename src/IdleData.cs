/*
 * Serializable idle entry that exposes its Weight and Priority through the IWeighted and
 * IPrioritised interfaces, alongside character, cutscene, quest-condition and mode fields.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class IdleData : IWeighted, IPrioritised
{
    public int Id;
    public int CharacterId;
    public string CutsceneName;
    public int Weight;
    public int Priority;
    public List<int> QuestRequirements;
    public List<int> QuestNotCompleteRequirements;
    public IdleMode IdleMode;

    public int GetWeight()
    {
        return Weight;
    }

    public int GetPriority()
    {
        return Priority;
    }
}
