/*
 * Asset listing emotions. GetByName returns the first entry with a matching name, or null when
 * none matches.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SpeakerEmotionCollection : ScriptableObject
{
    public List<EmotionData> Emotions;

    public EmotionData GetByName(string emotionName)
    {
        return Emotions.Find(emotion => emotion.Name == emotionName);
    }
}
