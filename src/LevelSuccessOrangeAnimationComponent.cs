/*
 * Plays the "Tween" animator state and moves this object to the target's position over the set
 * duration, showing the image only while it moves.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class LevelSuccessOrangeAnimationComponent : MonoBehaviour
{
    public Animator animator;
    public RectTransform tweenTarget;
    public Image packageImage;
    public float duration = 1.25f;
    public Ease easeType = Ease.Linear;

    public void StartTween(System.Action onComplete)
    {
        animator.Play("Tween");
        
        packageImage.gameObject.SetActive(true);
        // On completion the image is hidden before onComplete runs; onComplete must not be null.
        GetComponent<RectTransform>().DOMove(tweenTarget.position, duration).SetEase(easeType).OnComplete(() =>
        {
            packageImage.gameObject.SetActive(false);
            onComplete();
        }); 
    }
}
