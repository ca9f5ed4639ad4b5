using System;
using System.Collections.Generic;

/// <summary>
/// Saved section "Tasks": the state (TaskState) of each task of the quests in progress, keyed by
/// task id.
/// </summary>
[Serializable]
public class FluxTasksData : SerializableData
{
    public Dictionary<string, int> Tasks = new Dictionary<string, int>();
}
