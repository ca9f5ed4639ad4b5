/*
 * Asset holding speech bubble groups, each a list of lines. PostProcess sorts groups by Id and
 * lines by Order. It sets a group's SpeakerId from its first line only for UserClick groups and
 * clears it otherwise. FindGroup returns the first group whose Name matches exactly, or null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

using Random = UnityEngine.Random;

public class SpeechBalloonCollection : ScriptableObject
{
    public List<SpeechBubble> SpeechBubble;
    
    
    public void PostProcess()
    {
        SpeechBubble = SpeechBubble.OrderBy(p => p.Id).ToList();
        SpeechBubble.ForEach(sb => sb.PostProcess());
    }

    public SpeechBubble FindGroup(string ballonName)
    {
        return SpeechBubble.Find(var => ballonName == var.Name);
    }
}

[Serializable]
public class SpeechBubble
{
    public int Id;
    public SpeechBubbleType Type;
    public string Name;
    public List<SpeechBubbleData> SpeechBubbleData;
    public string SpeakerId;

    public void PostProcess()
    {
        SpeechBubbleData = SpeechBubbleData.OrderBy(p => p.Order).ToList();

        // An empty UserClick group also gets an empty SpeakerId, which avoids indexing [0] on an
        // empty list.
        if (Type == SpeechBubbleType.UserClick && SpeechBubbleData.Count > 0)
        {
            SpeakerId = SpeechBubbleData[0].SpeakerId;
        }
        else
        {
            SpeakerId = "";
        }
    }
}

[Serializable]
public class SpeechBubbleData
{
    public int Id;
    public int Order;
    public float Duration;
    public string SpeakerId;
    public int SpeechBubbleId;
    public string Text;
    public string SpeakerName;
}
