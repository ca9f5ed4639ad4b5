/*
 * Passes bomb animation phases to game code. Callers register one handler per phase, and each
 * On... method invokes the matching handler when that phase is signalled. The wave phase works
 * differently: it packs the inspector wave settings into a new ContainerShakeAwayParameters and
 * passes that to its handler. Every handler, including the inherited completion callback, is
 * cleared through ClearEvents whenever the object is enabled, so registration must follow
 * enabling.
 */
using System;
using DG.Tweening;
using UnityEngine;
using Zenject;

namespace Match3
{
    public class BombAnimationComponent : AnimationCompleteComponent
    {
        private Action firstDestroyPhaseEvent;
        private Action secondDestroyPhaseEvent;
        private Action thirdPhaseEvent;
        private Action startFallEvent;
        private Action startSelfSquareShineEvent;
        private Action<ContainerShakeAwayParameters> startWaveEvent;

        [Header("Wave parameters")]
        public float timeDelayParameter = 10;
        public float diffParameterA = 2.25f;
        public float diffParameterB = 2;
        public float firstEaseTime = 0.2f;
        public Ease firstEaseType = Ease.OutBack;
        public float secondEaseTime = 0.15f;
        public Ease secondEaseType = Ease.InSine;

        /// <summary>
        /// The base OnEnable reaches this override. Keep base.ClearEvents so the completion
        /// callback is dropped too.
        /// </summary>
        public override void ClearEvents()
        {
            base.ClearEvents();
            firstDestroyPhaseEvent = null;
            secondDestroyPhaseEvent = null;
            thirdPhaseEvent = null;
            startFallEvent = null;
            startSelfSquareShineEvent = null;
            startWaveEvent = null;
        }
        /// <summary>
        /// Each Register method overwrites the single stored handler. A second registration
        /// replaces the first rather than adding to it.
        /// </summary>
        public void RegisterFirstDestroyPhaseEvent(Action firstDestroyPhaseEvent)
        {
            this.firstDestroyPhaseEvent = firstDestroyPhaseEvent;
        }

        /// <summary>
        /// There is no null check. Firing a phase whose handler was not registered since the last
        /// enable throws NullReferenceException.
        /// </summary>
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

        public void RegisterThirdPhaseEvent(Action thirdPhaseEvent)
        {
            this.thirdPhaseEvent = thirdPhaseEvent;
        }

        public void OnThirdPhase()
        {
            thirdPhaseEvent();
        }

        public void RegisterStartFallEvent(Action startFallEvent)
        {
            this.startFallEvent = startFallEvent;
        }

        public void OnStartFall()
        {
            startFallEvent();
        }

        public void RegisterStartWaveEvent(Action<ContainerShakeAwayParameters> startWaveEvent)
        {
            this.startWaveEvent = startWaveEvent;
        }

        public void OnStartWave(GameObject waveParameters)
        {
            // A new instance is built on each call from the current inspector values. Parameters
            // already handed to a handler are not changed by later edits to these fields.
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
