/*
 * Animation-complete component with two optional callbacks, start-fall and start-hide-base. Each
 * registration replaces the earlier callback, and ClearEvents resets both along with the base
 * events. Each trigger method does nothing when its callback is missing.
 */
using System;
using UnityEngine;

namespace Match3
{
    public class TableClothAnimationComponent : AnimationCompleteComponent
    {
        private Action startFallEvent;
        private Action startHideBaseEvent;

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
