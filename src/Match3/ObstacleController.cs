/*
 * Runs one obstacle's board animations and the bookkeeping tied to them. Animate wires three
 * callbacks into the animation component: nearEnd at the sprite-change event, startFall at the
 * fall event, and onComplete at the end, with immediateCompleteAnimation holding the finishing
 * step. Any new animation first runs a pending finishing step through PrepareAnimation, so an
 * interrupted animation still delivers nearEnd and onComplete. AnimateDestroy and AnimateDecrease
 * build on Animate to lock squares, update targets and containers, and trigger matches and
 * gravity.
 */
using System;
using UnityEngine;

namespace Match3
{
    public class ObstacleController : MonoBehaviour
    {
        public ObstacleView obstacleView;
        public ObstacleAnimationComponent animationComponent;
        public Animator animator;

        protected ObstacleModel obstacleModel;
        /// <summary>
        /// Finishing step of the animation in progress, or null when none is pending.
        /// </summary>
        private Action immediateCompleteAnimation;

        static Action cachedAction;
        private float lastHitTime = 1f;

        public void SetModel(ObstacleModel obstacleModel)
        {
            this.obstacleModel = obstacleModel;

            obstacleView.SetModel(obstacleModel);
        }

        public void UpdateView()
        {
            obstacleView.SetObstacleType(obstacleModel.type);
        }

        public void SetOrderLayer(SquarePosition position)
        {
            // BL2TR order is col + width times row + baseSortingOrder: on a width 9 board, row 2
            // col 3 with base 100 gives 121. TL2BR uses height minus row instead, so with height 9
            // the same square gives 3 + 63 + 100 = 166. With neither flag set the view's order is
            // left alone.
            if (obstacleModel.enableCumulativeLayerOrderBL2TR)
            {
                obstacleView.SetOrderLayer(position.col + ServiceProvider.Instance.LevelManager.currentLevel.width * position.row + obstacleView.baseSortingOrder);
            }
            else if (obstacleModel.enableCumulativeLayerOrderTL2BR)
            {
                obstacleView.SetOrderLayer(position.col + ServiceProvider.Instance.LevelManager.currentLevel.width *
                                           (ServiceProvider.Instance.LevelManager.currentLevel.height -
                                            position.row) + obstacleView.baseSortingOrder);
            }
        }

        public virtual void AnimateDestroy(SquarePosition position)
        {
            // Stays -1 unless the container below is removed; the onComplete lambda captures the
            // variable itself, so it reads the id assigned further down.
            int rightContainerId = -1;

            var square = BoardManager.Instance.GetSquare(position);
            // This lock key must match the one passed to UnlockSquare inside nearEnd exactly.
            BoardManager.Instance.LockSquare(position, position+" ObstacleRemove");
            transform.SetParent(BoardManager.Instance.animationsRoot);

            Animate(() =>
            {
                BoardManager.Instance.UnlockSquare(position, position+" ObstacleRemove");
                // Stone and ice cream targets fly as drop tweens, candles as candle tweens; any
                // other target is counted at once by one.
                var type = ObstacleManager.Instance.GetTargetTypeForObstacle(obstacleModel.type);
                if (type == TargetType.Stone || type == TargetType.IceCream || type == TargetType.IceCreamSpecial)
                {
                    TargetManager.Instance.CreateDropTween(position, type, 0.0f, 0.0f);
                }
                else if (type == TargetType.Candle)
                {
                    TargetManager.Instance.CreateCandleTween(position, type, 0.0f, 0.0f);
                }
                else
                {
                    TargetManager.Instance.AddToTarget(type, 1);
                }

                // When the last honey layer goes and a drop is under it, the honey borders are
                // refreshed; an almond drop is also destroyed, its object, when non-null, sent to
                // a target tween and gravity rechecked in the last callback.
                if (obstacleModel.type == ObstacleType.Honey1 && square.HasDrop())
                {
                    ObstacleManager.Instance.honeyBordersController.UpdateBordersAt(position);
                    if (square.container.drop.type == DropType.Almond)
                    {
                        DropManager.Instance.DestroyAlmond(
                            position,
                            () =>
                            {
                            },
                            almondObj =>
                            {
                                if (almondObj != null)
                                {
                                    TargetManager.Instance.CreateAlmondTween(almondObj);
                                }
                            },
                            () =>
                            {
                                GravityManager.Instance.CheckSquareGravity(position);
                            });
                    }
                }
            }, () =>
            {
                // If no other obstacle takes priority here, or this one is movable and matchable,
                // a local match is tried first and gravity is skipped when one is found; otherwise
                // gravity is checked directly.
                if (ObstacleManager.Instance.GetPriorObstacle(position) == null ||
                (obstacleModel.isMovable && obstacleModel.allowMatch))
                {
                    if (MatchManager.Instance.CheckLocalMatch(position))
                    {
                        return;
                    }

                    GravityManager.Instance.CheckSquareGravity(position);
                }
                else
                {
                    GravityManager.Instance.CheckSquareGravity(position);
                }

            }, () =>
            {
                // Finishing: flush pending state, despawn this object through TrashMan, and
                // destroy the container removed below, or pass -1 if none was.
                Clear();
                TrashMan.despawn(gameObject);
                ContainerManager.Instance.DestroyContainerOf(rightContainerId);
            });

            // Runs right after the callbacks are registered: the model leaves the container's list
            // and the container controller's obstacleControllers, and the container itself is
            // removed once the square holds neither drop nor obstacle, otherwise its view is
            // redrawn.
            if (ContainerManager.Instance.HasContainerAt(square.pos))
            {
                square.container.RemoveObstacleModel(obstacleModel);
                ContainerManager.Instance.GetContainerController(position).obstacleControllers.Remove(obstacleModel);
                if (!square.HasDrop() && !square.HasObstacle())
                {
                    rightContainerId = ContainerManager.Instance.RemoveContainerAt(square);
                }
                else
                {
                    ContainerManager.Instance.GetContainerController(square).containerView.UpdateView();
                }
            }
            GnomeManager.Instance.CheckGnomeView(position);
        }

        public virtual void AnimateDecrease(SquarePosition position)
        {
            // nearEnd refreshes the container view and lets a movable obstacle fall; onComplete
            // retries a local match only for obstacles that are both movable and matchable.
            Animate(
                () =>
                {
                    var square = BoardManager.Instance.GetSquare(position);
                    var containerController = ContainerManager.Instance.GetContainerController(square);
                    if (containerController != null)
                    {
                        containerController.containerView.UpdateView();
                    }

                    if (obstacleModel.isMovable)
                    {
                        GravityManager.Instance.CheckSquareGravity(position);
                    }

                },
                () =>
                {
                },
                () =>
                {
                    if (obstacleModel.isMovable && obstacleModel.allowMatch)
                    {
                        MatchManager.Instance.CheckLocalMatch(position);
                    }
                });
        }

        public virtual void Animate(Action nearEnd, Action startFall, Action onComplete)
        {
            // Passing string.Empty plays the state named exactly after the type, e.g. Box2.
            Animate(nearEnd, startFall, onComplete, string.Empty);
        }

        public virtual void Animate(Action nearEnd, Action startFall, Action onComplete, string animationNamePostfix = "")
        {
            // Flushes any animation still pending so its callbacks run before this one replaces
            // them.
            PrepareAnimation();

            animator.Play(obstacleModel.type + animationNamePostfix, -1, 0.0f);
            animator.Update(0.0f);

            // Guards nearEnd so it runs once, whether fired by the sprite-change event or forced
            // by the finishing step.
            bool isNearEndCalled = false;
            string trackerKey = AnimationTracker.Instance.RegisterAnimation(gameObject, "ObstacleDestroy "+obstacleModel.type);

            animationComponent.RegisterChangeSpriteEvent(() =>
            {
                isNearEndCalled = true;
                nearEnd();
            });
            animationComponent.RegisterStartFallEvent(() => startFall());
            // Clears its own field first, so a PrepareAnimation or Clear reached from within
            // onComplete does not run it again.
            immediateCompleteAnimation = () =>
            {
                immediateCompleteAnimation = null;
                if (!isNearEndCalled)
                {
                    isNearEndCalled = true;
                    nearEnd();
                }
                animationComponent.ClearEvents();
                AnimationTracker.Instance.UnregisterAnimation(trackerKey);
                onComplete();
            };

            animationComponent.RegisterAnimationCompleteEvent(() =>
            {
                immediateCompleteAnimation();
            });
        }

        public void AnimateClick()
        {
            PrepareAnimation();
            // Click, Hint and Drop states are named type plus suffix, e.g. Box2Click; each call
            // first flushes a pending animation.
            animator.Play(obstacleModel.type.ToString() + "Click", -1, 0.0f);
            animator.Update(0.0f);
        }

        public void AnimateHint()
        {
            PrepareAnimation();
            animator.Play(obstacleModel.type.ToString() + "Hint", -1, 0.0f);
            animator.Update(0.0f);
        }

        public void AnimateIceCreamFallStop()
        {
            PrepareAnimation();
            animator.Play(obstacleModel.type.ToString() + "Drop", -1, 0.0f);
            animator.Update(0.0f);
        }

        public void FreezeAnimation()
        {
            PrepareAnimation();
            animator.Play("Freeze", -1, 0.0f);
            animator.Update(0.0f);
        }

        public void ContinueIdle()
        {
            // Only leaves the Freeze state on layer 0; any other current state is kept as it is.
            if (animator.GetCurrentAnimatorStateInfo(0).IsName("Freeze"))
            {
                PrepareAnimation();
                animator.Play(obstacleModel.type + "Idle", -1, 0);
                animator.Update(0);
            }
        }

        public void ResetAnimation()
        {
            PrepareAnimation();
            animator.Play(obstacleModel.type + "Idle", -1, 0);
            animator.Update(0);
        }

        /// <summary>
        /// Copying to a local and nulling the field before the call make the pending step run at
        /// most once, even if it starts another animation.
        /// </summary>
        protected void PrepareAnimation()
        {
            if (immediateCompleteAnimation != null)
            {
                var pendingAnimation = immediateCompleteAnimation;
                immediateCompleteAnimation = null;
                pendingAnimation();
            }
        }

        public void Clear()
        {
            if (immediateCompleteAnimation != null)
            {
                immediateCompleteAnimation();
                immediateCompleteAnimation = null;
            }
        }
    }
}
