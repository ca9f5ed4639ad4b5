/*
 * Adds one start-fall callback beside the base completion events; registering replaces the
 * previous callback, ClearEvents drops it, and OnStartFall calls it only when one is set.
 */
using System;
using UnityEngine;

namespace Match3
{
    public class DropDestroyAnimationComponent : AnimationCompleteComponent
    {

        System.Action startFallEvent;

        public override void ClearEvents()
        {
            base.ClearEvents();
            startFallEvent = null;
        }

        public void RegisterStartFallEvent(Action startFallEvent)
        {
            this.startFallEvent = startFallEvent;
        }

        public void OnStartFall()
        {
            if (startFallEvent != null)
            {
                startFallEvent();
            }
        }
    }
}
