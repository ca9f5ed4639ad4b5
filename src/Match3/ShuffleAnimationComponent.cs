/*
 * Adds one trigger callback beside the base completion events; registering replaces the earlier
 * callback, and OnAnimationTrigger calls it only when one is set.
 */
using System;
using UnityEngine;

namespace Match3
{
    public class ShuffleAnimationComponent : AnimationCompleteComponent
    {
        System.Action animationTriggerEvent;

        public override void ClearEvents()
        {
            base.ClearEvents();
        }

        public void RegisterAnimationTriggerEvent(Action animationTriggerEvent)
        {
            this.animationTriggerEvent = animationTriggerEvent;
        }

        public void OnAnimationTrigger()
        {
            if (animationTriggerEvent != null)
            {
                animationTriggerEvent();
            }
        }
    }
}
