/*
 * Links a gnome model to its view. SetModel makes the view show the sprite for the model's type,
 * and Animate plays the Horizontal or Vertical clip on that sprite. Animate also registers the
 * caller's callback for the tween start, so SetModel must come first.
 */
namespace Match3{
  using System;
  using DG.Tweening;
  using UnityEngine;

  public class GnomeController : MonoBehaviour {
    public GnomeView gnomeView;

    private GnomeModel gnomeModel;

    private Sequence currentSequence;

    private Action immediateCompleteAnimation;
    
    public void SetModel(GnomeModel gnomeModel) {
      this.gnomeModel = gnomeModel;
      gnomeView.SetGnomeType(gnomeModel.type);
    }

    public void Animate(Action onStartTween) {
      var animator = gnomeView.activeSprite.GetComponent<Animator>();
      var scriptComp = gnomeView.activeSprite.GetComponent<GnomeAnimationComponent>();

      if (gnomeView.IsHorizontal()) {
        animator.Play("Horizontal");
      } else {
        animator.Play("Vertical");
      }

      scriptComp.RegisterStartTweenEvent(onStartTween);
    }

    public void Clear() {
    }
  }
}
