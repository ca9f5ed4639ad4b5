/*
 * Emotion icon attached to a speaker. Create finds the emotion data by name in a collection loaded
 * on first use, and instantiates a bubble prefab (Bubble, Character and Area types) or a mark
 * prefab under the owner's EmotionLocater. For sides right of Center it mirrors the icon. Enter
 * plays the open animation for the type. Exit plays the close animation, destroys the object and
 * then calls back. An undefined type throws.
 */
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.UI;
public class SpeakerEmotion : BaseDialogElement
    {
    /// <summary>
    /// Static caches shared by all instances and loaded from Resources on first use.
    /// </summary>
    private static SpeakerEmotionCollection _emotionCollection;
    private static SpeakerEmotion _bubbleParent;
    private static SpeakerEmotion _markParent;

    private const string EmotionCollectionPath = "Dialog/Emotions/SpeakerEmotionCollection";

    /// <summary>
    /// Set by Create; it chooses the prefab and the animation clips.
    /// </summary>
    private EmotionType _emotionParent;
    public AnimationControl animator;

    public Image Item;



    private static SpeakerEmotionCollection EmotionCollection
    {
        get
        {
            if (_emotionCollection == null)
            {
                _emotionCollection = Resources.Load<SpeakerEmotionCollection>(EmotionCollectionPath);
            }

            return _emotionCollection;
        }
    }

    public static SpeakerEmotion Create(string emotionName, SpeakerImage owner)
    {
        // An unknown name makes GetByName return null, and reading Type then throws
        // NullReferenceException.
        var currentEmotion = EmotionCollection.GetByName(emotionName);
        var speakerEmotion = UnityEngine.Object.Instantiate(SpeakerEmotion.GetEmotionParent(currentEmotion.Type), owner.EmotionLocater.transform);
        speakerEmotion._emotionParent = currentEmotion.Type;
        speakerEmotion.transform.localEulerAngles = Vector3.zero;
        // Sides above Center turn the whole emotion 180 degrees about Y.
        if (owner.side > Side.Center)
            speakerEmotion.transform.Rotate(0, 180, 0);

        if (speakerEmotion.Item != null)
        {
            speakerEmotion.Item.sprite = currentEmotion.Sprite;
            speakerEmotion.Item.transform.localEulerAngles = Vector3.zero;

            // A second 180-degree turn on the item cancels the parent's turn, so Bubble and Mark
            // sprites keep their drawn orientation. Character and Area sprites stay mirrored with
            // the bubble.
            if (owner.side > Side.Center
            && currentEmotion.Type != EmotionType.Character
            && currentEmotion.Type != EmotionType.Area)
                speakerEmotion.Item.transform.Rotate(0, 180, 0);
        }
        return speakerEmotion;
    }

    private static SpeakerEmotion GetEmotionParent(EmotionType emotionParent)
    {
        switch (emotionParent)
        {
            case EmotionType.Bubble:
            case EmotionType.Character:
            case EmotionType.Area:
                // Loaded once and reused by every later Create.
                if (_bubbleParent == null)
                {
                    _bubbleParent = Resources.Load<SpeakerEmotion>("Dialog/Emotions/thinkBubble");
                }

                return _bubbleParent;
            case EmotionType.Mark:
                if (_markParent == null)
                {
                    _markParent = Resources.Load<SpeakerEmotion>("Dialog/Emotions/thinkMark");
                }

                return _markParent;
            default:
                throw new Exception("Undefined EmotionType");
        }
    }

    public override void Enter(Action callback = null)
    {
        switch (_emotionParent)
        {
            case EmotionType.Bubble:
            case EmotionType.Character:
            case EmotionType.Area:
                // All three bubble types play the same "_Left" open clip whatever the side.
                animator.Play("ThinkBubble_Open_Left", callback);
                break;
            case EmotionType.Mark:
                animator.Play("ThinkMark_Open", callback);
                break;
            default:
                throw new Exception("Undefined EmotionType");
        }
    }

    public override void Exit(Action callback = null)
    {
        switch (_emotionParent)
        {
            case EmotionType.Bubble:
            case EmotionType.Character:
            case EmotionType.Area:
                // Destroy takes effect at the end of the frame, so the callback still runs after
                // it is requested.
                animator.Play("ThinkBubble_Close", () =>
                {
                    Destroy(gameObject);
                    if (callback != null)
                    {
                        callback();
                    }
                });
                break;
            case EmotionType.Mark:
                animator.Play("ThinkMark_Close", () =>
                {
                    Destroy(gameObject);
                    if (callback != null)
                    {
                        callback();
                    }
                });
                break;
            default:
                throw new Exception("Undefined EmotionType");
        }
    }

    /// <summary>
    /// Emotions only enter and exit; activation does nothing.
    /// </summary>
    public override void Activate()
    {
    }

    public override void Deactivate()
    {
    }
}
