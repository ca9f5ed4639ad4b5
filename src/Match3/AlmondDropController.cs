/*
 * Runs the almond destroy animation and ties its animation events to the caller's callbacks. A
 * short tween fires nearEnd, the start-tween event passes the tween position object to
 * onStartTween, and the completion event unregisters the tracked animation, despawns the object
 * and calls onComplete.
 */
using DG.Tweening;
using UnityEngine;

namespace Match3
{
    public class AlmondDropController : DropController
    {
        public void AnimateAlmondDestroy(System.Action nearEnd, System.Action<GameObject> onStartTween, System.Action onComplete)
        {
            PrepareAnimation();

            string trackerKey = AnimationTracker.Instance.RegisterAnimation(this.gameObject, "AlmondDestroy");

            Sequence sequence = DOTween.Sequence();
            // nearEnd fires 0.05 seconds after the call, separately from the animator's own
            // events.
            sequence.AppendInterval(0.05f).OnComplete(delegate () 
                {
                    nearEnd();
                });

            AlmondAnimationComponent almondAnimationComponent = this.GetComponent<AlmondAnimationComponent>();
            GameObject tweenPositionObj = this.GetComponent<AlmondAnimationComponent>().GetTweenPositionObj();

            this.animator.Play("AlmondDestroy");

            // Shared by both lambdas below. If the start-tween event never fired, completion still
            // calls onStartTween once, so callers always receive it.
            bool startTweenCalled = false;
            // Kept in the inherited field so the completion event, or other code holding it, ends
            // the animation through one path. The field is cleared before the rest runs.
            this.immediateCompleteAnimation = () =>
                {
                    this.immediateCompleteAnimation = null;
                    AnimationTracker.Instance.UnregisterAnimation(trackerKey);

                    TrashMan.despawn(this.gameObject);

                    if (!startTweenCalled)
                    {
                        onStartTween(tweenPositionObj);
                    }

                    onComplete();
                };

            almondAnimationComponent.RegisterAnimationCompleteEvent(() =>
                {
                    this.immediateCompleteAnimation();
                }
            );
            almondAnimationComponent.RegisterStartTweenEvent(() => 
                {
                    startTweenCalled = true;
                    onStartTween(tweenPositionObj);
                }
            ); 
        }
    }
}
