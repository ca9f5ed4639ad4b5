/*
 * Handles a square's shine highlight and its clicks during normal play. AnimateShine spawns a
 * pooled highlight object on the first call and reuses it while its fade runs, and the fade's
 * completion despawns it. A click on a valid position applies the selected hammer or rainbow
 * hammer where the tutorial allows, or plays the matching not-usable tween. Clear stops any
 * running highlight and returns its object to the pool.
 */
using DG.Tweening;
using UnityEngine;

namespace Match3
{
    public class SquareView:MonoBehaviour
    {
        public SquareDebugView squareDebugView;
        public BoxCollider boxCollider;

        public GameObject highlightAnimationPrefab;

        private Sequence highlightSequence;
        private GameObject highlightObj;

        private SquareModel model;

        public void SetSquare(SquareModel model)
        {
            this.model = model;
        }

        public void AnimateShine()
        {
            // A null sequence means no highlight object is alive, so one is spawned. Otherwise the
            // old sequence is killed without completing, which skips its OnComplete and keeps the
            // object for reuse.
            if (highlightSequence == null)
            {
                highlightObj = TrashMan.spawn(highlightAnimationPrefab, transform.position, Quaternion.identity);
                highlightObj.transform.SetParent(BoardManager.Instance.animationsRoot);
            }
            else
            {
                highlightSequence.Kill(false);
            }

            var rend = highlightObj.GetComponent<SpriteRenderer>();
            // Fades in over 0.5 s with OutCubic and then out over 0.5 s with InCubic, for 1 s in
            // total.
            highlightSequence = DOTween.Sequence().
                Append(rend.DOFade(1.0f, 0.5f).SetEase(Ease.OutCubic)).
                Append(rend.DOFade(0.0f, 0.5f).SetEase(Ease.InCubic))
                .OnComplete(() => {
                    TrashMan.despawn(highlightObj);
                    highlightSequence = null;
                    highlightObj = null;
                });
        }

        private void OnMouseDown()
        {
            if(!BoardManager.Instance.ValidatePosition(model.pos))
            {
                return;
            }

            // Each booster branch returns after acting, so at most one booster action happens per
            // click, and the hammer is checked first.
            if (BoosterManager.Instance.IsHammerSelected() && Match3TutorialManager.Instance.IsClickActionAllowed(model.pos))
            {
                if (BoosterManager.Instance.CanUseHammerOn(model.pos))
                {
                    BoosterManager.Instance.UseHammerOn(model.pos);
                    return;
                }
                BoosterManager.Instance.CreateHammerNotUsableTween(model.pos);
                return;
            }
            if (BoosterManager.Instance.IsRainbowHammerSelected() && Match3TutorialManager.Instance.IsClickActionAllowed(model.pos))
            {
                if (BoosterManager.Instance.CanUseRainbowHammerOn(model.pos))
                {
                    BoosterManager.Instance.UseRainbowHammerOn(model.pos);
                    return;
                }
                BoosterManager.Instance.CreateRainbowHammerNotUsableTween(model.pos);
                return;
            }
        }

        public void Clear()
        {
            if(highlightSequence != null)
            {
                // Kill(false) skips OnComplete, so the object must be despawned here instead.
                highlightSequence.Kill(false);
                highlightSequence = null;
            }

            if(highlightObj != null)
            {
                TrashMan.despawn(highlightObj);
                highlightObj = null;
            }
        }
    }
}
