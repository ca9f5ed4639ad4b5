/*
 * Passes the double-bomb animation's phases to registered handlers: three destroy phases, a shake
 * phase, the fall, a self-square shine and a closing wave. Each Register call stores one handler.
 * The matching On... method invokes it with no null check, so every phase the animation signals
 * needs a handler registered after the latest enable. The closing wave hands its handler a new
 * ContainerShakeAwayParameters filled from this component's inspector values.
 */
using System;
using DG.Tweening;
using UnityEngine;
using Zenject;

namespace Match3
{
    public class BombBombAnimationComponent : AnimationCompleteComponent
    {
        private Action firstDestroyPhaseEvent;
        private Action secondDestroyPhaseEvent;
        private Action thirdDestroyPhaseEvent;
        private Action fourthShakePhaseEvent;
        private Action startFallEvent;
        private Action startSelfSquareShineEvent;
        private Action<ContainerShakeAwayParameters> startWaveCloseEvent;

        [Header("Wave Close - parameters")]
        public float timeDelayParameter = 10;
        public float diffParameterA = 2.25f;
        public float diffParameterB = 2;
        public float firstEaseTime = 0.2f;
        public Ease firstEaseType = Ease.OutBack;
        public float secondEaseTime = 0.15f;
        public Ease secondEaseType = Ease.InSine;

        /// <summary>
        /// Clears all seven phase handlers plus the base completion callback. OnEnable runs this,
        /// so handlers never carry over between enables.
        /// </summary>
        public override void ClearEvents()
        {
            base.ClearEvents();
            firstDestroyPhaseEvent = null;
            secondDestroyPhaseEvent = null;
            thirdDestroyPhaseEvent = null;
            fourthShakePhaseEvent = null;
            startFallEvent = null;
            startSelfSquareShineEvent = null;
            startWaveCloseEvent = null;
        }
        /// <summary>
        /// Assignment, not +=, so only the most recent handler for a phase is kept.
        /// </summary>
        public void RegisterFirstDestroyPhaseEvent(Action firstDestroyPhaseEvent)
        {
            this.firstDestroyPhaseEvent = firstDestroyPhaseEvent;
        }

        public void OnFirstDestroyPhase()
        {
            firstDestroyPhaseEvent();
        }

        public void RegisterSecondDestroyPhaseEvent(Action secondDestroyPhaseEvent)
        {
            this.secondDestroyPhaseEvent = secondDestroyPhaseEvent;
        }

        public void OnSecondDestroyPhase()
        {
            secondDestroyPhaseEvent();
        }

        public void RegisterThirdDestroyPhaseEvent(Action thirdDestroyPhaseEvent)
        {
            this.thirdDestroyPhaseEvent = thirdDestroyPhaseEvent;
        }

        public void OnThirdDestroyPhase()
        {
            // Like the other phase methods, this throws NullReferenceException if
            // RegisterThirdDestroyPhaseEvent was not called since the last enable.
            thirdDestroyPhaseEvent();
        }
        
        public void RegisterFourthShakePhaseEvent(Action fourthShakePhaseEvent)
        {
            this.fourthShakePhaseEvent = fourthShakePhaseEvent;
        }

        public void OnFourthShakePhase()
        {
            fourthShakePhaseEvent();
        }

        public void RegisterStartFallEvent(Action startFallEvent)
        {
            this.startFallEvent = startFallEvent;
        }

        public void OnStartFall()
        {
            startFallEvent();
        }

        public void RegisterStartWaveCloseEvent(Action<ContainerShakeAwayParameters> startWaveCloseEvent)
        {
            this.startWaveCloseEvent = startWaveCloseEvent;
        }

        public void OnStartWaveClose(GameObject waveParameters)
        {
            // Example: with the defaults, the handler receives timeDelayParameter 10,
            // diffParameterA 2.25, diffParameterB 2, OutBack over 0.2 and InSine over 0.15. Each
            // call builds a separate instance.
            var containerShakeAwayParameters = new ContainerShakeAwayParameters();
            containerShakeAwayParameters.timeDelayParameter = timeDelayParameter;
            containerShakeAwayParameters.diffParameterA = diffParameterA;
            containerShakeAwayParameters.diffParameterB = diffParameterB;
            containerShakeAwayParameters.firstEaseType = firstEaseType;
            containerShakeAwayParameters.firstEaseTime = firstEaseTime;
            containerShakeAwayParameters.secondEaseType = secondEaseType;
            containerShakeAwayParameters.secondEaseTime = secondEaseTime;
            startWaveCloseEvent(containerShakeAwayParameters);
        }

        public void RegisterStartSelfSquareShineEvent(Action startSelfSquareShineEvent)
        {
            this.startSelfSquareShineEvent = startSelfSquareShineEvent;
        }

        public void OnStartSelfSquareShine()
        {
            startSelfSquareShineEvent();
        }
    }
}
