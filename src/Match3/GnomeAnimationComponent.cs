/*
 * Adds a start-tween callback to the animation-complete component. OnStartTween calls it without a
 * null check, so a callback must be registered before that event fires.
 */
namespace Match3{
  using System;
  using UnityEngine;

  public class GnomeAnimationComponent : AnimationCompleteComponent {
    private Action startTweenEvent;

    public override void ClearEvents() {
      base.ClearEvents();
      startTweenEvent = null;
    }

    public void RegisterStartTweenEvent(Action startTweenEvent) {
      this.startTweenEvent = startTweenEvent;
    }

    public void OnStartTween() {
      startTweenEvent();
    }
  }
}
