/*
 * Animation-event hook for the almond drop: it forwards a start-tween event to one registered
 * callback and exposes the object that tweens should start from.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;

namespace Match3
{
    public class AlmondAnimationComponent : AnimationCompleteComponent
    {
        public GameObject tweenPositionObj;

        System.Action startTweenEvent;

        public override void ClearEvents()
        {
            base.ClearEvents();
            this.startTweenEvent = null;
        }

        public void RegisterStartTweenEvent(System.Action startTweenEvent)
        {
            this.startTweenEvent = startTweenEvent;
        }

        /// <summary>
        /// Calls the callback without a null check, so RegisterStartTweenEvent must run before the
        /// animation event fires.
        /// </summary>
        public void OnStartTween()
        {
            this.startTweenEvent();
        }

        public GameObject GetTweenPositionObj()
        {
            return this.tweenPositionObj;
        }
    }
}
