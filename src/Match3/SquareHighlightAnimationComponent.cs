/*
 * Square highlight helper. It mirrors AnimationCompleteComponent's completion callback but derives
 * directly from MonoBehaviour. On each enable it drops the callback and picks its sprite from the
 * board sprites.
 */
using System;
using UnityEngine;
using Zenject;

namespace Match3
{
    public class SquareHighlightAnimationComponent : MonoBehaviour
    {
        public SpriteRenderer spriteRenderer;
        private Action animationCompleteEvent;

        private void OnEnable()
        {
            ClearEvents();
            // DebugManager.Instance must exist and the returned sprites must hold at least seven
            // entries, or enabling throws.
            spriteRenderer.sprite = DebugManager.Instance.GetSelectedBoardSprites()[6];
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
            // Null-conditional, so completing without a registered callback only stops coroutines.
            animationCompleteEvent?.Invoke();
            StopAllCoroutines();
        }
    }
}
