using System;
using System.Collections.Generic;

/// <summary>
/// Saved section "Inventory": amounts by item id (as text), for scores (coins, stars, lives) and boosters.
/// </summary>
[Serializable]
public class FluxInventoryData : SerializableData
{
    public Dictionary<string, int> Score = new Dictionary<string, int>();
    public Dictionary<string, int> Booster = new Dictionary<string, int>();
}
