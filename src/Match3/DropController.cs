/*
 * Drives the visuals of one board drop. SetDrop binds a model to the view and resets to Idle. Each
 * Animate method plays an Animator state, registers with AnimationTracker and stores its finishing
 * work in immediateCompleteAnimation. That stored callback runs either from the animation
 * component's complete event or early from PrepareAnimation, so starting any new animation first
 * finishes the previous one and fires its callbacks. Start-fall events let nearEnd fire before a
 * clip ends, and directional effects rotate the drop while turning its sprites the opposite way so
 * the art keeps its orientation.
 */
using DG.Tweening;
using System;
using UnityEngine;

namespace Match3
{
    public class DropController : MonoBehaviour
    {
        public DropView view;
        public DropModel model;

        public Animator animator;
        /// <summary>
        /// Source of the start-fall, start-move and complete events and of the merge move easing
        /// and duration; every PrepareAnimation clears its registered events.
        /// </summary>
        public DropAnimationComponent animationComponent;

        [Header("Particle prefabs")]
        public GameObject dropDestroyParticle;
        public GameObject dropRainbowDestroyParticle;
        public GameObject dropMergeParticle;
        /// <summary>
        /// Animator of the rainbow particle that AnimateRainbowDestroyIdle attaches to this drop;
        /// it is set only from that call until the stop completion, ResetAnimation or Clear
        /// releases the particle and nulls it.
        /// </summary>
        Animator activeRainbowDestroyParticleAnimator;

        /// <summary>
        /// Finishing work of the animation now running, or null when none is pending; most closures
        /// null it before calling onComplete, so an animation started from onComplete does not run
        /// the old closure again through PrepareAnimation.
        /// </summary>
        protected Action immediateCompleteAnimation;

        /// <summary>
        /// Resetting after binding returns the drop to Idle and also finishes any animation still
        /// pending from the previous model.
        /// </summary>
        public void SetDrop(DropModel model)
        {
            this.model = model;

            // view
            view.SetDropType(model);

            // animation
            ResetAnimation();
        }

        /// <summary>
        /// Finishes without a clip: the view is hidden at once, nearEnd fires after 0.05 seconds
        /// and completion after 0.5 seconds, both on DOTween timers.
        /// </summary>
        public void ImmediateDestroy(Action nearEnd, Action onComplete)
        {
            PrepareAnimation();
            var trackerKey = AnimationTracker.Instance.RegisterAnimation(gameObject, "ImmediateDestroy");
            DOTween.Sequence().AppendInterval(0.05f).OnComplete(() =>
            {
                nearEnd();
            });
            view.gameObject.SetActive(false);
            Action complete = () =>
            {
                immediateCompleteAnimation = null;
                AnimationTracker.Instance.UnregisterAnimation(trackerKey);
                onComplete();
            };
            // Storing the closure lets PrepareAnimation or Clear finish this destroy before the
            // timer does.
            immediateCompleteAnimation = complete;
            DOTween.Sequence().AppendInterval(0.5f).OnComplete(() =>
            {
                // The identity check skips the timer when completion already ran early or another
                // animation replaced the stored callback, so the tracker is unregistered and
                // onComplete is called only once.
                if (immediateCompleteAnimation == complete)
                {
                    complete();
                }
            });
        }

        /// <summary>
        /// Plays Destroy; with particles enabled it spawns a pooled destroy particle tinted by the
        /// model type and despawns it on completion.
        /// </summary>
        public void AnimateDestroy(bool enableParticles, Action nearEnd, Action onComplete)
        {
            PrepareAnimation();
            PlayAnimation("Destroy");
            var trackerKey = AnimationTracker.Instance.RegisterAnimation(gameObject, "AnimateDestroy");
            GameObject destroyParticle = null;
            if (enableParticles)
            {
                destroyParticle = TrashMan.spawn(dropDestroyParticle, this.transform.position, Quaternion.identity);
                // Parenting to the board's animation root means resets of this drop's local
                // transform do not move the particle.
                destroyParticle.transform.SetParent(BoardManager.Instance.animationsRoot);
                destroyParticle.GetComponent<DropColorParticleComponent>().SetColor(model.type);
            }
            // The start-fall event sets this, so completion calls nearEnd only if the clip never
            // reached that event, for example when a new animation cuts this one short.
            bool nearEndCalled = false;
            immediateCompleteAnimation = () =>
            {
                if (!nearEndCalled)
                {
                    nearEnd();
                }
                immediateCompleteAnimation = null;
                AnimationTracker.Instance.UnregisterAnimation(trackerKey);
                if (enableParticles)
                {
                    TrashMan.despawn(destroyParticle);

                }
                onComplete();
            };

            // The clip's start-fall event fires nearEnd before the clip ends; completion still
            // waits for the complete event.
            animationComponent.RegisterStartFallEvent(() =>
            {
                nearEnd();
                nearEndCalled = true;
            });
            animationComponent.RegisterAnimationCompleteEvent(() =>
            {
                immediateCompleteAnimation();
            });
        }

        /// <summary>
        /// Turns the drop by the angle of position minus bombPosition, then plays the stage's
        /// destroy state, or a shake when destroy is false. Example: an angle of 180 turns the drop
        /// 90 degrees and its sprites -90, while an angle of 90 leaves both unrotated.
        /// </summary>
        public void AnimateBombStageDestroy(int stage, bool destroy, SquarePosition bombPosition, SquarePosition position, Action nearEnd, Action onComplete)
        {
            PrepareAnimation();
            var diffPos = position - bombPosition;
            // angle of rotation in degrees clockwise
            var degree = diffPos.Angle();
            var trackerKey = AnimationTracker.Instance.RegisterAnimation(gameObject, "AnimateBombDestroy");
            {
                // rotate object
                transform.Rotate(0, 0, degree - 90);

                // rotate sprite to prevent animation from being rotated 
                view.RotateSprites(90 - degree);
            }

            if (destroy)
            {
                // Stages 1, 2 and 3 each pick a state; for any other stage no new state is played
                // after PrepareAnimation.
                if (stage == 1)
                {
                    PlayAnimation("BombFirstStageDestroy");
                }
                else if (stage == 2)
                {
                    PlayAnimation("BombSecondStageDestroy");
                }
                else if (stage == 3)
                {
                    PlayAnimation("BombThirdStageDestroy");
                }
            }
            else
            {
                PlayAnimation("BombThirdStageShake");
            }
            bool nearEndCalled = false;
            immediateCompleteAnimation = () =>
            {
                if (!nearEndCalled)
                {
                    nearEnd();
                }
                immediateCompleteAnimation = null;
                AnimationTracker.Instance.UnregisterAnimation(trackerKey);
                {
                    // Undoing the rotation here leaves the drop upright before onComplete runs,
                    // without waiting for the next PrepareAnimation.
                    transform.localRotation = Quaternion.identity;
                    view.RotateSprites(0);
                }
                onComplete();

                if (!destroy)
                {
                    // Only the shake path returns to Idle; because the stored callback is already
                    // null, the nested PrepareAnimation does not run this closure again.
                    ResetAnimation();
                }
            };

            animationComponent.RegisterStartFallEvent(() =>
            {
                nearEnd();
                nearEndCalled = true;
            });
            animationComponent.RegisterAnimationCompleteEvent(() =>
            {
                immediateCompleteAnimation();
            });
        }

        /// <summary>
        /// Plays RainbowRainbowDestroy with the same nearEnd and completion flow as AnimateDestroy,
        /// then unrotates the drop and returns it to Idle after onComplete.
        /// </summary>
        public void AnimateRainbowRainbowDestroy(SquarePosition comboPosition, SquarePosition position, Action nearEnd, Action onComplete)
        {
            PrepareAnimation();
            var trackerKey = AnimationTracker.Instance.RegisterAnimation(gameObject, "AnimateRainbowRainbowDestroy");
            PlayAnimation("RainbowRainbowDestroy");
            bool nearEndCalled = false;
            immediateCompleteAnimation = () =>
            {
                if (!nearEndCalled)
                {
                    nearEnd();
                }
                immediateCompleteAnimation = null;
                AnimationTracker.Instance.UnregisterAnimation(trackerKey);
                {
                    transform.localRotation = Quaternion.identity;
                    view.RotateSprites(0);
                }
                onComplete();

                ResetAnimation();
            };

            animationComponent.RegisterStartFallEvent(() =>
            {
                nearEnd();
                nearEndCalled = true;
            });
            animationComponent.RegisterAnimationCompleteEvent(() =>
            {
                immediateCompleteAnimation();
            });
        }

        /// <summary>
        /// Direction comes from the signs of the differences: row 0 with a positive column keeps 0
        /// degrees, row 0 otherwise turns 180, a positive row turns 90 and a negative row -90, each
        /// with the opposite sprite turn. Example: diffCol -3 and diffRow 0 turn the drop 180 and
        /// its sprites -180.
        /// </summary>
        public void AnimateFireworkDestroy(int diffCol, int diffRow, Action nearEnd, Action onComplete)
        {
            PrepareAnimation();
            var trackerKey = AnimationTracker.Instance.RegisterAnimation(gameObject, "AnimateFireworkDestroy");
            PlayAnimation("FireworkDestroy");

            if (diffRow == 0)
            {
                if (diffCol > 0)
                {
                    // keep zero rotation
                }
                else
                {
                    transform.Rotate(0, 0, 180);
                    view.RotateSprites(-180);
                }
            }
            else
            {
                if (diffRow > 0)
                {
                    transform.Rotate(0, 0, 90);
                    view.RotateSprites(-90);
                }
                else
                {
                    transform.Rotate(0, 0, -90);
                    view.RotateSprites(90);
                }
            }
            bool nearEndCalled = false;
            immediateCompleteAnimation = () =>
            {
                if (!nearEndCalled)
                {
                    nearEnd();
                }
                immediateCompleteAnimation = null;
                AnimationTracker.Instance.UnregisterAnimation(trackerKey);
                onComplete();
            };

            animationComponent.RegisterStartFallEvent(() =>
            {
                nearEnd();
                nearEndCalled = true;
            });
            animationComponent.RegisterAnimationCompleteEvent(() =>
            {
                immediateCompleteAnimation();
            });
        }

        /// <summary>
        /// Starts the rainbow state and attaches a pooled rainbow particle as a child, keeping its
        /// Animator for the stop call. PrepareAnimation does not touch this particle, so it
        /// survives into AnimateRainbowDestroyStop; no tracker entry or completion is stored here.
        /// </summary>
        public void AnimateRainbowDestroyIdle()
        {
            PrepareAnimation();
            PlayAnimation("RainbowIdle");

            var particle = TrashMan.spawn(dropRainbowDestroyParticle, transform.position, Quaternion.identity);
            particle.transform.SetParent(transform);
            activeRainbowDestroyParticleAnimator = particle.GetComponent<Animator>();
        }

        /// <summary>
        /// Needs a prior AnimateRainbowDestroyIdle, since it plays Stop on the stored particle
        /// Animator; Update(0) applies that state in this same frame.
        /// </summary>
        public void AnimateRainbowDestroyStop(Action nearEnd, Action onComplete)
        {
            PrepareAnimation();
            var trackerKey = AnimationTracker.Instance.RegisterAnimation(gameObject, "AnimateRainbowDestroyStop");
            PlayAnimation("RainbowStop");
            activeRainbowDestroyParticleAnimator.Play("Stop");
            activeRainbowDestroyParticleAnimator.Update(0);
            bool nearEndCalled = false;
            immediateCompleteAnimation = () =>
            {
                if (!nearEndCalled)
                {
                    nearEnd();
                }
                immediateCompleteAnimation = null;
                AnimationTracker.Instance.UnregisterAnimation(trackerKey);
                // This path destroys the particle object, and the field is nulled so
                // ResetAnimation and Clear do not despawn it again.
                Destroy(activeRainbowDestroyParticleAnimator.gameObject);
                activeRainbowDestroyParticleAnimator = null;
                onComplete();
            };

            animationComponent.RegisterStartFallEvent(() =>
            {
                nearEnd();
                nearEndCalled = true;
            });
            animationComponent.RegisterAnimationCompleteEvent(() =>
            {
                immediateCompleteAnimation();
            });
        }

        /// <summary>
        /// Plays Born or Born_Generator with no caller callbacks; completion only unregisters the
        /// tracker and returns the drop to Idle.
        /// </summary>
        public void AnimateBorn(bool isGeneratorSpawn)
        {
            PrepareAnimation();
            var trackerKey = AnimationTracker.Instance.RegisterAnimation(gameObject, "AnimateBorn");
            if (isGeneratorSpawn)
            {
                PlayAnimation("Born_Generator");
            }
            else
            {
                PlayAnimation("Born");
            }
            immediateCompleteAnimation = () =>
            {
                immediateCompleteAnimation = null;
                AnimationTracker.Instance.UnregisterAnimation(trackerKey);
                ResetAnimation();
            };

            animationComponent.RegisterAnimationCompleteEvent(() =>
            {
                immediateCompleteAnimation();
            });
        }

        /// <summary>
        /// Points the hint toward the swap target: Right keeps 0 degrees, Left turns 180, Up 90 and
        /// Down -90, with the sprites turned the opposite way; any other difference leaves the drop
        /// unrotated.
        /// </summary>
        public void AnimateHintPrimary(SquarePosition from, SquarePosition to)
        {
            PrepareAnimation();
            PlayAnimation("TipPrimary");
            var diffPos = to - from;
            if (diffPos.Equals(SquarePosition.Right))
            {
                // keep zero rotation
            }
            else if (diffPos.Equals(SquarePosition.Left))
            {
                transform.Rotate(0, 0, 180);
                view.RotateSprites(-180);
            }
            else if (diffPos.Equals(SquarePosition.Up))
            {
                transform.Rotate(0, 0, 90);
                view.RotateSprites(-90);
            }
            else if (diffPos.Equals(SquarePosition.Down))
            {
                transform.Rotate(0, 0, -90);
                view.RotateSprites(90);
            }

            // Moves every sorting layer under this drop to Match3.Swap for the hint. No complete
            // event is registered, so the saved layers are restored only when the next
            // PrepareAnimation or Clear runs the stored callback.
            var previousLayers = SortingLayerUtils.ChangeAllLayerNames(transform, "Match3.Swap");
            immediateCompleteAnimation = () =>
            {
                SortingLayerUtils.ApplyPreviousLayers(previousLayers);
            };
        }

        /// <summary>
        /// These hint and shuffle calls only reset and play a state, with no tracker entry or
        /// completion, so each one ends when the next animation starts.
        /// </summary>
        public void AnimateHintSecondary()
        {
            PrepareAnimation();
            PlayAnimation("TipSecondary");
        }

        public void AnimateHintTap()
        {
            PrepareAnimation();
            PlayAnimation("TipTap");
        }

        public void AnimateShuffleStart()
        {
            PrepareAnimation();
            PlayAnimation("ShuffleStart");
        }

        public void AnimateShuffleEnd()
        {
            PrepareAnimation();
            PlayAnimation("ShuffleEnd");
        }

        /// <summary>
        /// Plays a merge state on the drop and on a pooled merge particle together. The state comes
        /// from from and to: the same square gives PowerUp or Primary, a straight offset gives
        /// SecondaryLinear and a diagonal offset gives SecondaryCross.
        /// </summary>
        public void AnimateCreatePowerUp(SquarePosition from, SquarePosition to, Action onComplete)
        {
            PrepareAnimation();
            var trackerKey = AnimationTracker.Instance.RegisterAnimation(gameObject, "AnimateCreatePowerUp");
            // World positions are read only to get the offset target minus pos, which the
            // start-move event applies as a relative move.
            var pos = (Vector3)BoardManager.Instance.SquarePositionToRealGlobalPosition(from);
            var target = (Vector3)BoardManager.Instance.SquarePositionToRealGlobalPosition(to);
            var diffPos = to - from;

            var particle = TrashMan.spawn(dropMergeParticle, this.transform.position, Quaternion.identity);
            var particleComponent = particle.GetComponent<DropMergeAnimationComponent>();
            particleComponent.transform.SetParent(BoardManager.Instance.animationsRoot);
            particleComponent.transform.localRotation = Quaternion.identity;
            // Rotation starts at zero so a reused pooled particle keeps no rotation from an
            // earlier use.
            particleComponent.RotateParticles(0);

            var animName = string.Empty;
            if (from.Equals(to))
            {
                if (PowerUpManager.Instance.IsPowerUp(from))
                {
                    animName = "PowerUp";
                }
                else
                {
                    animName = "Primary";
                }
            }
            else
            {
                if (diffPos.row == 0)
                {
                    animName = "SecondaryLinear";
                    // Example: col +2 keeps 0 degrees, while col -1 turns the drop 180, the
                    // particle transform -180 and the particle start rotation 180.
                    if (diffPos.col >= 1)
                    {
                        // keep zero rotation
                    }
                    else
                    {
                        transform.Rotate(0, 0, 180);
                        view.RotateSprites(-180);
                        particleComponent.transform.Rotate(0, 0, -180);
                        particleComponent.RotateParticles(180);
                    }
                }
                else
                {
                    if (diffPos.col == 0)
                    {
                        animName = "SecondaryLinear";
                        if (diffPos.row >= 1)
                        {
                            transform.Rotate(0, 0, 90);
                            view.RotateSprites(-90);
                            particleComponent.transform.Rotate(0, 0, +90);
                            particleComponent.RotateParticles(-90);
                        }
                        else
                        {
                            transform.Rotate(0, 0, -90);
                            view.RotateSprites(+90);
                            particleComponent.transform.Rotate(0, 0, -90);
                            particleComponent.RotateParticles(90);
                        }
                    }
                    else
                    {
                        // Diagonals turn the drop in 90-degree steps but the particles in
                        // 45-degree steps. With col and row both positive the drop turns 90 and
                        // the particles 45; col positive and row negative give 0 and -45; both
                        // negative give -90 and -135; col negative and row positive give 180 and
                        // 135.
                        animName = "SecondaryCross";
                        if (diffPos.col > 0 && diffPos.row > 0)
                        {
                            transform.Rotate(0, 0, 90);
                            view.RotateSprites(-90);
                            particleComponent.transform.Rotate(0, 0, +45);
                            particleComponent.RotateParticles(-45);
                        }
                        else if (diffPos.col > 0 && diffPos.row < 0)
                        {
                            particleComponent.transform.Rotate(0, 0, -45);
                            particleComponent.RotateParticles(45);
                        }
                        else if (diffPos.col < 0 && diffPos.row < 0)
                        {
                            transform.Rotate(0, 0, -90);
                            view.RotateSprites(+90);
                            particleComponent.transform.Rotate(0, 0, -135);
                            particleComponent.RotateParticles(135);
                        }
                        else if (diffPos.col < 0 && diffPos.row > 0)
                        {
                            transform.Rotate(0, 0, 180);
                            view.RotateSprites(-180);
                            particleComponent.transform.Rotate(0, 0, +135);
                            particleComponent.RotateParticles(-135);
                        }
                    }
                }
            }
            PlayAnimation(animName);
            // Playing the same state name on the particle from time 0, followed by Update(0),
            // keeps it in step with the drop's clip.
            particleComponent.animator.Play(animName, -1, 0);
            particleComponent.animator.Update(0);

            // Easing and duration are read now, so the move uses the values in place when the
            // animation starts.
            var easeType = animationComponent.mergeMoveEaseType;
            var animationTime = animationComponent.mergeMoveDuration;

            immediateCompleteAnimation = () =>
            {
                immediateCompleteAnimation = null;
                AnimationTracker.Instance.UnregisterAnimation(trackerKey);
                // Killing the tweens stops a move still running when completion comes early,
                // before the particle goes back to the pool.
                transform.DOKill();
                particleComponent.transform.DOKill();
                TrashMan.despawn(particleComponent.gameObject);

                onComplete();
            };
            // The clip's start-move event launches both moves together; if that event never fires,
            // the drop and the particle stay in place.
            animationComponent.RegisterStartMoveEvent(() =>
            {
                // move to target
                transform.DOMove(target - pos, animationTime).SetRelative().SetEase(easeType);
                particleComponent.transform.DOMove(target - pos, animationTime).SetRelative().SetEase(easeType);
            });
            animationComponent.RegisterAnimationCompleteEvent(() =>
            {
                immediateCompleteAnimation();
            });
        }

        /// <summary>
        /// Plays PowerUp or PowerUpFast; unlike the destroy methods, completion unregisters the
        /// tracker before calling nearEnd, and then returns the drop to Idle after onComplete.
        /// </summary>
        public void AnimateSpawnPowerUp(SquarePosition pos, bool isFast, Action nearEnd, Action onComplete)
        {
            PrepareAnimation();
            var trackerKey = AnimationTracker.Instance.RegisterAnimation(gameObject, "AnimateSpawnPowerUp");

            if (isFast)
            {
                PlayAnimation("PowerUpFast");
            }
            else
            {
                PlayAnimation("PowerUp");
            }
            bool nearEndCalled = false;
            immediateCompleteAnimation = () =>
            {
                immediateCompleteAnimation = null;
                AnimationTracker.Instance.UnregisterAnimation(trackerKey);
                if (!nearEndCalled)
                {
                    nearEnd();
                }
                onComplete();

                ResetAnimation();
            };

            animationComponent.RegisterStartFallEvent(() =>
            {
                nearEnd();
                nearEndCalled = true;
            });
            animationComponent.RegisterAnimationCompleteEvent(() =>
            {
                immediateCompleteAnimation();
            });
        }

        // freeze and continue
        public void FreezeAnimation()
        {
            PrepareAnimation();
            animator.enabled = true;
            // Freeze is played directly, without the Idle step that PlayAnimation takes first.
            animator.Play("Freeze");
            animator.Update(0);
        }

        public void ContinueIdle()
        {
            // Only a drop currently in Freeze on layer 0 resumes Idle; any other state keeps
            // running.
            if (animator.GetCurrentAnimatorStateInfo(0).IsName("Freeze"))
            {
                PrepareAnimation();
                animator.enabled = true;
                animator.Play("Idle", -1, 0);
                animator.Update(0);
            }
        }


        // animations
        public void PlayAnimation(string name)
        {
            // Idle is evaluated first so its pose is applied before the requested state starts
            // from its first frame; each Update(0) makes a state take effect in this frame instead
            // of at the next animator tick.
            animator.enabled = true;
            animator.Play("Idle", -1, 0);
            animator.Update(0);
            animator.Play(name, -1, 0);
            animator.Update(0);
        }

        // base animation 
        protected void PrepareAnimation()
        {
            // this fixes the issue if we try to play another animation, while one is playing
            // the most notable issue:
            // drop is destroyed by matching, after that move back by shifting
            // result - while drop fire works with animation, wrong interface is used
            if (immediateCompleteAnimation != null)
            {
                // Runs the pending completion synchronously, so the previous caller's onComplete
                // fires before this animation sets up.
                immediateCompleteAnimation();
            }

            // Dropping the old registrations stops a late event from the previous clip from
            // reaching the new callbacks.
            animationComponent.ClearEvents();
            // Resetting the local transform undoes any rotation, scale or move left by the
            // previous animation, including a merge move cut short.
            transform.localRotation = Quaternion.identity;
            transform.localScale = Vector3.one;
            transform.localPosition = Vector3.zero;
            view.ResetSpriteRotations();
        }

        /// <summary>
        /// Finishes any pending animation, returns to Idle at time 0 and despawns a leftover
        /// rainbow particle.
        /// </summary>
        public void ResetAnimation()
        {
            PrepareAnimation();
            animator.enabled = true;
            animator.Play("Idle", -1, 0);
            animator.Update(0);
            if (activeRainbowDestroyParticleAnimator != null)
            {
                TrashMan.despawn(activeRainbowDestroyParticleAnimator.gameObject);
                activeRainbowDestroyParticleAnimator = null;
            }
        }

        /// <summary>
        /// Finishes the pending animation and frees the rainbow particle without replaying Idle or
        /// resetting the transform.
        /// </summary>
        public void Clear()
        {
            if (immediateCompleteAnimation != null)
            {
                immediateCompleteAnimation();
            }
            if (activeRainbowDestroyParticleAnimator != null)
            {
                TrashMan.despawn(activeRainbowDestroyParticleAnimator.gameObject);
                activeRainbowDestroyParticleAnimator = null;
            }
        }
    }
}
