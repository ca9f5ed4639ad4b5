/*
 * Holds the outward-wave settings for the double-bomb effect as its own component. It derives from
 * MonoBehaviour, not AnimationCompleteComponent, and has no completion callback. It keeps a single
 * wave handler, which is cleared on each enable. OnStartWaveAway gives that handler a new
 * ContainerShakeAwayParameters built from the inspector fields.
 */
using System;
using DG.Tweening;
using UnityEngine;
using Zenject;

namespace Match3
{
    public class BombBombAnimationShakeAwayComponent : MonoBehaviour
    {
        private Action<ContainerShakeAwayParameters> startWaveAwayEvent;

        [HeaderAttribute("Wave Away - parameters")]
        public float timeDelayParameter = 10;
        public float diffParameterA = 2.25f;
        public float diffParameterB = 2;
        public float firstEaseTime = 0.2f;
        public Ease firstEaseType = Ease.OutBack;
        public float secondEaseTime = 0.15f;
        public Ease secondEaseType = Ease.InSine;

        private void OnEnable()
        {
            // Drops any handler from a previous enable, so RegisterStartWaveAwayEvent must be
            // called after the object becomes active.
            startWaveAwayEvent = null;
        }
        public void RegisterStartWaveAwayEvent(Action<ContainerShakeAwayParameters> startWaveAwayEvent)
        {
            this.startWaveAwayEvent = startWaveAwayEvent;
        }
        public void OnStartWaveAway(GameObject waveParameters)
        {
            // Invoked without a null check, so an unregistered handler throws
            // NullReferenceException. The parameters are copied at call time.
            var containerShakeAwayParameters = new ContainerShakeAwayParameters();
            containerShakeAwayParameters.timeDelayParameter = timeDelayParameter;
            containerShakeAwayParameters.diffParameterA = diffParameterA;
            containerShakeAwayParameters.diffParameterB = diffParameterB;
            containerShakeAwayParameters.firstEaseType = firstEaseType;
            containerShakeAwayParameters.firstEaseTime = firstEaseTime;
            containerShakeAwayParameters.secondEaseType = secondEaseType;
            containerShakeAwayParameters.secondEaseTime = secondEaseTime;
            startWaveAwayEvent(containerShakeAwayParameters);
        }
    }
}
