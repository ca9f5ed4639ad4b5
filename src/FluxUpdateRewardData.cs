using System;
using System.Collections.Generic;

/// <summary>
/// Saved section "UpdateReward": the app version whose update reward was given last.
/// </summary>
[Serializable]
public class FluxUpdateRewardData : SerializableData
{
    public string VersionOfLastReward = string.Empty;
}
