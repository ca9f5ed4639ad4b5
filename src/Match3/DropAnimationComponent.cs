/*
 * Animation-event hook for normal drops that adds fall and move callbacks to the completion
 * callback of its base. Each event calls its callback only if one is registered, and ClearEvents
 * resets all of them.
 */
using DG.Tweening;
using UnityEngine;

namespace Match3
{
    public class DropAnimationComponent : AnimationCompleteComponent
    {
        //Drop settings
        public Ease mergeMoveEaseType;
        public float  mergeMoveDuration;
        
        //Drop call backs
        System.Action startFallEvent;
        System.Action startMoveEvent;

        public override void ClearEvents()
        {
            base.ClearEvents();
            this.startFallEvent = null;
            this.startMoveEvent = null;
        }

        /// <summary>
        /// Replaces any earlier callback rather than adding to it.
        /// </summary>
        public void RegisterStartFallEvent(System.Action startFallEvent)
        {
            this.startFallEvent = startFallEvent;
        }

        /// <summary>
        /// Fires from the animation. With no callback registered it does nothing.
        /// </summary>
        public void OnStartFall()
        {
            if (this.startFallEvent != null)
            {
                this.startFallEvent();
            }
        }

        public void RegisterStartMoveEvent(System.Action startMoveEvent)
        {
            this.startMoveEvent = startMoveEvent;
        }

        public void OnStartMove()
        {
            if (this.startMoveEvent != null)
            {
                this.startMoveEvent();
            }
        }
    }
}
