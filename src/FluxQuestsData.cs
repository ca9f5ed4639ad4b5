using System;
using System.Collections.Generic;

/// <summary>
/// Saved section "Quests": the state of each running quest and the completed quests, keyed by quest id.
/// </summary>
[Serializable]
public class FluxQuestsData : SerializableData
{
    public Dictionary<string, int> Quests = new Dictionary<string, int>();
    public Dictionary<string, int> CompletedQuests = new Dictionary<string, int>();
}
