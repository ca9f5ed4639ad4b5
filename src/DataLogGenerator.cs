/*
 * Builds log extras that compare local and cloud save data for a keyword. "Common", "Inventory"
 * and "Quests" each route to a generator that casts both inputs to the matching data type. Each
 * generator copies selected fields into a local and a server sub-dictionary. An input that is null
 * or of another type leaves its sub-dictionary empty instead of failing, and both sub-dictionaries
 * are always present in the result.
 */
using FluxCore.DataGenerator;
using System.Collections.Generic;
using System.Linq;


public class DataLogGenerator : IDataLogGenerator
{
    /// <summary>
    /// Keyword matching is exact and case-sensitive, and any other keyword returns null, so callers
    /// must handle a null result.
    /// </summary>
    public Dictionary<string, object> GetLogExtra(string keyword, SerializableData currentData, SerializableData cloudData)
    {
        switch (keyword)
        {
            case "Common":
                {
                    return CommonExtraGenerator(currentData, cloudData);
                }
            case "Inventory":
                {
                    return InventoryExtraGenerator(currentData, cloudData);
                }

            case "Quests":
                {
                    return QuestsExtraGenerator(currentData, cloudData);
                }
        }
        return null;
    }

    /// <summary>
    /// The as casts yield null on a type mismatch, so each side is filled independently; for
    /// example, a null cloud input still gives a filled localCommon and an empty serverCommon.
    /// </summary>
    private Dictionary<string, object> CommonExtraGenerator(SerializableData local, SerializableData server) 
    {
        FluxCommonData localData = local as FluxCommonData;
        FluxCommonData serverData = server as FluxCommonData;

        Dictionary<string, object> l = new Dictionary<string, object>();
        Dictionary<string, object> s = new Dictionary<string, object>();

        if (localData != null) 
        {
            l.Add("LastUpdateTime", localData.LastUpdateTime);
            l.Add("Level", localData.Level);
            l.Add("Name", localData.Name);
            l.Add("LastDevice", localData.LastDevice);
        }
        if (serverData != null)
        {
            s.Add("LastUpdateTime", serverData.LastUpdateTime);
            s.Add("Name", serverData.Name);
            s.Add("Level", serverData.Level);
            s.Add("LastDevice", serverData.LastDevice);
        }
        
        var outdic = new Dictionary<string, object>() {

                { "localCommon", l },
                { "serverCommon", s }
                };
        return outdic;
    }
    /// <summary>
    /// Follows the same pattern as the common generator but records only the booster and score
    /// values for each side.
    /// </summary>
    private Dictionary<string, object> InventoryExtraGenerator(SerializableData local, SerializableData server)
    {
        FluxInventoryData localData = local as FluxInventoryData;
        FluxInventoryData serverData = server as FluxInventoryData;

        Dictionary<string, object> l = new Dictionary<string, object>();
        Dictionary<string, object> s = new Dictionary<string, object>();

        if (localData != null)
        {
            l.Add("Booster", localData.Booster);
            l.Add("Score", localData.Score);
        }

        if (serverData != null)
        {
            s.Add("Booster", serverData.Booster);
            s.Add("Score", serverData.Score);
        }
        
        var outdic = new Dictionary<string, object>() {

                { "localInventory", l },
                { "serverInventory", s }
                };
        return outdic;
    }
    /// <summary>
    /// Follows the same pattern, recording active quest keys and the completed quest count under
    /// the singular keys localQuest and serverQuest.
    /// </summary>
    private Dictionary<string, object> QuestsExtraGenerator(SerializableData local, SerializableData server)
    {
        FluxQuestsData localData = local as FluxQuestsData;
        FluxQuestsData serverData = server as FluxQuestsData;

        Dictionary<string, object> l = new Dictionary<string, object>();
        Dictionary<string, object> s = new Dictionary<string, object>();

        if (localData != null)
        {
            // Select yields a deferred LINQ sequence of the quest keys, which is evaluated when it
            // is enumerated rather than at this point.
            l.Add("ActiveQuests", localData.Quests.Select(q => q.Key));
            l.Add("CompletedQuestCount", localData.CompletedQuests.Count);
        }

        if (serverData != null)
        {
            s.Add("ActiveQuests", serverData.Quests.Select(q => q.Key));
            s.Add("CompletedQuestCount", serverData.CompletedQuests.Count);
        }

        var outdic = new Dictionary<string, object>() {

                { "localQuest", l },
                { "serverQuest", s }
                };
        return outdic;
    }
}
