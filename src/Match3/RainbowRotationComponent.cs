/*
 * Keeps the assigned Animator running only while this component is enabled, switching it off when
 * disabled.
 */
using UnityEngine;

namespace Match3
{
    public class RainbowRotationComponent : MonoBehaviour
    {
        public Animator animator;
        private void OnEnable()
        {
            animator.enabled = true;
        }

        void OnDisable()
        {
            animator.enabled = false;
        }
    }
}
