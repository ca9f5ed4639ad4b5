/*
 * Plays the Tween state, shows the star image and moves this RectTransform in world space to
 * tweenTarget over duration with easeType. On arrival it hides the image and invokes onComplete.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class LevelSuccessStarAnimationComponent : MonoBehaviour
{
    public Animator animator;
    public RectTransform tweenTarget;
    public Image starImage;

    /// <summary>
    /// Length of the move in seconds, editable in the inspector.
    /// </summary>
    public float duration = 1.25f;
    public Ease easeType = Ease.Linear;
    public void StartTween(Action onComplete)
    {
        animator.Play("Tween");
        starImage.gameObject.SetActive(true);

        GetComponent<RectTransform>()
            .DOMove(tweenTarget.position, duration)
            .SetEase(easeType)
            .OnComplete(delegate
        {
            starImage.gameObject.SetActive(false);
            onComplete();
        });
    }
}
