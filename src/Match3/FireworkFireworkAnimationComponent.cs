/*
 * Passes the double-firework start cue to a single registered handler, which is cleared on each
 * enable. It can also set the start rotation of its listed particle systems.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Zenject;

namespace Match3
{
    public class FireworkFireworkAnimationComponent : AnimationCompleteComponent
    {
        public List<ParticleSystem> particleSystemsToRotate = new List<ParticleSystem>();
        private Action startFireworkEvent;

        public override void ClearEvents()
        {
            base.ClearEvents();
            startFireworkEvent = null;
        }

        public void RegisterStartFireworksEvent(Action startFireworkEvent)
        {
            this.startFireworkEvent = startFireworkEvent;
        }

        public void OnStartFireworks()
        {
            // Throws NullReferenceException if no handler was registered since the last enable.
            startFireworkEvent();
        }

        public void RotateParticles(int angle)
        {
            foreach(var particle in particleSystemsToRotate)
            {
                var main = particle.main;
                // Degrees are converted to the radians startRotation expects. Example: 90 gives
                // π/2, about 1.571. Only particles emitted afterwards use it.
                main.startRotation = (angle * Mathf.PI / 180);
            }
        }
    }
}
