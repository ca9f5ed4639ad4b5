/*
 * Drives the on-board animations of one board cell's container: gravity falls along a shared fall
 * curve, shuffle moves, spawns, portal scaling, swaps, shakes, fall-stop bounces and destroy
 * hand-offs to the drop controller. Motion comes from DOTween sequences and two Animators. Most
 * animations go through PrepareAnimation first, which kills the running sequence and runs any
 * pending completion callback, so only one animation owns the container at a time. That pending
 * callback, immediateCompleteAnimation, is called either by natural completion or by the next
 * PrepareAnimation or Clear. AnimateTo also records the last fall's cells and curve position,
 * which later fall-stop and portal animations read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using DG.Tweening;

namespace Match3 {
	public class ContainerController : MonoBehaviour {
		/// <summary>
		/// Set through SetModel; the spawn, destroy and fall-stop methods read it to decide whether
		/// a drop or an obstacle gets the animation.
		/// </summary>
		[NonSerialized]
		public ContainerModel containerModel;
		[NonSerialized]
		public ContainerView containerView;
	    [NonSerialized]
	    public DropController dropController;
	    /// <summary>
	    /// Looked up by the prior obstacle in AnimateFallStop, so any coconut or ice cream obstacle
	    /// that can land here needs an entry or the indexer throws KeyNotFoundException.
	    /// </summary>
	    [NonSerialized]
	    public Dictionary<ObstacleModel, ObstacleController> obstacleControllers = new Dictionary<ObstacleModel, ObstacleController>();

	    /// <summary>
	    /// Counter-rotated against the container in the swap and shake methods, so the container's
	    /// clip moves in the wanted direction while the content keeps its own orientation.
	    /// </summary>
	    public Transform contentRoot;
	    
	    public GameObject swapParticlePrefab;
	    public GameObject singleSwapParticlePrefab;
	    
	    public ContainerAnimationComponent containerAnimationComponent;
		public Animator animator;
		public Animator fallStopAnimator;
		
		/// <summary>
		/// Sampled by key index in AnimateTo and the portal methods; the difference of curve values
		/// between two times is the distance travelled.
		/// </summary>
		public AnimationCurve fallCurve;

		[Header ("Fall Parameters")]
		public float fallAnimationReleaseTime = 0.075f;
		
		[Header ("Shuffle Parameters")]
		public float shuffleStartAnimationTime = 0.5f;
		public float shuffleEndAnimationTime = 0.5f;
		public float shuffleStartAnimationDelayFactor = 100;
		public float shuffleEndAnimationDelayFactor = 100;
		
	    /// <summary>
	    /// The DOTween sequence that owns this container's motion, or null; the shake methods
	    /// refuse to start while it is set.
	    /// </summary>
	    private Sequence currentSequence;
	    /// <summary>
	    /// Pending completion for the running animation; calling it finishes the animation's
	    /// bookkeeping at once and invokes the caller's onComplete.
	    /// </summary>
	    private Action immediateCompleteAnimation;

	    [NonSerialized]
	    public bool isMoving;

	    [NonSerialized]
	    public int lastCurveIndex;
	    
	    /// <summary>
	    /// Highest curve key index AnimateTo ends on when the fall window can be shifted back, and
	    /// the bound the portal methods clamp against.
	    /// </summary>
	    private int keyLimit = 80;

	    /// <summary>
	    /// Cells of the most recent AnimateTo, read by AnimateFallStop to pick a straight, right or
	    /// left landing bounce.
	    /// </summary>
	    private SquarePosition preFrom = SquarePosition.Self;
	    private SquarePosition preTo = SquarePosition.Self;
	    
	    private bool isSwapAnimationPlaying;

	    public void SetModel (ContainerModel containerModel) {
	        this.containerModel = containerModel;
	    }

	    /// <summary>
	    /// Moves the container one gravity step by sampling fallCurve from lastCurveIndex onward.
	    /// nearEnd fires after fallAnimationReleaseTime whatever the fall length. onComplete fires
	    /// when the move ends. matchCheck fires 0.4 s after the move's duration, or earlier if the
	    /// animation is completed early, and at most once.
	    /// </summary>
	    public void AnimateTo (GravityPath path, Action nearEnd, Action onComplete, Action matchCheck) {
            PrepareAnimation ();
            
            preFrom = path.from;
            preTo = path.to;
            
            var from = path.from;
            var to = path.to;
            
            var animationName = "AnimateTo" + from.ToString() + to.ToString();
            var trackerKey = AnimationTracker.Instance.RegisterAnimation(animationName);
            
			isMoving = true;
			
			// Runs independently of currentSequence, so killing the fall does not stop nearEnd
			// from firing.
			var releaseDelay = DOTween.Sequence()
				.AppendInterval(fallAnimationReleaseTime)
				.OnComplete(() => {
					nearEnd();
				});
			
        	currentSequence = DOTween.Sequence ();

			var initIndex = lastCurveIndex;
			float time = 0;
			
			// Rows crossed; each row uses n curve keys, 4 for a straight drop and 6 for a diagonal
			// one.
			var diff = Math.Abs(to.row - from.row);

			var n = 4;
			var normalizer = 1f;
			var localDirection = Vector3.down;

			if (to.col != from.col) {
				if (to.col - from.col > 0) {
					localDirection = (Vector3.down + Vector3.right).normalized;
				} else {
					localDirection = (Vector3.down + Vector3.left).normalized;
				}
				
				n = 6;
				// A diagonal step covers √2 cells, so the curve distance over 6 keys is scaled by
				// √2 / 1.5 ≈ 0.943.
				normalizer = Mathf.Sqrt(2) / (0.25f * n);
			}

			// Example: straight fall of 3 rows from index 10 gives 10 + 3 × 4 = 22.
			var finalIndex = initIndex + diff * n;
			
			// Shifts the window back so it ends at keyLimit, but only if the start stays
			// non-negative. Example: start 75, 3 rows gives 87, so the start becomes 75 − 7 = 68
			// and the end 80.
			if (finalIndex > keyLimit && initIndex - (finalIndex - keyLimit) >= 0) {
				initIndex -= (finalIndex - keyLimit);
				finalIndex = keyLimit;
			}

			// Subtracted from every sample so the container starts exactly at fromPosition.
			var initialValue = fallCurve.keys[initIndex].value;

			var initTime = fallCurve.keys[initIndex].time;
			var finalTime = fallCurve.keys[finalIndex].time;

			var diffTime = finalTime - initTime;
			
			time += diffTime;

			var fromPosition = (Vector3) BoardManager.Instance.SquarePositionToRealGlobalPosition(from);
			var toPosition = (Vector3) BoardManager.Instance.SquarePositionToRealGlobalPosition(to);

			currentSequence
				.Append(DOVirtual.Float(initTime, finalTime, diffTime, t => {
					// Tweens curve time linearly; the position is the curve value gained since
					// initTime, along the fall direction and scaled by normalizer.
					transform.position = (fromPosition + ((fallCurve.Evaluate(t) - initialValue) * localDirection * normalizer));
				}).SetEase(Ease.Linear));
			
			initIndex = finalIndex;
			
			lastCurveIndex = initIndex;

			// Clears immediateCompleteAnimation first, so a later PrepareAnimation cannot run
			// onComplete a second time.
			currentSequence
				.OnComplete(() => {
					immediateCompleteAnimation = null;
					currentSequence = null;
					
					AnimationTracker.Instance.UnregisterAnimation(trackerKey);
					
					isMoving = false;
					onComplete();
				});

			// Shared by the delayed sequence and the early-completion path, so matchCheck runs
			// once whichever comes first.
			var matchCheckCalled = false;
			
			var matchCheckDelay = DOTween.Sequence()
				.AppendInterval(time + 0.4f)
				.OnComplete(() => {
					if (!matchCheckCalled) {
						matchCheckCalled = true;
						matchCheck();
					}
				});

			// Used when PrepareAnimation or Clear cuts the fall short. Kill(false) skips
			// OnComplete, so this repeats its bookkeeping and also fires matchCheck right away.
			immediateCompleteAnimation = () => {
				if (!matchCheckCalled) {
					matchCheckCalled = true;
					matchCheck();
				}
				
				immediateCompleteAnimation = null;
				currentSequence = null;
				
				AnimationTracker.Instance.UnregisterAnimation(trackerKey);
				
				isMoving = false;
				onComplete();
			};
        }

		/// <summary>
		/// Waits a distance-based delay, then slides the container to the shuffle gather point and
		/// deactivates it before calling onComplete. The drop's own shuffle animation starts when
		/// the delay ends.
		/// </summary>
		public void AnimateShuffleStart(SquarePosition position, Action onComplete) {
			var diff = ShuffleManager.Instance.dropTweenTarget - transform.position;

			// Squared distance over the factor. Example: an offset of (3, 4) with factor 100 gives
			// 25 / 100 = 0.25 s, so farther containers start later.
			var time = new Vector2(Mathf.Abs(diff.x), Mathf.Abs(diff.y)).sqrMagnitude / shuffleStartAnimationDelayFactor;
			
			DOTween.Sequence()
				.AppendInterval(time)
				.Append(
					transform.DOMove(ShuffleManager.Instance.dropTweenTarget, shuffleStartAnimationTime)
						.SetEase(Ease.Linear))
				.OnComplete(() => {
					gameObject.SetActive(false);
					onComplete();
				});

			DOTween.Sequence()
				.AppendInterval(time)
				.OnComplete(() => {
					dropController.AnimateShuffleStart();
				});
		}

		/// <summary>
		/// Reverse of AnimateShuffleStart. It snaps to the gather point, keeps the drop hidden for
		/// a distance-based delay, then moves back to the cell while the drop shows again and runs
		/// its end animation.
		/// </summary>
		public void AnimateShuffleEnd(SquarePosition position, Action onComplete) {
			var target = (Vector3) BoardManager.Instance.SquarePositionToRealGlobalPosition(position);
			var diff = ShuffleManager.Instance.dropTweenTarget - target;

			var time = new Vector2(Mathf.Abs(diff.x), Mathf.Abs(diff.y)).sqrMagnitude / shuffleEndAnimationDelayFactor;

			transform.position = ShuffleManager.Instance.dropTweenTarget;
			
			DOTween.Sequence()
				.AppendInterval(time)
				.Append(
					transform.DOMove(target, shuffleEndAnimationTime)
						.SetEase(Ease.Linear))
				.OnComplete(() => {
					onComplete();
				});

			dropController.gameObject.SetActive(false);

			DOTween.Sequence()
				.AppendInterval(time)
				.OnComplete(() => {
					dropController.gameObject.SetActive(true);
					dropController.AnimateShuffleEnd();
				});
		}
		
	    /// <summary>
	    /// The generator clip plays only when both flags are true; otherwise only a bare drop with
	    /// no obstacle gets the drop's birth animation.
	    /// </summary>
	    public void AnimateSpawn(bool isGeneratorSpawn, bool isGeneratorType) {
			if (isGeneratorSpawn && isGeneratorType) {
				AnimateGeneratorSpawn();
			} else if (containerModel != null && !containerModel.HasObstacle() && containerModel.HasDrop()) {
		        dropController.AnimateBorn(isGeneratorSpawn);
			}
	    }

	    public void AnimatePortalIn() {
	        // Clamped to keyLimit − 4 so that index + 4 in AnimatePortalOut, and index + 2 here,
	        // stay within keyLimit.
	        var index = Math.Min(keyLimit - 4, lastCurveIndex);
	        var initTime = fallCurve.keys[index].time;
	        var finalTime = fallCurve.keys[index + 2].time;
            
			transform.localScale = Vector3.one;
	        
			DOTween.Sequence()
				.Append(transform.DOScale(Vector3.zero, finalTime - initTime));
	    }

	    public void AnimatePortalOut() {
	        var index = Math.Min(keyLimit - 4, lastCurveIndex);
	        var initTime = fallCurve.keys[index].time;
	        var midTime = fallCurve.keys[index + 1].time;
	        var finalTime = fallCurve.keys[index + 4].time;
	        
			transform.localScale = Vector3.zero;
	        
			// Stays invisible for one key's span, then grows back over the next three key spans.
			DOTween.Sequence()
				.AppendInterval(midTime - initTime)
				.Append(transform.DOScale(Vector3.one, finalTime - midTime));
	    }
	    
	    public void AnimateGeneratorSpawn () {
			PrepareAnimation();
            
            PlayAnimation ("GeneratorSpawn");
	    }

	    /// <summary>
	    /// Teacup-style drops reset their own animation first; the bounce clip is chosen by the
	    /// sign of the column change of the fall.
	    /// </summary>
	    public void AniamteDropFallStop(SquarePosition preFrom, SquarePosition preTo) {
			if (containerModel.HasDrop() && containerModel.drop.type == DropType.CookieAnimal1) {
				dropController.ResetAnimation();
			}

	        if (preTo.col == preFrom.col) {
		        PlayFallStopAnimation("DropFallStop");
            } else if (preTo.col - preFrom.col > 0) {
		        PlayFallStopAnimation("DropFallStopRight");
            } else {
		        PlayFallStopAnimation("DropFallStopLeft");
            }
        }

        public void AnimateIceCubeFallStop() {
	        PlayFallStopAnimation("IceCubeFallStop");
        }
        
        public void AnimateIceCubeHint() {
	        PlayFallStopAnimation("IceCubeHint");
        }

        public void AnimateIceCubeBreak() {
	        PlayFallStopAnimation("IceCubeBreak");
        }
        
        public void AnimateCoconutFallStop() {
	        PlayFallStopAnimation("CoconutFallStop");
        }
        
        public void AnimateHoneyClick() {
	        PlayFallStopAnimation("HoneyClick");
        }
        
        /// <summary>
        /// Pushes the container away from the effect point and springs it back. The offset is diff
        /// / |diff|^A / B. With the defaults A = 2.25 and B = 2, a distance of 1 gives 0.5 and a
        /// distance of 2 gives about 0.21, so nearer cells shake harder.
        /// </summary>
        public void AnimateShakeAway(SquarePosition effectPosition, SquarePosition selfPosition, ContainerShakeAwayParameters parameters, Vector3 offset) {
	        // Does nothing while any other animation or shake is running.
	        if (immediateCompleteAnimation != null || currentSequence != null) {
		        return;
	        }
	        
	        var global = (Vector3) BoardManager.Instance.SquarePositionToRealGlobalPosition(effectPosition) + offset;
	        var target = (Vector3) BoardManager.Instance.SquarePositionToRealGlobalPosition(selfPosition);

	        var diff = target - global;

	        // Starts from the exact cell position so repeated shakes do not drift.
	        transform.position = target;
	        
	        currentSequence = DOTween.Sequence()
		        .Append(transform.DOMove(target + diff / Mathf.Pow(diff.magnitude, parameters.diffParameterA) / parameters.diffParameterB, parameters.firstEaseTime).SetEase(parameters.firstEaseType))
		        .Append(transform.DOMove(target, parameters.secondEaseTime).SetEase(parameters.secondEaseType))
		        .OnComplete(() => {
			        currentSequence = null;
		        });
        }
        
        /// <summary>
        /// Same as AnimateShakeAway but displaced toward the effect point, because the offset is
        /// subtracted.
        /// </summary>
        public void AnimateShakeClose(SquarePosition effectPosition, SquarePosition selfPosition, ContainerShakeAwayParameters parameters, Vector3 offset) {
	        if (immediateCompleteAnimation != null || currentSequence != null) {
		        return;
	        }
	        
	        var global = (Vector3) BoardManager.Instance.SquarePositionToRealGlobalPosition(effectPosition) + offset;
	        var target = (Vector3) BoardManager.Instance.SquarePositionToRealGlobalPosition(selfPosition);

	        var diff = target - global;
	        
	        transform.position = target;

	        currentSequence = DOTween.Sequence()
		        .Append(transform.DOMove(target - diff / Mathf.Pow(diff.magnitude, parameters.diffParameterA) / parameters.diffParameterB, parameters.firstEaseTime).SetEase(parameters.firstEaseType))
		        .Append(transform.DOMove(target, parameters.secondEaseTime).SetEase(parameters.secondEaseType))
		        .OnComplete(() => {
			        currentSequence = null;
		        });
        }

        /// <summary>
        /// Acts only on a running shake, meaning a sequence with no pending completion callback. It
        /// drops that shake without its OnComplete and glides back to the cell in 0.25 s.
        /// </summary>
        public void CancelRainbowShakeClose(SquarePosition selfPosition) {
	        if (immediateCompleteAnimation != null || currentSequence == null) {
		        return;
	        }
	        
	        currentSequence.Kill(false);

	        var target = (Vector3) BoardManager.Instance.SquarePositionToRealGlobalPosition(selfPosition);

	        currentSequence = DOTween.Sequence()
		        .Append(transform.DOMove(target, 0.25f).SetEase(Ease.Linear))
		        .OnComplete(() => {
			        currentSequence = null;
		        });
        }
        
        /// <summary>
        /// Damped oscillation: the offset scales as |diff|^-1.5. The divisors −15, 18 and −25 move
        /// the container toward the effect, then away, then toward again with shrinking size,
        /// before it settles on the cell.
        /// </summary>
        public void AnimateShakeFireworkClose(SquarePosition effectPosition, SquarePosition selfPosition) {
	        if (immediateCompleteAnimation != null || currentSequence != null) {
		        return;
	        }
	        
	        var global = (Vector3) BoardManager.Instance.SquarePositionToRealGlobalPosition(effectPosition);
	        var target = (Vector3) BoardManager.Instance.SquarePositionToRealGlobalPosition(selfPosition);

	        var diff = target - global;
       
	        transform.position = target;
	        
	        currentSequence = DOTween.Sequence()
		        .Append(transform.DOMove(target + diff / Mathf.Pow(diff.magnitude, 2.5f) / -15, 0.25f).SetEase(Ease.OutBack))
		        .Append(transform.DOMove(target + diff / Mathf.Pow(diff.magnitude, 2.5f) / 18f, 0.2f).SetEase(Ease.OutBack))
		        .Append(transform.DOMove(target + diff / Mathf.Pow(diff.magnitude, 2.5f) / -25, 0.15f).SetEase(Ease.OutBack))
		        .Append(transform.DOMove(target, 0.15f).SetEase(Ease.InSine))
		        .OnComplete(() => {
			        currentSequence = null;
		        });
        }

	    /// <summary>
	    /// Acts only on a bare drop. If TargetManager can take the drop type, it is destroyed
	    /// immediately; otherwise the drop animates its destruction with true, which
	    /// AnimatePowerUpDestroy passes as false.
	    /// </summary>
	    public void AnimateDestroy(Action nearEnd, Action onComplete) {
		    if (containerModel != null && !containerModel.HasObstacle() && containerModel.HasDrop()) {
			    if (TargetManager.Instance.CanAdd(containerModel.drop.type)) {
				    dropController.ImmediateDestroy(nearEnd, onComplete);
			    } else {
				    dropController.AnimateDestroy(true, nearEnd, onComplete);
			    }
		    }
	    }
	    
	    public void AnimatePowerUpDestroy(Action nearEnd, Action onComplete) {
		    if (containerModel != null && !containerModel.HasObstacle() && containerModel.HasDrop()) {
			    if (TargetManager.Instance.CanAdd(containerModel.drop.type)) {
				    dropController.ImmediateDestroy(nearEnd, onComplete);
			    } else {
				    dropController.AnimateDestroy(false, nearEnd, onComplete);
			    }
		    }
	    }
	    
	    public void AnimateRainbowDestroy(Action nearEnd, Action onComplete) {
		    if (containerModel != null && !containerModel.HasObstacle() && containerModel.HasDrop()) {
			    dropController.AnimateRainbowDestroyStop(nearEnd, onComplete);
		    }
	    }
	    
	    /// <summary>
	    /// The almond path casts dropController, so when CanAdd is true the drop controller must be
	    /// an AlmondDropController.
	    /// </summary>
	    public void AnimateAlmondDestroy(Action nearEnd, Action<GameObject> onStartTween, Action onComplete) {
		    if (containerModel != null && !containerModel.HasObstacle() && containerModel.HasDrop()) {
			    if (TargetManager.Instance.CanAdd(containerModel.drop.type)) {
				    (dropController as AlmondDropController).AnimateAlmondDestroy(nearEnd, onStartTween, onComplete);
			    } else {
				    dropController.AnimateDestroy(false, nearEnd, onComplete);
			    }
		    }
	    }
	    
        /// <summary>
        /// The particle prefab points right by default; for other directions the transform is
        /// rotated, and the component's Rotate gets the opposite angle.
        /// </summary>
        public void AnimateSwapParticles(SquarePosition from, SquarePosition to) {
            var particle = Instantiate (swapParticlePrefab, transform.position, Quaternion.identity, BoardManager.Instance.animationsRoot);
            
            if ((to - from).Equals (SquarePosition.Right)) {
				// do nothing
            } else if ((to - from).Equals (SquarePosition.Left)) {
                particle.transform.Rotate (0, 0, -180);
                particle.GetComponent<DropSwapParticleComponent>().Rotate(180);
            } else if ((to - from).Equals (SquarePosition.Up)) {
                particle.transform.Rotate (0, 0, 90);
                particle.GetComponent<DropSwapParticleComponent>().Rotate(-90);
            } else if ((to - from).Equals (SquarePosition.Down)) {
                particle.transform.Rotate (0, 0, -90);
                particle.GetComponent<DropSwapParticleComponent>().Rotate(90);
            }
        }
        public void AnimateSingleSwapParticle(SquarePosition from, SquarePosition to) {
            var particle = Instantiate (singleSwapParticlePrefab, transform.position, Quaternion.identity, BoardManager.Instance.animationsRoot);
            
            if ((to - from).Equals (SquarePosition.Right)) {
				// do nothing
            } else if ((to - from).Equals (SquarePosition.Left)) {
                particle.transform.Rotate (0, 0, -180);
                particle.GetComponent<DropSwapParticleComponent>().Rotate(180);
            } else if ((to - from).Equals (SquarePosition.Up)) {
                particle.transform.Rotate (0, 0, 90);
                particle.GetComponent<DropSwapParticleComponent>().Rotate(-90);
            } else if ((to - from).Equals (SquarePosition.Down)) {
                particle.transform.Rotate (0, 0, -90);
                particle.GetComponent<DropSwapParticleComponent>().Rotate(90);
            }
        }
        
        /// <summary>
        /// Plays the swap clip of the piece the player moved. The clip is rotated to face the move
        /// and the content is counter-rotated. When the clip's complete event fires, the container
        /// snaps to the target cell, returns to Idle and restores the sorting layers before
        /// onComplete.
        /// </summary>
        public void AnimatePrimarySwap (SquarePosition from, SquarePosition to, Action onComplete) {
            PrepareAnimation ();
            
            var trackerKey = AnimationTracker.Instance.RegisterAnimation(gameObject, "AnimatePrimarySwap");
            
            // Moved to the Match3.Swap sorting layer for the swap; the previous layers are
            // restored in the completion.
            var previousLayers = SortingLayerUtils.ChangeAllLayerNames(transform, "Match3.Swap");

            isSwapAnimationPlaying = true;
            
            PlayAnimation ("SwapPrimary");
			// Registered before immediateCompleteAnimation is assigned; this is fine because the
			// event fires only after the clip ends.
			containerAnimationComponent.RegisterAnimationCompleteEvent (() => {
	            immediateCompleteAnimation();
			});

			immediateCompleteAnimation = () => {
				immediateCompleteAnimation = null;
				
				AnimationTracker.Instance.UnregisterAnimation(trackerKey);

				transform.localPosition = (Vector3) BoardManager.Instance.SquarePositionToRealLocalPosition (to);
                
				isSwapAnimationPlaying = false;
                
				PlayAnimation ("Idle");
				
				SortingLayerUtils.ApplyPreviousLayers(previousLayers);
				
				onComplete();
			};
			
            // The clip is built for a rightward move; Left, Up and Down rotate the container by
            // 180°, 90° and −90°.
            if ((to - from).Equals (SquarePosition.Right)) {
                // do nothing
            } else if ((to - from).Equals (SquarePosition.Left)) {
                transform.Rotate (0, 0, 180);
                contentRoot.Rotate (0, 0, -180);
            } else if ((to - from).Equals (SquarePosition.Up)) {
                transform.Rotate (0, 0, 90);
                contentRoot.Rotate (0, 0, -90);
            } else if ((to - from).Equals (SquarePosition.Down)) {
                transform.Rotate (0, 0, -90);
                contentRoot.Rotate (0, 0, 90);
            }
        }

        /// <summary>
        /// Like AnimatePrimarySwap but without changing sorting layers. For the same to − from,
        /// each rotation is 180° from the primary one, so this clip plays mirrored.
        /// </summary>
        public void AnimateSecondarySwap (SquarePosition from, SquarePosition to, Action onComplete) {
            PrepareAnimation ();
            
            var trackerKey = AnimationTracker.Instance.RegisterAnimation(gameObject, "AnimateSecondarySwap" + from.ToString() + to.ToString());
            
            isSwapAnimationPlaying = true;
            
            PlayAnimation ("SwapSecondary");
            
			containerAnimationComponent.RegisterAnimationCompleteEvent (() => {
	            immediateCompleteAnimation();
			});

			immediateCompleteAnimation = () => {
				immediateCompleteAnimation = null;
				
				AnimationTracker.Instance.UnregisterAnimation(trackerKey);

                transform.localPosition = (Vector3) BoardManager.Instance.SquarePositionToRealLocalPosition (to);
				
                isSwapAnimationPlaying = false;
                
                PlayAnimation ("Idle");
				
				onComplete();
			};

			if ((to - from).Equals (SquarePosition.Right)) {
                transform.Rotate (0, 0, 180);
                contentRoot.Rotate (0, 0, 180);
            } else if ((to - from).Equals (SquarePosition.Left)) {
				// do nothing
            } else if ((to - from).Equals (SquarePosition.Up)) {
                transform.Rotate (0, 0, -90);
                contentRoot.Rotate (0, 0, 90);
            } else if ((to - from).Equals (SquarePosition.Down)) {
                transform.Rotate (0, 0, 90);
                contentRoot.Rotate (0, 0, -90);
            }
        }
        
        /// <summary>
        /// Plays the rejected-swap clip with the same direction rotations as the primary swap, but
        /// the completion does not move the container to another cell.
        /// </summary>
        public void AnimateSwapUnavailable (SquarePosition from, SquarePosition to, Action onComplete) {
            PrepareAnimation ();
            
            var trackerKey = AnimationTracker.Instance.RegisterAnimation(gameObject, "AnimateSwapUnavailable");
            
            PlayAnimation ("SwapUnavailable");
            
			containerAnimationComponent.RegisterAnimationCompleteEvent (() => {
	            immediateCompleteAnimation();
			});

			immediateCompleteAnimation = () => {
				immediateCompleteAnimation = null;
				
				AnimationTracker.Instance.UnregisterAnimation(trackerKey);
				
				PlayAnimation ("Idle");
				
				onComplete();
			};

			if ((to - from).Equals (SquarePosition.Right)) {
                // do nothing
            } else if ((to - from).Equals (SquarePosition.Left)) {
                transform.Rotate (0, 0, 180);
                contentRoot.Rotate (0, 0, -180);
            } else if ((to - from).Equals (SquarePosition.Up)) {
                transform.Rotate (0, 0, 90);
                contentRoot.Rotate (0, 0, -90);
            } else if ((to - from).Equals (SquarePosition.Down)) {
                transform.Rotate (0, 0, -90);
                contentRoot.Rotate (0, 0, 90);
            }
        }

        /// <summary>
        /// Skipped during a fall or swap so it cannot fight their motion. The completion snaps back
        /// to pos and clears rotations but calls no external callback.
        /// </summary>
        public void AnimateFireworkShake (SquarePosition pos, int diffCol, int diffRow) {
	        if (isMoving) {
		        return;
	        }

	        if (isSwapAnimationPlaying) {
		        return;
	        }
	        
	        PrepareAnimation ();
            
            PlayAnimation ("FireworkShake");

	        immediateCompleteAnimation = () => {
		        immediateCompleteAnimation = null;
		        transform.localPosition = (Vector3) BoardManager.Instance.SquarePositionToRealLocalPosition (pos);
		        transform.localRotation = Quaternion.identity;
		        contentRoot.localRotation = Quaternion.identity;
		        PlayAnimation ("Idle");
	        };
	        
			containerAnimationComponent.RegisterAnimationCompleteEvent (() => {
				immediateCompleteAnimation();
			});

			// A horizontal offset turns the clip by −90° or 90° by column sign, with a zero column
			// using 90°. A vertical offset turns it by 180° only when diffRow ≤ 0.
			if (diffRow == 0) {
				if (diffCol > 0) {
	                transform.Rotate (0, 0, -90);
	                contentRoot.Rotate (0, 0, 90);
				} else {
	                transform.Rotate (0, 0, 90);
	                contentRoot.Rotate (0, 0, -90);
				}
			} else {
				if (diffRow <= 0) {
	                transform.Rotate (0, 0, 180);
	                contentRoot.Rotate (0, 0, 180);
				}
			}
		}

        /// <summary>
        /// Chooses the landing bounce for the last fall: a bare drop uses the direction from
        /// preFrom and preTo. A prior obstacle uses its own type: ice cube, coconut with a click,
        /// or ice cream on its controller. Other obstacles get nothing.
        /// </summary>
        public void AnimateFallStop() {
	        if (containerModel != null) {
		        if (!containerModel.HasObstacle() && containerModel.HasDrop()) {
			        if (dropController.model.type == DropType.CookieAnimal1) {
				        AudioPool.Instance.Play(Match3AudioType.TeaCupFall);
			        }
			        AniamteDropFallStop (preFrom, preTo);
		        } else if (containerModel.HasObstacle()) {
			        var obstacle = containerModel.GetPriorObstacle();
			        if (obstacle.type == ObstacleType.IceCube1 || obstacle.type == ObstacleType.IceCube2) {
				        AnimateIceCubeFallStop();
			        } else if (obstacle.type == ObstacleType.Coconut1 || obstacle.type == ObstacleType.Coconut2 || obstacle.type == ObstacleType.Coconut3) {
				        AnimateCoconutFallStop ();
				        (obstacleControllers[obstacle]).AnimateClick();
			        } else if (obstacle.type.GetBaseType() == ObstacleType.IceCream1) {
				        (obstacleControllers[obstacle]).AnimateIceCreamFallStop();
			        } else if (obstacle.type.GetBaseType() == ObstacleType.IceCreamSpecial1) {
				        (obstacleControllers[obstacle]).AnimateIceCreamFallStop();
			        }
		        }
	        }
        }
        
        /// <summary>
        /// Both power-up hand-offs do nothing, and never call onComplete, when the container has no
        /// drop.
        /// </summary>
        public void AnimateCreatePowerUp(SquarePosition from, SquarePosition to, Action onComplete) {
	        if (containerModel.HasDrop()) {
		        dropController.AnimateCreatePowerUp(from, to, onComplete);
	        }
        }

        public void AnimateSpawnPowerUp(SquarePosition pos, bool isFast, Action nearEnd, Action onComplete) {
	        if (containerModel.HasDrop()) {
		        dropController.AnimateSpawnPowerUp(pos, isFast, nearEnd, onComplete);
	        }
        }
        
        public void ResetAnimation () {
            PlayFallStopAnimation ("Idle");
        }

        /// <summary>
        /// Restarts the clip from time 0 on any layer, and Update(0) applies its first frame right
        /// away. It runs on a separate Animator, so it does not replace the clip on animator.
        /// </summary>
        private void PlayFallStopAnimation (string name) {
	        fallStopAnimator.enabled = true;
            fallStopAnimator.Play (name, -1, 0);
            fallStopAnimator.Update (0);
        }
        
        private void PlayAnimation (string name) {
	        animator.enabled = true;
            animator.Play (name, -1, 0);
            animator.Update (0);
        }

        /// <summary>
        /// Order matters. Kill(false) stops the sequence without its OnComplete. The pending
        /// completion is then run so earlier callers still get onComplete. Stale animation-complete
        /// events are cleared so they cannot fire into the new animation. The rotations left by
        /// swaps or shakes are reset.
        /// </summary>
        private void PrepareAnimation () {
            if (currentSequence != null) {
                currentSequence.Kill (false);
                currentSequence = null;
            }
            
            if (immediateCompleteAnimation != null) {
                immediateCompleteAnimation();
                immediateCompleteAnimation = null;
            }
            
            containerAnimationComponent.ClearEvents ();

            transform.localRotation = Quaternion.identity;
            contentRoot.localRotation = Quaternion.identity;

        }
        
        /// <summary>
        /// Same teardown as PrepareAnimation, but it leaves the container and content rotations as
        /// they are.
        /// </summary>
        public void Clear () {
            if (currentSequence != null) {
                currentSequence.Kill (false);
                currentSequence = null;
            }
            
            if (immediateCompleteAnimation != null) {
                immediateCompleteAnimation();
                immediateCompleteAnimation = null;
            }
            
            containerAnimationComponent.ClearEvents ();
        }
	}

	/// <summary>
	/// Tuning for AnimateShakeAway and AnimateShakeClose: A sets how fast the displacement falls
	/// off with distance and B scales it. Each leg has its own duration and ease.
	/// </summary>
	public class ContainerShakeAwayParameters {
		public float timeDelayParameter = 10;
		public float diffParameterA = 2.25f;
		public float diffParameterB = 2;
		public float firstEaseTime = 0.2f;
		public Ease firstEaseType = Ease.OutBack;
		public float secondEaseTime = 0.15f;
		public Ease secondEaseType = Ease.InSine;
	}
}
