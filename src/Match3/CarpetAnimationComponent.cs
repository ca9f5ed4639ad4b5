/*
 * Animation-complete component with one extra callback for updating borders. Registering a
 * callback replaces the previous one, and OnUpdateBorders does nothing when none is set.
 */
using System;
using UnityEngine;

namespace Match3
{
    public class CarpetAnimationComponent : AnimationCompleteComponent
    {
        private Action updateBordersEvent;

        public override void ClearEvents()
        {
            base.ClearEvents();
        }

        public void RegisterUpdateBordersEvent(Action updateBordersEvent)
        {
            this.updateBordersEvent = updateBordersEvent;
        }

        public void OnUpdateBorders()
        {
            if (updateBordersEvent != null)
                updateBordersEvent();
        }
    }
}
