/*
 * Adds four callback slots to the animation-complete component: fall start, base hide, rainbow
 * release and pie release. Each Register call replaces the previous callback, each On method runs
 * its callback only when one is set, and ClearEvents resets all four along with the base ones.
 */
using System;
using DG.Tweening;
using UnityEngine;

namespace Match3
{
    public class PieBlockAnimationComponent : AnimationCompleteComponent
    {
        Action startFallEvent;
        Action startHideBaseEvent;
        Action onRainbowReleaseEvent;
        Action onPieReleaseEvent;

        /// <summary>
        /// PieBlockController divides its distance factor by this to get the rainbow flight time,
        /// so a larger value gives a shorter flight.
        /// </summary>
        public float rainbowTweenBaseSpeed = 5f;
        /// <summary>
        /// Default eases for the rainbow's X and Y movement, used when the rainbow starts at or
        /// below its target square.
        /// </summary>
        public Ease xEaseType = Ease.InSine;
        public Ease yEaseType = Ease.OutSine;

        /// <summary>
        /// Swapped-in eases, used when the rainbow starts above its target square.
        /// </summary>
        public Ease xMirrorEaseType = Ease.OutSine;
        public Ease yMirrorEaseType = Ease.InSine;

        public override void ClearEvents()
        {
            base.ClearEvents();
            startFallEvent = null;
            startHideBaseEvent = null;
            onRainbowReleaseEvent = null;
            onPieReleaseEvent = null;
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

        public void RegisterRainbowReleaseEvent(Action onRainbowReleaseEvent)
        {
            this.onRainbowReleaseEvent = onRainbowReleaseEvent;
        }

        public void OnRainbowRelease()
        {
            if (onRainbowReleaseEvent != null)
                onRainbowReleaseEvent();
        }

        public void RegisterPieReleaseEvent(Action onPieReleaseEvent)
        {
            this.onPieReleaseEvent = onPieReleaseEvent;
        }

        public void OnPieRelease()
        {
            if (onPieReleaseEvent != null)
                onPieReleaseEvent();
        }
    }
}
