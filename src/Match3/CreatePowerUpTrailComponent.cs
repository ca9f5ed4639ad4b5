/*
 * Inspector settings for a power-up trail: its TrailRenderer, a speed, timing values and two
 * easing curves.
 */
using DG.Tweening;
using UnityEngine;
using Zenject;

namespace Match3
{
    public class CreatePowerUpTrailComponent : MonoBehaviour
    {
        public TrailRenderer trailRenderer;
        public float speed = 20;
        public float durationBetween = 0.25f;
        public float waitDuration = 1;
        public Ease yEase1 = Ease.InSine;
        public Ease yEase2 = Ease.OutSine;
    }
}
