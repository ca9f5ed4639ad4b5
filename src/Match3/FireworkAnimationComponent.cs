/*
 * Sends a firework's destroy and gravity-check steps, by index, to registered handlers. Each
 * handler gets the index multiplied by a direction sign, along with the sign itself. After steps
 * are signalled manually, the auto methods measure the frame gap since the last manual step and
 * keep stepping at that pace in a coroutine up to index 30. Disabling the object sends any
 * remaining steps at once. FailFirework hides the visuals and Reset restores them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Zenject;

namespace Match3
{
    public class FireworkAnimationComponent : AnimationCompleteComponent
    {
        public List<TrailRenderer> trailRenderers;
        public List<SpriteRenderer> spritesToDisable;
        public List<ParticleSystem> particlesToDisable;
        public List<TrailRenderer> trailsToDisable;
        private Action<int, int> destroyPhaseEvent;
        private Action<int, int> gravityCheckPhaseEvent;
        /// <summary>
        /// The sign applied to every index sent to handlers. It starts at 1, RevertIndexes flips
        /// it, and ClearEvents, and so every enable, sets it back to 1.
        /// </summary>
        private int dir = 1;

        /// <summary>
        /// Frame and index of the last manual destroy step. ClearEvents does not reset them, so
        /// OnDestroyPhase must precede OnStartAutoDestroy or values from an earlier run are used.
        /// </summary>
        private int lastDestroyPhaseFrame;
        private int lastDestroyIndex;
        private int destroyDiff;
        private Coroutine autoDestroyCoroutine;

        private int lastGravityCheckPhaseFrame;
        private int lastGravityCheckIndex;
        private int gravityCheckDiff;
        private Coroutine autoGravityCheckCoroutine;
        
        /// <summary>
        /// The emission module is a view onto its ParticleSystem, so setting enabled on the local
        /// copy takes effect. Particles already emitted keep living.
        /// </summary>
        public void FailFirework()
        {
            foreach(var spriteToDisable in spritesToDisable)
            {
                spriteToDisable.enabled = false;
            }
            foreach(var spriteToDisable in particlesToDisable)
            {
                var emission = spriteToDisable.emission;
                emission.enabled = false;
            }
            foreach(var spriteToDisable in trailsToDisable)
            {
                spriteToDisable.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Undoes FailFirework and also clears every trail in trailRenderers. Because the method is
        /// named Reset, the Unity editor calls it too when the component is added or reset.
        /// </summary>
        public void Reset()
        {
            foreach(var trailRenderer in trailRenderers)
            {
                trailRenderer.Clear();
            }
            foreach(var spriteToDisable in spritesToDisable)
            {
                spriteToDisable.enabled = true;
            }
            foreach(var spriteToDisable in particlesToDisable)
            {
                var emission = spriteToDisable.emission;
                emission.enabled = true;
            }
            foreach(var spriteToDisable in trailsToDisable)
            {
                spriteToDisable.gameObject.SetActive(true);
            }
        }

        public override void ClearEvents()
        {
            base.ClearEvents();
            destroyPhaseEvent = null;
            gravityCheckPhaseEvent = null;
            dir = 1;
        }

        /// <summary>
        /// Two calls cancel out. A running auto coroutine reads dir on each step, so a flip affects
        /// its later calls.
        /// </summary>
        public void RevertIndexes()
        {
            dir *= -1;
        }

        public void RegisterDestroyPhaseEvent(Action<int, int> destroyPhaseEvent)
        {
            this.destroyPhaseEvent = destroyPhaseEvent;
        }

        /// <summary>
        /// Example: with dir -1, OnDestroyPhase(3) sends (-3, -1) and stores the unsigned index 3.
        /// </summary>
        public void OnDestroyPhase(int index)
        {
            this.lastDestroyPhaseFrame = Time.frameCount;
            this.lastDestroyIndex = index;
            destroyPhaseEvent(index * dir, dir);
        }

        public void OnStartAutoDestroy()
        {
            // Frames since the last manual step set the pace. A gap of 0 means the coroutine never
            // yields and sends every remaining step in this frame.
            this.destroyDiff = Time.frameCount - lastDestroyPhaseFrame;
            autoDestroyCoroutine = StartCoroutine(AutoDestroy());
        }

        IEnumerator AutoDestroy()
        {
            // Example: OnDestroyPhase(4) at frame 100 and OnStartAutoDestroy at frame 103 give
            // destroyDiff 3. StartCoroutine runs the first pass at once and sends (5, 1). It then
            // yields WaitForFrame(3) before each further step, up to (30, 1), for 26 calls in all.
            while(lastDestroyIndex < 30)
            {
                lastDestroyIndex++;
                destroyPhaseEvent(lastDestroyIndex * dir, dir);
                if(destroyDiff > 0)
                {
                    yield return new WaitForFrame(destroyDiff);
                }
            }
        }

        public void RegisterGravityCheckPhaseEvent(Action<int, int> gravityCheckPhaseEvent)
        {
            this.gravityCheckPhaseEvent = gravityCheckPhaseEvent;
        }

        public void OnGravityCheckPhase(int index)
        {
            this.lastGravityCheckPhaseFrame = Time.frameCount;
            this.lastGravityCheckIndex = index;
            gravityCheckPhaseEvent(index * dir, dir);
        }

        public void OnStartAutoGravityCheck()
        {
            this.gravityCheckDiff = Time.frameCount - lastGravityCheckPhaseFrame;
            autoGravityCheckCoroutine = StartCoroutine(AutoGravityCheck());
        }

        IEnumerator AutoGravityCheck()
        {
            while(lastGravityCheckIndex < 30)
            {
                lastGravityCheckIndex++;
                gravityCheckPhaseEvent(lastGravityCheckIndex * dir, dir);
                if(gravityCheckDiff > 0)
                {
                    yield return new WaitForFrame(gravityCheckDiff);
                }
            }
        }

        /// <summary>
        /// Sends synchronously the steps a stopped coroutine had not reached, so handlers still
        /// receive indexes up to 30. StopAllCoroutines in OnAnimationComplete leaves these fields
        /// set, so a later disable still completes the sequence.
        /// </summary>
        void OnDisable()
        {
            if(autoDestroyCoroutine != null)
            {
                StopCoroutine(autoDestroyCoroutine);
                autoDestroyCoroutine = null;
                while(lastDestroyIndex < 30)
                {
                    lastDestroyIndex++;
                    destroyPhaseEvent(lastDestroyIndex * dir, dir);
                }
            }
            if(autoGravityCheckCoroutine != null)
            {
                StopCoroutine(autoGravityCheckCoroutine);
                autoGravityCheckCoroutine = null;
                while(lastGravityCheckIndex < 30)
                {
                    lastGravityCheckIndex++;
                    gravityCheckPhaseEvent(lastGravityCheckIndex * dir, dir);
                }
            }
        }
    }
}
