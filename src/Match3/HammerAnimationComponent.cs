/*
 * Animation-complete component that carries touch and release callbacks plus camera-shake
 * settings. ClearEvents drops both callbacks on top of the base cleanup.
 */
using System;
using UnityEngine;
using DG.Tweening;

namespace Match3
{
    public class HammerAnimationComponent : AnimationCompleteComponent
    {
        private Action triggerTouchEvent;
        private Action triggerReleaseEvent;

        public float CameraShakeDuration = 0.25f;
        public Vector3 CameraShakeStrength;
        public int CameraShakeVibrato = 30;

        public override void ClearEvents()
        {
            base.ClearEvents();

            triggerTouchEvent = null;
            triggerReleaseEvent = null;
        }

        public void RegisterTriggerTouchEvent(Action triggerTouchEvent)
        {
            this.triggerTouchEvent = triggerTouchEvent;
        }

        public void OnTriggerTouch()
        {
            // Invokes the callback without a null check, so a touch callback has to be registered
            // before this fires.
            triggerTouchEvent();
        }

        public void RegisterTriggerReleaseEvent(Action triggerReleaseEvent)
        {
            this.triggerReleaseEvent = triggerReleaseEvent;
        }

        public void OnTriggerRelease()
        {
            // The same requirement holds here: a release callback has to be registered first.
            triggerReleaseEvent();
        }
    }
}
