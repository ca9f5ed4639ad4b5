using System;
using System.Collections.Generic;

/// <summary>
/// Saved section "EpisodicQuests": the active area and episode.
/// </summary>
[Serializable]
public class FluxEpisodicQuestsData : SerializableData
{
    public int ActiveAreaNo;
    public int ActiveEpisodeNo;
}
