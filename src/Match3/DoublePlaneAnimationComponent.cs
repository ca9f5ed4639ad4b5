/*
 * Holds an inspector-tunable speed and DOTween easing for a double-plane animation.
 */
using UnityEngine;
using DG.Tweening;

namespace Match3
{
    public class DoublePlaneAnimationComponent : MonoBehaviour
    {
        public float animationSpeed = 10;
        public Ease easeType = Ease.Linear;
    }
}
