/*
 * Overlay that shows a food sprite. OnAnimationStep moves the Poloraid frame to the target's world
 * position over FloatAnimationTime. OnAnimationEnd runs the optional completion callback and then
 * destroys the overlay. Init has to run first, because both steps read the target and callback it
 * stores.
 */
using System;
using DG.Tweening;
using FluxCore;
using UnityEngine;
using UnityEngine.UI;

public class FoodUnlockAnimation : MonoBehaviour
{
    [SerializeField]
    AnimationClip AnimationClip;
    [SerializeField]
    Image FoodImage;
    [SerializeField]
    RectTransform Poloraid;
    [SerializeField]
    float FloatAnimationTime;

    FoodInfo _data;
    Action _onComplete;
    RectTransform _target;

    public void Init(FoodInfo data, RectTransform target, Sprite FoodSprite, Action onComplete = null)
    {
        _target = target;
        _data = data;
        _onComplete = onComplete;
        FoodImage.sprite = FoodSprite;
    }

    public void OnAnimationStep()
    {
        Poloraid.DOMove(_target.position, FloatAnimationTime);
    }

    public void OnAnimationEnd()
    {
        if (_onComplete != null)
            _onComplete();
        Destroy(gameObject);
    }
}
