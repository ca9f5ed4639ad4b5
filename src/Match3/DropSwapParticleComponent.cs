/*
 * Sets the start rotation of listed particle systems, converting degrees to radians, so 180
 * becomes about 3.14.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Match3
{
    public class DropSwapParticleComponent : MonoBehaviour
    {
        public List<ParticleSystem> particleSystemsToRotate = new List<ParticleSystem>();

        public void Rotate(int degree)
        {
            foreach(var p in particleSystemsToRotate)
            {
                var mainModule = p.main;
                mainModule.startRotation = degree * Mathf.PI / 180;
            }
        }
    }
}
