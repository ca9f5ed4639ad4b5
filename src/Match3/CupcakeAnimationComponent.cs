/*
 * Adds two callback slots, fall start and base hide, to the animation-complete component. Each
 * Register call replaces the previous callback, each On method runs the callback only when one is
 * set, and ClearEvents resets both slots along with the base ones.
 */
using System;
using UnityEngine;

namespace Match3
{
    public class CupcakeAnimationComponent : AnimationCompleteComponent
    {
        Action startFallEvent;
        Action startHideBaseEvent;

        public override void ClearEvents()
        {
            base.ClearEvents();
            startFallEvent = null;
            startHideBaseEvent = null;
        }

        public void RegisterStartFallEvent(Action startFallEvent)
        {
            this.startFallEvent = startFallEvent;
        }

        public void OnStartFall()
        {
            if (startFallEvent != null)
                startFallEvent();
        }

        public void RegisterStartHideBaseEvent(Action startHideBaseEvent)
        {
            this.startHideBaseEvent = startHideBaseEvent;
        }

        public void OnStartHideBase()
        {
            if (startHideBaseEvent != null)
                startHideBaseEvent();
        }
    }
}
