/*
 * Exposes the merge effect's Animator and turns listed particle systems; RotateParticles sets each
 * start rotation in radians, so 45 degrees becomes about 0.785.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Match3
{
    public class DropMergeAnimationComponent : AnimationCompleteComponent
    {
        public Animator animator;
        public List<ParticleSystem> particleSystemsToRotate = new List<ParticleSystem>();

        public void RotateParticles(int degree)
        {
            foreach(var p in particleSystemsToRotate)
            {
                var mainModule = p.main;
                mainModule.startRotation = degree * Mathf.PI / 180;
            }
        }
    }
}
