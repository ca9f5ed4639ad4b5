using System;
using System.Collections.Generic;

/// <summary>
/// Saved section "RandomLevels": the level numbers drawn for random play.
/// </summary>
[Serializable]
public class FluxRandomLevelsData : SerializableData
{
    public List<int> RandomLevelNumbers = new List<int>();
}
