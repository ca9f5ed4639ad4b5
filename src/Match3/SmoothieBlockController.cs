/*
 * Drives the smoothie block's visuals. SetModel pairs each smoothie slot and its tween copy with
 * the model's dropTypes by index. AnimateDecrease takes the first slot holding the source drop
 * type out of both lists and out of the model's dropTypes, then after 0.1 s swaps the visible item
 * for its tween copy and hands the copy to TargetManager. AnimateDestroy plays Destroy and wires
 * the fall and completion callbacks. Once destroyCalled is set, clicks no longer restart the
 * animator.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

namespace Match3
{
    public class SmoothieBlockController : BlockController
    {
        public List<SmoothieItem> smoothies = new List<SmoothieItem>();
        public List<SmoothieItem> smoothieTweenObjects = new List<SmoothieItem>();
        public Animator animator;
        public SmoothieAnimationComponent animationComponent;

        bool destroyCalled = false;

        public override void SetModel(BlockModel blockModel)
        {
            base.SetModel(blockModel);

            foreach (SmoothieItem smoothie in smoothieTweenObjects)
            {
                smoothie.gameObject.SetActive(false);
            }

            for (int i = 0; i < smoothies.Count; i++)
            {
                // Needs dropTypes and smoothieTweenObjects to be at least as long as smoothies;
                // slots holding None are hidden but still get their type set.
                smoothies[i].gameObject.SetActive(blockModel.dropTypes[i] != DropType.None);
                smoothies[i].SetItem(blockModel.dropTypes[i]);
                smoothieTweenObjects[i].SetItem(blockModel.dropTypes[i]);
            }
        }

        public override void AnimateDecrease(DropType sourceType = DropType.None)
        {
            animator.enabled = true;
            animator.Play("Decrease", -1, 0f);
            animator.Update(0f);

            // Find returns the first match, and removing it from the list means a later decrease
            // of the same type takes the next slot. A slot holding sourceType must exist, or the
            // code below has no item to work on.
            SmoothieItem smoothie = smoothies.Find(s => { return s.dropType == sourceType; });
            smoothies.Remove(smoothie);
            SmoothieItem smoothieTween = smoothieTweenObjects.Find(s => { return s.dropType == sourceType; });
            smoothieTweenObjects.Remove(smoothieTween);
            string trackerKey = AnimationTracker.Instance.RegisterAnimation(smoothie.gameObject, "SmoothieDecrease " + blockModel.durability);
            
            // List.Remove drops only the first matching entry, one per decrease; durability itself
            // is not changed here.
            blockModel.dropTypes.Remove(sourceType);

            // Reparenting detaches the tween copy, so it is not carried along when the block
            // slides away below.
            smoothieTween.transform.SetParent(BlockManager.Instance.itemTransformRoot);

            DOTween.Sequence().AppendInterval(0.1f).OnComplete(() =>
            {
                smoothie.gameObject.SetActive(false);
                smoothieTween.gameObject.SetActive(true);
                TargetManager.Instance.CreateSmoothieTween(smoothieTween);
                AnimationTracker.Instance.UnregisterAnimation(trackerKey);
            });

            animationComponent.RegisterStartHideBaseEvent(() =>
            {
                SortingLayerUtils.IncreaseAllSortingOrders(this.transform, 10000);
                // The tween copy is raised separately because it no longer sits under this
                // transform; only the block's own raise is undone when the slide ends.
                SortingLayerUtils.IncreaseAllSortingOrders(smoothieTween.transform, 10000);
                this.transform.DOMove(new Vector3(20, -10), 1f).SetRelative(true).OnComplete(() =>
                {
                    SortingLayerUtils.IncreaseAllSortingOrders(this.transform, -10000);
                });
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
