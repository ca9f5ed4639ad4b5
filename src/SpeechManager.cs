/*
 * Loads the speech bubble asset from "SpeechBubbles" during preload and becomes ready right after.
 * Lookups go to that collection: by exact name, or as a random pick among the groups that match a
 * type or a predicate.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SpeechManager : com.calnero.managers.ZenjectBaseManager<SpeechManager>
{
    public SpeechBalloonCollection SpeechBalloonCollection;
    private const string CollectionPath ="SpeechBubbles";

    protected override IEnumerator PreloadAssets()
    {
        ReadCollection<SpeechBalloonCollection>(CollectionPath, collection =>
        {
            SpeechBalloonCollection = collection;
        });
        yield return WaitForAssets();
    }

    protected override IEnumerator InitializeManager()
    {
        SetManagerReady();
        yield break;
    }

    public SpeechBubble FindGroup(string balloonName)
    {
        return SpeechBalloonCollection.FindGroup(balloonName);
    }

    public SpeechBubble FindRandomGroupByType(SpeechBubbleType type)
    {
        // GetRandomElement receives the filtered list, which is empty when no group has this type.
        var foundBubbles = SpeechBalloonCollection.SpeechBubble.FindAll(speechBubble => speechBubble.Type == type);
        return foundBubbles.GetRandomElement();
    }

    public SpeechBubble FindRandomGroup(Predicate<SpeechBubble> predicate)
    {
        var foundBubbles = SpeechBalloonCollection.SpeechBubble.FindAll(predicate);
        return foundBubbles.GetRandomElement();
    }
}
