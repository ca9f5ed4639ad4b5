using System;
using System.Collections.Generic;

/// <summary>
/// Saved section "Badge": the count of each badge shown on the UI, by badge name.
/// </summary>
[Serializable]
public class FluxBadgeData : SerializableData
{
    public Dictionary<string, int> Badges = new Dictionary<string, int>();
}
