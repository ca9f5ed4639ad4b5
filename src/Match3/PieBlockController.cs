/*
 * Drives the pie block's visuals. Animator state names are built from durability: Idle{n},
 * Decrease{n+1}-{n} and Click{n}. AnimateDestroy plays the last transition and picks a target
 * square, taking the first entry from StateManager's random power-up positions or else the pie's
 * main position, which it locks. It then wires animation events: the base slides away, the rainbow
 * arcs to the square and becomes a Rainbow drop via CreateRainbow, the pie copy goes to
 * TargetManager, and fall and completion are passed on. The destroy tracker entry stays registered
 * until the animation completes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

namespace Match3
{
    public class PieBlockController : BlockController
    {
        public Animator animator;
        public PieBlockAnimationComponent animationComponent;
        public GameObject pieTweenObject;
        public GameObject rainbowTweenObj;
        public GameObject rainbowTweenRootObj;
        public GameObject baseTweenObj;
        public GameObject powerUpCreateParticle;

        bool destroyCalled = false;
        public override void SetModel(BlockModel blockModel)
        {
            base.SetModel(blockModel);

            pieTweenObject.SetActive(false);
            rainbowTweenObj.SetActive(false);
            baseTweenObj.SetActive(false);

            animator.enabled = true;
            // Example: durability 3 plays the Idle3 state, so the animator needs a state for each
            // durability a level uses.
            animator.Play("Idle" + blockModel.durability, -1, 0f);
            animator.Update(0f);
        }

        public override void AnimateDecrease(DropType sourceType = DropType.None)
        {
            // At durability 0 nothing plays here; AnimateDestroy plays the final Decrease1-0
            // transition instead. Example: durability 2 plays Decrease3-2.
            if (blockModel.durability > 0)
            {
                animator.enabled = true;
                animator.Play("Decrease" + (blockModel.durability + 1) + "-" + blockModel.durability, -1, 0f);
                animator.Update(0f);

                string trackerKey = AnimationTracker.Instance.RegisterAnimation(this.gameObject, "PieDecrease " + blockModel.durability);

                // The tracker entry lasts only 0.2 s, not the length of the clip.
                DOTween.Sequence().AppendInterval(0.2f).OnComplete(() =>
                {
                    AnimationTracker.Instance.UnregisterAnimation(trackerKey);
                });

                animationComponent.RegisterAnimationCompleteEvent(() =>
                {
                });
            }
        }

        public override void AnimateDestroy(Action startFall, Action onComplete)
        {
            destroyCalled = true;

            animator.enabled = true;
            animator.Play("Decrease1" + "-" + 0, -1, 0f);
            animator.Update(0f);

            SquarePosition selectedSquare;
            // The first entry is taken as the rainbow's target; when the list is empty, the pie's
            // own main position is used.
            List<SquareModel> unlockedPowerUpSquares = StateManager.Instance.RandomPowerUpPositions();
            if (unlockedPowerUpSquares.Count > 0)
            {
                selectedSquare = unlockedPowerUpSquares[0].pos;
            }
            else
            {
                selectedSquare = (blockModel as PieBlockModel).mainPosition;
            }
            // The unlock in the rainbow callback rebuilds this exact lock name from mainPosition,
            // so the two strings must stay the same.
            BoardManager.Instance.LockSquare(selectedSquare, "PieBlockRainbow" + blockModel.mainPosition.ToString());

            string trackerKey = AnimationTracker.Instance.RegisterAnimation(this.gameObject, "PieDestroy");

            // The pie copy is detached before the release event fires, so it can fly independently
            // of the block.
            pieTweenObject.transform.SetParent(BlockManager.Instance.itemTransformRoot);

            animationComponent.RegisterStartHideBaseEvent(() =>
            {
                baseTweenObj.SetActive(true);
                SortingLayerUtils.IncreaseAllSortingOrders(baseTweenObj.transform, 10000);
                baseTweenObj.transform.DOMove(new Vector3(20, -10), 1f).SetRelative(true).OnComplete(() =>
                {
                    SortingLayerUtils.IncreaseAllSortingOrders(baseTweenObj.transform, -10000);
                    baseTweenObj.SetActive(false);
                });
            });

            animationComponent.RegisterRainbowReleaseEvent(() =>
            {
                rainbowTweenObj.SetActive(true);
                Vector3 rainbowTranform = BoardManager.Instance.SquarePositionToRealGlobalPosition(selectedSquare);
                // Worked example: offsets 3 and 4 give distance 5, 5^0.33 is about 1.70, and with
                // base speed 5 the flight lasts about 0.34 s; animulationSpeed is used as a
                // duration in seconds.
                float xDiff = Mathf.Abs(rainbowTweenObj.transform.position.x - rainbowTranform.x);
                float yDiff = Mathf.Abs(rainbowTweenObj.transform.position.y - rainbowTranform.y);
                float squareDist = Mathf.Sqrt(xDiff * xDiff + yDiff * yDiff);
                float distGrowFactor = Mathf.Pow(squareDist, 0.33f);
                float animulationSpeed = distGrowFactor / animationComponent.rainbowTweenBaseSpeed;

                Ease xEaseType = animationComponent.xEaseType;
                Ease yEaseType = animationComponent.yEaseType;

                // A positive difference means the rainbow starts above its target, so the mirrored
                // ease pair is used.
                if (rainbowTweenObj.transform.position.y - rainbowTranform.y > 0)
                {
                    xEaseType = animationComponent.xMirrorEaseType;
                    yEaseType = animationComponent.yMirrorEaseType;
                }

                Sequence sequence = DOTween.Sequence();
                // The inner root moves to local Y 1 - distGrowFactor/4 over two thirds of the
                // flight and back to 0 over the last third. For the example above that is about
                // 0.575, which bends the path while the outer object tweens X and Y to the target.
                sequence.Append(
                    rainbowTweenRootObj.transform.DOLocalMoveY(1f - distGrowFactor/4, animulationSpeed * 0.66f, false)
                        .SetEase(Ease.OutSine));
                sequence.Append(
                    rainbowTweenRootObj.transform.DOLocalMoveY(0f, animulationSpeed * 0.33f, false)
                        .SetEase(Ease.InSine));

                rainbowTweenObj.transform.DOMoveY(rainbowTranform.y, animulationSpeed, false).SetEase(yEaseType);
                // Only the X tween's completion finishes the flight; it runs for the same time as
                // the Y tween.
                rainbowTweenObj.transform.DOMoveX(rainbowTranform.x, animulationSpeed, false).SetEase(xEaseType).OnComplete(() =>
                {
                    // The square is unlocked before CreateRainbow locks it again under a different
                    // name.
                    BoardManager.Instance.UnlockSquare(selectedSquare, "PieBlockRainbow" + blockModel.mainPosition.ToString());
                    CreateRainbow(selectedSquare);
                    rainbowTweenObj.SetActive(false);
                });     
            });

            animationComponent.RegisterPieReleaseEvent(() =>
            {
                TargetManager.Instance.CreatePieTween(pieTweenObject);
            });

            animationComponent.RegisterStartFallEvent(() =>
            {
                startFall();
            });

            animationComponent.RegisterAnimationCompleteEvent(() =>
            {
                AnimationTracker.Instance.UnregisterAnimation(trackerKey);
                onComplete();
            });
        }

        /// <summary>
        /// Spawns the creation particle, destroys any container on the square, creates a Rainbow
        /// drop there and plays its landing from the square above. The square is then held locked
        /// for 0.5 s before gravity is checked on it.
        /// </summary>
        private void CreateRainbow(SquarePosition position)
        {
            GameObject particle = Instantiate<GameObject>(powerUpCreateParticle, BoardManager.Instance.SquarePositionToRealGlobalPosition(position), Quaternion.identity);
            particle.transform.SetParent(BoardManager.Instance.animationsRoot);

            SquareModel selectedSquareModel = BoardManager.Instance.GetSquare(position);
            ContainerManager.Instance.DestroyContainerOf(ContainerManager.Instance.RemoveContainerAt(selectedSquareModel));
            DropManager.Instance.CreateDrop(position, DropType.Rainbow, true);
            ContainerManager.Instance.GetContainerController(position).AniamteDropFallStop(position + SquarePosition.Up, position);

            BoardManager.Instance.LockSquare(position, "PieBlockRainbowAnimation");
            DOVirtual.DelayedCall(0.5f, () =>
            {
                BoardManager.Instance.UnlockSquare(position, "PieBlockRainbowAnimation");
                GravityManager.Instance.CheckSquareGravity(position);
            });
        }

        public override void AnimateClick()
        {
            // After a destroy, clicks are ignored so they cannot override the final transition;
            // otherwise the state is Click plus the durability, such as Click2.
            if (!destroyCalled)
            {
                animator.enabled = true;
                animator.Play("Click" + blockModel.durability);
                animator.Update(0f);
            }
        }
    }
}
