/*
 * Passes the combined bomb-and-firework animation's cues to game code. It has horizontal and
 * vertical primary and secondary firework handlers, plus a wave handler that receives a
 * ContainerShakeAwayParameters built from inspector values. Handlers are single-slot and
 * overwritten on registration. All of them, with the base completion callback, are cleared
 * whenever the object is enabled. Register them after enabling and before the animation signals
 * any cue.
 */
using System;
using DG.Tweening;
using UnityEngine;
using Zenject;

namespace Match3
{
    public class BombFireworkAnimationComponent : AnimationCompleteComponent
    {
        private Action<ContainerShakeAwayParameters> startWaveEvent;
        private Action horizontalFireworkPrimaryEvent;
        private Action horizontalFireworkSecondaryEvent;
        private Action verticalFireworkPrimaryEvent;
        private Action verticalFireworkSecondaryEvent;

        [Header("Wave parameters")]
        public float timeDelayParameter = 10;
        public float diffParameterA = 2.25f;
        public float diffParameterB = 2;
        public float firstEaseTime = 0.2f;
        public Ease firstEaseType = Ease.OutBack;
        public float secondEaseTime = 0.15f;
        public Ease secondEaseType = Ease.InSine;

        /// <summary>
        /// Clears the four firework handlers, the wave handler and, through base, the completion
        /// callback.
        /// </summary>
        public override void ClearEvents()
        {
            base.ClearEvents();
            horizontalFireworkPrimaryEvent = null;
            horizontalFireworkSecondaryEvent = null;
            verticalFireworkPrimaryEvent = null;
            verticalFireworkSecondaryEvent = null;
            startWaveEvent = null;
        }
        /// <summary>
        /// Replaces any handler registered earlier for this cue.
        /// </summary>
        public void RegisterHorizontalFireworkPrimaryEvent(Action horizontalFireworkPrimaryEvent)
        {
            this.horizontalFireworkPrimaryEvent = horizontalFireworkPrimaryEvent;
        }

        /// <summary>
        /// Direct invocation: a cue signalled with no registered handler throws
        /// NullReferenceException. The same holds for the other three firework cues and the wave.
        /// </summary>
        public void OnHorizontalFireworkPrimary()
        {
            horizontalFireworkPrimaryEvent();
        }

        public void RegisterHorizontalFireworkSecondaryEvent(Action horizontalFireworkSecondaryEvent)
        {
            this.horizontalFireworkSecondaryEvent = horizontalFireworkSecondaryEvent;
        }

        public void OnHorizontalFireworkSecondary()
        {
            horizontalFireworkSecondaryEvent();
        }

        public void RegisterVerticalFireworkPrimaryEvent(Action verticalFireworkPrimaryEvent)
        {
            this.verticalFireworkPrimaryEvent = verticalFireworkPrimaryEvent;
        }

        public void OnVerticalFireworkPrimary()
        {
            verticalFireworkPrimaryEvent();
        }

        public void RegisterVerticalFireworkSecondaryEvent(Action verticalFireworkSecondaryEvent)
        {
            this.verticalFireworkSecondaryEvent = verticalFireworkSecondaryEvent;
        }

        public void OnVerticalFireworkSecondary()
        {
            verticalFireworkSecondaryEvent();
        }

        public void RegisterStartWaveEvent(Action<ContainerShakeAwayParameters> startWaveEvent)
        {
            this.startWaveEvent = startWaveEvent;
        }

        public void OnStartWave(GameObject waveParameters)
        {
            // Fresh parameters on every call reflect the inspector values at that moment. Example:
            // editing firstEaseTime to 0.3 in the inspector affects only waves started afterwards.
            var containerShakeAwayParameters = new ContainerShakeAwayParameters();
            containerShakeAwayParameters.timeDelayParameter = timeDelayParameter;
            containerShakeAwayParameters.diffParameterA = diffParameterA;
            containerShakeAwayParameters.diffParameterB = diffParameterB;
            containerShakeAwayParameters.firstEaseType = firstEaseType;
            containerShakeAwayParameters.firstEaseTime = firstEaseTime;
            containerShakeAwayParameters.secondEaseType = secondEaseType;
            containerShakeAwayParameters.secondEaseTime = secondEaseTime;
            startWaveEvent(containerShakeAwayParameters);
        }
    }
}
