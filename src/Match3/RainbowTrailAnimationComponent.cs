/*
 * Inspector settings for a rainbow trail: its TrailRenderer, a velocity, a random delay range and
 * a destroy delay.
 */
using DG.Tweening;
using UnityEngine;

namespace Match3
{
    public class RainbowTrailAnimationComponent : MonoBehaviour
    {
        public TrailRenderer trailRenderer;
        public float trailVelocity = 10;
        public float randomDelayMin = 0.1f;
        public float randomDelayMax = 1;
        public float destroyDelay = 0.5f;
    }
}
