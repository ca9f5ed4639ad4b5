/*
 * One line of dialog together with its speakers. The speakers deserialize as a list and are then
 * indexed by side, so the active speaker is the one on the speech's own side.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

[System.Serializable]
public class Speech : ISerializationCallbackReceiver
{
    public int order;
    public string text;
    public Side side;
    public bool IsPhoneActive;
    public string BackgroundName;
    [JsonProperty("speakers")] public List<Speaker> speakersList = new List<Speaker>();

    [JsonIgnore] public Dictionary<Side, Speaker> speakers = new Dictionary<Side, Speaker>();

    public string GetActiveSpeaker()
    {
        return speakers[side].speakerId;
    }

    public string GetActiveSpeakerRelatedAnimationStateName()
    {
        // The Meg_Cheer sprite maps to the Cheer animation state, and every other sprite uses
        // Speak.
        if (speakers[side].spriteName == "Meg_Cheer")
        {
            return "Cheer";
        }
        return "Speak";
    }

    public void OnBeforeSerialize()
    {
    }

    public void OnAfterDeserialize()
    {
        foreach (Speaker sp in speakersList)
        {
            // A later speaker on the same side overwrites an earlier one in the lookup.
            speakers[sp.side] = sp;
        }
    }

}
