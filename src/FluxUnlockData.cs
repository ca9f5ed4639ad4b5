using System;
using System.Collections.Generic;

/// <summary>
/// Saved section "Unlock": the unlocked ids of each UnlockType, one field per type named after it.
/// </summary>
[Serializable]
public class FluxUnlockData : SerializableData
{
    public List<int> Food = new List<int>();
    public List<int> Category = new List<int>();
    public List<int> Feature = new List<int>();
    public List<int> Booster = new List<int>();
    public List<int> Area = new List<int>();
}
