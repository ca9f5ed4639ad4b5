/*
 * Holds an animatable color that SpriteColorSetter reads, and forwards an animation-complete event
 * to its helper.
 */
using UnityEngine;
using com.calnero.puzzlecafe;
using DG.Tweening;

public class SpriteItemVisualAnimationComponent : MonoBehaviour
{
    public Color color;
    public SpriteItemVisualAnimationHelper helper;

    [ContextMenu("AnimationCompleteEvent")]
    void AnimationCompleteEvent()
    {
        helper.AnimationCompleteEvent();
    }
}
