/*
 * Adds a start-fall callback to the animation-complete component: OnStartFall runs it if one is
 * registered, and ClearEvents drops it.
 */
namespace Match3 {
  using UnityEngine;
  using System;

  public class GeneratorThumbnailComponent : AnimationCompleteComponent {
    private Action startFallEvent;

    public override void ClearEvents() {
      base.ClearEvents();
      startFallEvent = null;
    }

    public void RegisterStartFallEvent(Action startFallEvent) {
      this.startFallEvent = startFallEvent;
    }

    public void OnStartFall() {
      if (startFallEvent != null) {
        startFallEvent();
      }
    }
  }
}
