/*
 * Holds three string lists, serialized to JSON under short keys. ResetData clears them in place,
 * so anyone holding a list sees it empty.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

public class SocialInteractionData 
{
    [JsonProperty("grl")]
    public List<string> giftReceivedList = new List<string>();

    [JsonProperty("gsl")]
    public List<string> giftSentList = new List<string>();

    [JsonProperty("grsl")]
    public List<string> giftReqestSentList = new List<string>();

    public void ResetData()
    {
        giftReceivedList.Clear();
        giftSentList.Clear();
        giftReqestSentList.Clear();
    }
}
