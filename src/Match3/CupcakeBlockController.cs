/*
 * Drives the cupcake block's visuals from its model. SetModel shows one cupcake object per point
 * of durability and hides every tween copy. AnimateDecrease plays the Decrease state, then after
 * 0.2 s hides one cupcake and hands its tween copy to TargetManager, keeping the AnimationTracker
 * busy until then. AnimateDestroy plays the Destroy state and wires the fall, base-hide and
 * completion callbacks into the animation component. Once destroyCalled is set, clicks no longer
 * restart the animator.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

namespace Match3
{
    public class CupcakeBlockController : BlockController
    {
        public List<GameObject> cupcakes = new List<GameObject>();
        public List<GameObject> cupcakeTweenObjects = new List<GameObject>();
        public Animator animator;
        public CupcakeAnimationComponent animationComponent;

        bool destroyCalled = false;

        public override void SetModel(BlockModel blockModel)
        {
            base.SetModel(blockModel);

            for (int i = 0; i < cupcakes.Count; i++)
            {
                // Indices below durability stay visible; for example, durability 2 shows
                // cupcakes[0] and cupcakes[1] only.
                cupcakes[i].SetActive(i < blockModel.durability);
            }

            foreach(GameObject go in cupcakeTweenObjects)
            {
                go.SetActive(false);
            }
        }

        public override void AnimateDecrease(DropType sourceType = DropType.None)
        {
            animator.enabled = true;
            // Layer -1 with normalized time 0 restarts the state from its first frame, and
            // Update(0) applies that frame immediately.
            animator.Play("Decrease", -1, 0f);
            animator.Update(0f);

            string trackerKey = AnimationTracker.Instance.RegisterAnimation(this.gameObject, "CupcakeDecrease " + blockModel.durability);

            // Indexed by the current durability. Since SetModel shows indices below durability,
            // this picks the last shown cupcake only when durability has already been lowered; for
            // example, going from 3 to 2 selects cupcakes[2].
            GameObject cupcake = cupcakes[blockModel.durability];
            GameObject cupcakeTweenObject = cupcakeTweenObjects[blockModel.durability];
            // Reparenting detaches the tween copy from the block, so it can fly on after the block
            // moves or is gone.
            cupcakeTweenObject.transform.SetParent(BlockManager.Instance.itemTransformRoot);

            DOTween.Sequence().AppendInterval(0.2f).OnComplete(() => 
            {
                cupcake.SetActive(false);
                cupcakeTweenObject.SetActive(true);
                // Lifting the sorting orders by 10000 draws the flying copy above the board.
                SortingLayerUtils.IncreaseAllSortingOrders(cupcakeTweenObject.transform, 10000);
                TargetManager.Instance.CreateCupcakeTween(cupcakeTweenObject);
                AnimationTracker.Instance.UnregisterAnimation(trackerKey);   
            });

            animationComponent.RegisterAnimationCompleteEvent(() =>
            {
            });
        }

        public override void AnimateDestroy(Action startFall, Action onComplete)
        {
            destroyCalled = true;

            animator.enabled = true;
            animator.Play("Destroy", -1, 0f);
            animator.Update(0f);

            animationComponent.RegisterStartFallEvent(() =>
            {
                startFall();
            });

            animationComponent.RegisterStartHideBaseEvent(() =>
            {
                SortingLayerUtils.IncreaseAllSortingOrders(this.transform, 10000);
                // The block slides 20 right and 10 down relative to where it is over one second,
                // and afterwards its sorting orders are lowered by the same 10000 they were raised
                // by.
                this.transform.DOMove(new Vector3(20, -10), 1f).SetRelative(true).OnComplete(() =>
                {
                    SortingLayerUtils.IncreaseAllSortingOrders(this.transform, -10000);
                });
            });

            animationComponent.RegisterAnimationCompleteEvent(() =>
            {
                onComplete();
            });

        }

        public override void AnimateClick()
        {
            // Clicks after a destroy are ignored so they cannot replace the Destroy state.
            if (!destroyCalled)
            {
                animator.enabled = true;
                animator.Play("Decrease");
                animator.Update(0f);
            }
        }
    }
}
