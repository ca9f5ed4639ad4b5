/*
 * Double-rainbow animation helper. It relays one destroy cue to a registered handler, which is
 * cleared on each enable. It can rotate its sprites and the start rotation of its particles to a
 * given angle, and unlike the other wave components it returns its wave settings on request
 * instead of pushing them through a handler.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using Zenject;

namespace Match3
{
    public class RainbowRainbowAnimationComponent : AnimationCompleteComponent
    {
        private Action destroyPhaseEvent;
        public List<SpriteRenderer> spritesToRotate = new List<SpriteRenderer>();
        public List<ParticleSystem> particleSystemsToRotate = new List<ParticleSystem>();

        [Header("Wave parameters")]
        public float timeDelayParameter = 10;
        public float diffParameterA = 2.25f;
        public float diffParameterB = 2;
        public float firstEaseTime = 0.2f;
        public Ease firstEaseType = Ease.OutBack;
        public float secondEaseTime = 0.15f;
        public Ease secondEaseType = Ease.InSine;

        public override void ClearEvents()
        {
            base.ClearEvents();
            destroyPhaseEvent = null;
        }
        public void RegisterDestroyPhaseEvent(Action destroyPhaseEvent)
        {
            this.destroyPhaseEvent = destroyPhaseEvent;
        }

        public void OnDestroyPhase()
        {
            // Throws NullReferenceException if no destroy handler was registered since the last
            // enable.
            destroyPhaseEvent();
        }

        public void RotateSprites(int angle)
        {
            foreach(var sprite in spritesToRotate)
            {
                // Resetting to identity before Rotate makes the angle absolute rather than
                // cumulative. Example: RotateSprites(45) twice leaves each sprite at 45 degrees,
                // not 90.
                sprite.transform.localRotation = Quaternion.identity;
                sprite.transform.Rotate(0, 0, angle);
            }
            foreach(var particle in particleSystemsToRotate)
            {
                var main = particle.main;
                // Converts degrees to radians. Example: 180 gives π. Only newly emitted particles
                // use it.
                main.startRotation = (angle * Mathf.PI / 180);
            }
        }

        public ContainerShakeAwayParameters GetContainerShakeAwayParameters()
        {
            // Returns a new instance on each call, so a caller that changes the returned object
            // does not affect this component's fields.
            return new ContainerShakeAwayParameters(){timeDelayParameter = timeDelayParameter, diffParameterA = diffParameterA, diffParameterB = diffParameterB, firstEaseType = firstEaseType, firstEaseTime = firstEaseTime, secondEaseType = secondEaseType, secondEaseTime = secondEaseTime};
        }
    }
}
