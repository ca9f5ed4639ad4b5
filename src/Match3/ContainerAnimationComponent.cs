/*
 * Adds one start-of-fall callback to the animation component. Each registration replaces the
 * previous callback, and OnStartFall calls it only when one is set.
 */
using System;

namespace Match3
{
    public class ContainerAnimationComponent : AnimationCompleteComponent
    {
        private Action startFallEvent;
        public override void ClearEvents()
        {
            base.ClearEvents();
        }

        public void RegisterStartFallEvent(Action startFallEvent)
        {
            this.startFallEvent = startFallEvent;
        }

        public void OnStartFall()
        {
            startFallEvent?.Invoke();
        }
    }
}
