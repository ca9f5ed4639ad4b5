/*
 * Drives a table-cloth block's animations. SetModel sizes the view from the model and shows its
 * durability, and AnimateDecrease replays the decrease clip and refreshes the count.
 * AnimateDestroy plays the destroy clip, registers it with the animation tracker and hooks the
 * component's callbacks to the caller's fall and completion actions. Once destroy has started,
 * click feedback is suppressed.
 */
using System;
using UnityEngine;
using DG.Tweening;

namespace Match3
{
    public class TableClothBlockController : BlockController
    {
        public Animator animator;
        public TableClothAnimationComponent animationComponent;

        public Transform tweenTarget;

        private bool destroyCalled;

        public override void SetModel(BlockModel blockModel)
        {
            base.SetModel(blockModel);

            TableClothBlockView view = this.blockView as TableClothBlockView;

            var model = blockModel as TableClothBlockModel;
            view.SetView(model.width, model.heigth, blockModel.templatePositions, model.targetType);
            view.RefreshAmount(blockModel.durability);
        }

        public override void AnimateDecrease(DropType sourceType = DropType.None)
        {
            animator.enabled = true;
            // Layer -1 with normalized time 0 restarts the state from its beginning, and
            // Update(0f) applies its first frame right away.
            animator.Play("Decrease",-1,0);
                
            animator.Update(0f);

            (this.blockView as TableClothBlockView).RefreshAmount(this.blockModel.durability);
        }

        public override void AnimateDestroy(Action startFall, Action onComplete)
        {
            // Set first so that AnimateClick cannot restart the decrease clip over the destroy
            // animation.
            destroyCalled = true;

            animator.enabled = true;
            animator.Play("Destroy",-1,0);
            animator.Update(0f);

            // The tracker key includes the block's main position, and the completion callback
            // releases it.
            string trackerKey = AnimationTracker.Instance.RegisterAnimation(this.gameObject, "TableClothDestroy" + blockModel.mainPosition.ToString());

            animationComponent.RegisterStartHideBaseEvent(() =>
            {
                (this.blockView as TableClothBlockView).Animate();
            });

            animationComponent.RegisterStartFallEvent(() =>
            {
                startFall();
            });

            animationComponent.RegisterAnimationCompleteEvent(() =>
            {
                // The tracker entry is removed before matches are checked at each covered square
                // and before the caller's onComplete runs.
                AnimationTracker.Instance.UnregisterAnimation(trackerKey);

                foreach (var pos in this.blockModel.templatePositions)
                {
                    MatchManager.Instance.CheckLocalMatch(pos);
                }

                onComplete();
            });
        }

        public override void AnimateClick()
        {
            if (!destroyCalled)
            {
                animator.enabled = true;
                animator.Play("Decrease");

                animator.Update(0f);
            }
        }
    }
}
