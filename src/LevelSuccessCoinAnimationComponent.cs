/*
 * Plays the "Tween" animator state and moves this object to the target's position, showing the
 * coin image only while it moves.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class LevelSuccessCoinAnimationComponent : MonoBehaviour
{
    public Animator animator;
    public RectTransform tweenTarget;
    public Image coinImage;
    public float duration = 1.25f;
    public Ease easeType = Ease.Linear;

    public void StartTween(System.Action onComplete)
    {
        animator.Play("Tween");
        
        coinImage.gameObject.SetActive(true);
        // The coin is hidden before onComplete runs, and onComplete must not be null.
        GetComponent<RectTransform>().DOMove(tweenTarget.position, duration).SetEase(easeType).OnComplete(()=> { coinImage.gameObject.SetActive(false); onComplete(); } );
    }
}
