/*
 * Base for the animation helpers. It holds one completion callback, which is dropped on every
 * enable. OnAnimationComplete runs that callback and then stops this component's coroutines.
 */
using System;
using UnityEngine;
using Zenject;

namespace Match3 {

    public class AnimationCompleteComponent : MonoBehaviour
    {
        private Action animationCompleteEvent;

        /// <summary>
        /// Calls the virtual ClearEvents, so subclass handlers are dropped as well. Register
        /// handlers only after enabling.
        /// </summary>
        private void OnEnable()
        {
            ClearEvents();
        }

        public virtual void ClearEvents()
        {
            animationCompleteEvent = null;
        }

        public void RegisterAnimationCompleteEvent(Action animationCompleteEvent)
        {
            this.animationCompleteEvent = animationCompleteEvent;
        }

        public void OnAnimationComplete()
        {
            // Null-conditional, so completing with no handler registered does nothing.
            animationCompleteEvent?.Invoke();
            StopAllCoroutines();
        }
    }
}
