/*
 * Extends the completion-event component with one start-move callback and two tunable phase
 * durations.
 */
using DG.Tweening;
using UnityEngine;

namespace Match3
{
    public class CoinTweenUIAnimationComponent : AnimationCompleteComponent
    {
        private System.Action startMoveEvent;

        public float firstPhaseTime = 0.25f;
        public float secondPhaseTime = 0.75f;

        public override void ClearEvents()
        {
            base.ClearEvents();
            startMoveEvent = null;
        }

        /// <summary>
        /// Replaces any earlier callback instead of adding to it.
        /// </summary>
        public void RegisterStartMoveEvent(System.Action startMoveEvent)
        {
            this.startMoveEvent = startMoveEvent;
        }

        /// <summary>
        /// RegisterStartMoveEvent must run before this, and again after ClearEvents, because
        /// invoking a null delegate throws.
        /// </summary>
        public void OnStartMove()
        {
            startMoveEvent();
        }
    }
}
