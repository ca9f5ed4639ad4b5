using System.Collections.Generic;
using FluxCore.DataGenerator;

/// <summary>
/// This class used to resolve conflicts that may occur due to different data in cloud and local saves.
/// Decision of conflict resolution is based on the comparison of cloud data and the current data by their values which should be loaded later.
/// </summary>
public partial class DataConflictController : IDataConflictController
{
    /// <summary>
    /// Reports a conflict when the cloud data is ahead. This happens if the cloud has a higher
    /// level, then a higher active area, then a higher episode.
    /// </summary>
    public bool HasConflict(Dictionary<string, SerializableData> currentData, Dictionary<string, SerializableData> cloudData)
    {
        //Logic of selecting which data should be loaded
        FluxCommonData common1 = GetData<FluxCommonData>(currentData, "Common");
        FluxCommonData common2 = GetData<FluxCommonData>(cloudData, "Common");
        
        // The checks are skipped when either side lacks the section. With nothing to compare, the
        // result is no conflict.
        if ((common1 != null) && (common2 != null))
        {
            if (common1.Level < common2.Level)
                return true;
        }
        FluxEpisodicQuestsData episodicQuest1 = GetData<FluxEpisodicQuestsData>(currentData, "EpisodicQuests");
        FluxEpisodicQuestsData episodicQuest2 = GetData<FluxEpisodicQuestsData>(cloudData, "EpisodicQuests");
        if ((episodicQuest1 != null) && (episodicQuest2 != null))
        {
            if (episodicQuest1.ActiveAreaNo < episodicQuest2.ActiveAreaNo)
                return true;

            // The episode is compared only when both areas are equal. For example, local area
            // 3, episode 1 against cloud area 2, episode 4 reports no conflict.
            if ((episodicQuest1.ActiveAreaNo == episodicQuest2.ActiveAreaNo) && (episodicQuest1.ActiveEpisodeNo < episodicQuest2.ActiveEpisodeNo))
                return true;
        }

        return false;
    }
}
