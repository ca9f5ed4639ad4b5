/*
 * Spawns and drives the board's power-up and combo effects: every public method spawns its prefab
 * through TrashMan at a square converted by BoardManager and starts its Animator clip. Most
 * methods also parent the effect under the board's animation root and register it with
 * AnimationTracker under a key built from the effect name and square. Game logic arrives as
 * callbacks, which the effect's animation component raises at keyed moments of its clip, or which
 * DOTween timers and paths raise for the rainbow and plane effects. On completion most effects
 * unregister their key, invoke onComplete and despawn, so a tracker entry lives only while its
 * effect plays. The plane flight also commits a pending decrease on a cupcake or pie block at its
 * target and removes that commit on landing.
 */
namespace Match3
{
	using System;
	using System.Collections.Generic;

	using DG.Tweening;


	using UnityEngine;

	/// <summary>
	/// One entry point per effect. Callers pass callbacks and get no handle back to the spawned
	/// objects, except AnimateFirework, which returns both halves, and AnimateRainbowRainbow, which
	/// returns its component.
	/// </summary>
	public class PowerUpAnimationHelper : MonoBehaviour
	{
		/// <summary>
		/// Unity serializes these public prefab fields and they are set in the Inspector; the
		/// Animate methods read them only when they spawn.
		/// </summary>
		public GameObject bombAnimationPrefab;
		public GameObject fireworkAnimationPrefab;
		public GameObject fireworkPowerUpEffectAnimationPrefab;
		public GameObject fireworkFailPrefab;
		public GameObject rainbowAnimationPrefab;
		public GameObject planeAnimationPrefab;
		public GameObject planeTakeOffAnimationPrefab;
		public GameObject planeTargetDestroyAnimationPrefab;
		public GameObject planeLandingGlowPrefab;
		public GameObject comboPlanePlaneAnimaitonPrefab;
		public GameObject comboPlanePlaneTakeOffAnimationPrefab;
		public GameObject rainbowTrailPrefab;
		public GameObject comboBombFireworkAnimationPrefab;
		public GameObject comboBombBombAnimationPrefab;
		public GameObject comboRainbowRainbowAnimationPrefab;
		public GameObject comboFireworkFireworkAnimationPrefab;

		/// <summary>
		/// Plays the single-bomb clip at the square and forwards the clip's events to the
		/// callbacks: the wave, the self-square shine, three destroy phases and the start of the
		/// fall. Each callback is wrapped in a lambda, so a null argument throws only when its
		/// event fires, not at registration.
		/// </summary>
		public void AnimateBomb(SquarePosition position, Action<ContainerShakeAwayParameters> startWave, Action selfSquareShine, Action firstDestroyPhase, Action secondDestroyPhase, Action thirdDestroyPhase, Action startFall, Action onComplete)
		{
			GameObject bombAnimation = TrashMan.spawn(this.bombAnimationPrefab, BoardManager.Instance.SquarePositionToRealGlobalPosition(position), Quaternion.identity);
			bombAnimation.transform.SetParent(BoardManager.Instance.animationsRoot);

			// Layer -1 makes the Animator use the first layer that holds the named state, and
			// normalized time 0 starts from the first frame; Update(0) evaluates that frame at
			// once, before the object renders.
			bombAnimation.GetComponent<Animator>().Play("Bomb", -1, 0);
			bombAnimation.GetComponent<Animator>().Update(0.0f);
			bombAnimation.gameObject.SetActive(true);

			// The key is the effect name joined with the square's string form. The closure keeps
			// it so the completion handler unregisters the same entry.
			string trackerKey = AnimationTracker.Instance.RegisterAnimation(bombAnimation, "Bomb" + position);
			BombAnimationComponent bombAnimationComponent = bombAnimation.GetComponent<BombAnimationComponent>();
			bombAnimationComponent.RegisterStartWaveEvent((ContainerShakeAwayParameters parameters) => startWave.Invoke(parameters));
			bombAnimationComponent.RegisterStartSelfSquareShineEvent(() => selfSquareShine.Invoke());
			bombAnimationComponent.RegisterFirstDestroyPhaseEvent(() => firstDestroyPhase.Invoke());
			bombAnimationComponent.RegisterSecondDestroyPhaseEvent(() => secondDestroyPhase.Invoke());
			bombAnimationComponent.RegisterThirdPhaseEvent(() => thirdDestroyPhase.Invoke());
			bombAnimationComponent.RegisterStartFallEvent(() => startFall.Invoke());
			// Completion runs in this order: unregister, then onComplete, then despawn, so
			// onComplete runs while the instance still exists.
			bombAnimationComponent.RegisterAnimationCompleteEvent(() =>
			{
				AnimationTracker.Instance.UnregisterAnimation(trackerKey);
				onComplete.Invoke();
				TrashMan.despawn(bombAnimation);
			});
		}

		/// <summary>
		/// Flies a plane from startPosition to targetPosition. A DOTweenPath chosen by direction is
		/// restarted at spawn. At the clip's take-off event, a speed-based Catmull-Rom tween
		/// carries the plane on to the target and turns it along its travel direction on each
		/// update. fast only picks the PlaneFast clip, and the combo flags only swap the sprite.
		/// </summary>
		public void AnimatePlane(SquarePosition startPosition, SquarePosition targetPosition, bool showTakeOffAnimation, bool isBombCombo, bool isFireworkCombo, Action<ContainerShakeAwayParameters> startWave, Action selfSquareShine, Action startDestroy, Action startFall, Action onComplete, Action onTargetReach, bool fast = false)
		{
			Vector3 startGlobalPosition = BoardManager.Instance.SquarePositionToRealGlobalPosition(startPosition);
			GameObject planeAnimation = TrashMan.spawn(this.planeAnimationPrefab, startGlobalPosition, Quaternion.identity);
			planeAnimation.transform.SetParent(BoardManager.Instance.animationsRoot);

			if (fast == false)
			{
				planeAnimation.GetComponent<Animator>().Play("Plane", -1, 0);
			}
			else
			{
				planeAnimation.GetComponent<Animator>().Play("PlaneFast", -1, 0);
			}

			planeAnimation.GetComponent<Animator>().Update(0.0f);

			// The take-off effect is optional and stays null when skipped; the landing handler
			// checks for null before it despawns this effect.
			GameObject planeTakeOffAnimation = null;
			if (showTakeOffAnimation == true)
			{
				planeTakeOffAnimation = TrashMan.spawn(this.planeTakeOffAnimationPrefab, startGlobalPosition, Quaternion.identity);
				planeTakeOffAnimation.transform.SetParent(BoardManager.Instance.animationsRoot);

				planeTakeOffAnimation.GetComponent<Animator>().Play("TakeOff", -1, 0);
				planeTakeOffAnimation.GetComponent<Animator>().Update(0.0f);
			}

			PlaneAnimationComponent animationComponent = planeAnimation.GetComponent<PlaneAnimationComponent>();
			// Clearing drops any points left on the trail renderer, so the trail does not draw a
			// streak from an earlier position.
			animationComponent.trailRenderer.Clear();

			// The plane starts centred on its root and turned 45 degrees; lookAt replaces this
			// rotation once the flight tween starts updating.
			animationComponent.planeObject.transform.localPosition = Vector3.zero;
			animationComponent.planeObject.transform.localRotation = Quaternion.identity;
			animationComponent.planeObject.transform.Rotate(0f, 0f, 45f);

			animationComponent.RegisterStartWaveEvent((ContainerShakeAwayParameters parameters) => startWave.Invoke(parameters));

			// The bomb flag is tested first, so if both combo flags are true the bomb sprite wins.
			if (isBombCombo == true)
			{
				animationComponent.SetBombSprite();
			}
			else if (isFireworkCombo == true)
			{
				animationComponent.SetFireworkSprite();
			}
			else
			{
				animationComponent.SetDefaultSprite();
			}

			// The target is resolved once, before the flight. For a pie block it is the block's
			// centre rather than the square itself (see GetPlaneTargetGlobalPosition).
			Vector3 target = this.GetPlaneTargetGlobalPosition(targetPosition);

			// The landing glow appears only when the target square has no block. A cupcake or pie
			// block gets a committed decrease now, and the returned id is kept for removal at
			// landing. Other block types leave the id at -1.
			BlockModel blockModel = BlockManager.Instance.GetBlock(targetPosition);
			bool showLandingGlow = blockModel == null;
			int blockCommitId = -1;

			if (blockModel != null)
			{
				if (blockModel.type == BlockType.CupcakeBlock || blockModel.type == BlockType.PieBlock)
				{
					blockCommitId = blockModel.CommitDecrease();
				}
			}

			GameObject planeLandingAnimation = null;
			if (showLandingGlow == true)
			{
				planeLandingAnimation = TrashMan.spawn(this.planeLandingGlowPrefab, target, Quaternion.identity);
				planeLandingAnimation.transform.SetParent(BoardManager.Instance.animationsRoot);

				planeLandingAnimation.GetComponent<Animator>().Play("PlaneLanding", -1, 0);
				planeLandingAnimation.GetComponent<Animator>().Update(0.0f);
			}

			// The key is built from the start square, not the target.
			string trackerKey = AnimationTracker.Instance.RegisterAnimation(planeAnimation, "Plane" + startPosition);

			// The path is chosen from the square deltas; a positive relRow maps to the top paths.
			// From (col 3, row 3) to (5,3): relCol 2, relRow 0, giving rightPath. To (5,6): 2 and
			// 3, giving topRightPath. To (1,1): -2 and -2, giving bottomLeftPath. A zero delta on
			// both axes falls through to topRightPath.
			int relCol = targetPosition.col - startPosition.col;
			int relRow = targetPosition.row - startPosition.row;
			DOTweenPath path = null;
			if (relCol == 0 && relRow > 0)
			{
				path = animationComponent.topPath;
			}
			else if (relCol == 0 && relRow < 0)
			{
				path = animationComponent.bottomPath;
			}
			else if (relCol < 0 && relRow == 0)
			{
				path = animationComponent.leftPath;
			}
			else if (relCol > 0 && relRow == 0)
			{
				path = animationComponent.rightPath;
			}
			else if (relCol >= 0 && relRow >= 0)
			{
				path = animationComponent.topRightPath;
			}
			else if (relCol >= 0 && relRow <= 0)
			{
				path = animationComponent.bottomRightPath;
			}
			else if (relCol <= 0 && relRow >= 0)
			{
				path = animationComponent.topLeftPath;
			}
			else
			{
				path = animationComponent.bottomLeftPath;
			}

			// DORestart(true) rewinds the path tween and replays it, including its start delay, so
			// each spawn plays the path from its beginning.
			path.DORestart(true);

			// Runs when the clip raises its take-off event. The flight, both landing callbacks and
			// all cleanup happen inside this handler, so if the event never fires, none of them
			// run.
			animationComponent.RegisterTakeOffEvent(() =>
			{
				// Each waypoint is shifted by the same offset, so that the path's last waypoint
				// lands on the plane object's current world position. The straight run to the
				// target then starts from that point.
				List<Vector3> moveToList = new List<Vector3>();
				Vector3 firstCubicPoint = path.wps[path.wps.Count - 1];
				foreach (Vector3 point in path.wps)
				{
					moveToList.Add(point - firstCubicPoint + animationComponent.planeObject.transform.position);
				}

				Vector3 lastCubicPoint = moveToList[moveToList.Count - 1];
				// The straight run is split into steps of length 2. lengthToTarget is half the
				// distance, and dividing the offset by it gives a direction of magnitude 2. For a
				// distance of 7: lengthToTarget 3.5, points added at 2, 4 and 6, then the target.
				// Below a distance of 2 no step is added. At distance 0 the direction is NaN, but
				// the loop runs zero times, so no NaN point is added.
				float lengthToTarget = (target - lastCubicPoint).magnitude / 2;
				Vector3 direction = (target - lastCubicPoint) / lengthToTarget;
				for (int i = 0; i < (int)lengthToTarget; ++i)
				{
					moveToList.Add(lastCubicPoint + direction);
					lastCubicPoint += direction;
				}

				// The target is appended last, so the tween ends exactly on it however the step
				// count was truncated.
				moveToList.Add(target);

				// oldPosition is captured once at take-off and then updated by lookAt, so each
				// update aims the plane along its movement since the previous update.
				Vector2 oldPosition = animationComponent.planeObject.transform.position;

				Action lookAt = () =>
				{
					Vector2 currentPosition = animationComponent.planeObject.transform.position;
					Vector2 travelDirection = currentPosition - oldPosition;

					// SignedAngle from +X gives the heading in degrees, positive
					// counter-clockwise. Resetting localRotation before Rotate sets the angle
					// outright instead of adding to the last one.
					float angle = Vector2.SignedAngle(Vector2.right, travelDirection);
					animationComponent.planeObject.transform.localRotation = Quaternion.identity;
					animationComponent.planeObject.transform.Rotate(0f, 0f, angle);
					oldPosition = currentPosition;
				};

				// speed goes in the duration slot, and SetSpeedBased makes DOTween read it as
				// units per second, so longer paths take longer. Resolution 10 sets how finely the
				// Catmull-Rom curve is sampled. The colour only affects editor gizmos, and
				// SetOptions(false) keeps the path open. The tween moves the component's root,
				// which carries the plane object with it.
				animationComponent.transform.
					DOPath(moveToList.ToArray(), animationComponent.speed, PathType.CatmullRom, PathMode.Full3D, 10, Color.white).
					SetSpeedBased().
					SetEase(animationComponent.curveEaseType).
					SetOptions(false).
					OnUpdate(() => lookAt()).
					OnComplete(() =>
					{
						// On landing, onTargetReach runs, then onComplete, before any cleanup; the
						// tracker entry is removed only after both callbacks return.
						onTargetReach.Invoke();
						onComplete.Invoke();
						AnimationTracker.Instance.UnregisterAnimation(trackerKey);
						if (showLandingGlow == true)
						{
							TrashMan.despawn(planeLandingAnimation);
						}
						if (blockModel != null)
						{
							// Releases the commit taken at launch, using the id captured then.
							blockModel.RemoveCommit(blockCommitId);
						}

						// The Animator is rewound to the start of the normal Plane clip before
						// despawn, so the instance is left at frame 0 even after a PlaneFast
						// flight.
						planeAnimation.GetComponent<Animator>().Play("Plane", -1, 0.0f);
						planeAnimation.GetComponent<Animator>().Update(0.0f);
						TrashMan.despawn(planeAnimation);
						if (planeTakeOffAnimation != null)
						{
							TrashMan.despawn(planeTakeOffAnimation);
						}
					});
			});

			// These events are registered after the take-off handler. They forward straight to the
			// callbacks and do not affect the flight.
			animationComponent.RegisterStartSelfSquareShineEvent(() => selfSquareShine.Invoke());
			animationComponent.RegisterStartDestroyEvent(() => startDestroy.Invoke());
			animationComponent.RegisterStartFallEvent(() => startFall.Invoke());
		}

		/// <summary>
		/// Plays the plane-plane combo clip at one square, with the same trail and sprite reset as
		/// AnimatePlane but no flight of its own. At the take-off event it passes the component's
		/// normal and booster delays to takeOff. Cleanup comes with the clip's completion event:
		/// despawn first, then onComplete, then unregister.
		/// </summary>
		public void AnimatePlanePlane(SquarePosition startPosition, Action<ContainerShakeAwayParameters> startWave, Action selfSquareShine, Action startDestroy, Action startFall, Action<float, float> takeOff, Action onComplete)
		{
			Vector3 startGlobalPosition = BoardManager.Instance.SquarePositionToRealGlobalPosition(startPosition);
			GameObject comboPlanePlaneAnimaiton = TrashMan.spawn(this.comboPlanePlaneAnimaitonPrefab, startGlobalPosition, Quaternion.identity);
			comboPlanePlaneAnimaiton.transform.SetParent(BoardManager.Instance.animationsRoot);

			comboPlanePlaneAnimaiton.GetComponent<Animator>().Play("ComboPlanePlane", -1, 0);
			comboPlanePlaneAnimaiton.GetComponent<Animator>().Update(0.0f);

			PlaneAnimationComponent animationComponent = comboPlanePlaneAnimaiton.GetComponent<PlaneAnimationComponent>();
			animationComponent.trailRenderer.Clear();

			animationComponent.planeObject.transform.localPosition = Vector3.zero;
			animationComponent.planeObject.transform.localRotation = Quaternion.identity;
			animationComponent.planeObject.transform.Rotate(0f, 0f, 45f);

			animationComponent.RegisterStartWaveEvent((ContainerShakeAwayParameters parameters) => startWave.Invoke(parameters));
			string trackerKey = AnimationTracker.Instance.RegisterAnimation(comboPlanePlaneAnimaiton, "PlanePlaneTakeOff" + startPosition);

			animationComponent.RegisterTakeOffEvent(() =>
			{
				takeOff.Invoke(animationComponent.ComboNormalDelayBetween, animationComponent.ComboBoosterDelayBetween);
			});

			animationComponent.RegisterStartSelfSquareShineEvent(() => selfSquareShine.Invoke());
			animationComponent.RegisterStartDestroyEvent(() => startDestroy.Invoke());
			animationComponent.RegisterStartFallEvent(() => startFall.Invoke());
			animationComponent.RegisterAnimationCompleteEvent(() =>
			{
				TrashMan.despawn(comboPlanePlaneAnimaiton);
				onComplete.Invoke();
				AnimationTracker.Instance.UnregisterAnimation(trackerKey);
			});
		}

		/// <summary>
		/// The bomb-bomb combo uses two components on one instance. The shake-away component raises
		/// the outward wave. The main component raises the close wave, the shine, three destroy
		/// phases, a fourth shake phase and the fall.
		/// </summary>
		public void AnimateBombBomb(SquarePosition position, SquarePosition diff, Action<ContainerShakeAwayParameters> startWaveClose, Action<ContainerShakeAwayParameters> startWaveAway, Action selfSquareShine, Action firstDestroyPhase, Action secondDestroyPhase, Action thirdDestroyPhase, Action fourthShakePhase, Action startFall, Action onComplete)
		{
			GameObject bombAnimation = TrashMan.spawn(this.comboBombBombAnimationPrefab, BoardManager.Instance.SquarePositionToRealGlobalPosition(position), Quaternion.identity);
			bombAnimation.transform.SetParent(BoardManager.Instance.animationsRoot);

			bombAnimation.GetComponent<Animator>().Play("BombBomb", -1, 0);
			bombAnimation.GetComponent<Animator>().Update(0.0f);
			bombAnimation.gameObject.SetActive(true);

			string trackerKey = AnimationTracker.Instance.RegisterAnimation(bombAnimation, "BombBomb" + position);
			BombBombAnimationShakeAwayComponent bombAnimationComponentAway = bombAnimation.GetComponent<BombBombAnimationShakeAwayComponent>();
			bombAnimationComponentAway.RegisterStartWaveAwayEvent((ContainerShakeAwayParameters parameters) => startWaveAway.Invoke(parameters));

			BombBombAnimationComponent bombAnimationComponent = bombAnimation.GetComponent<BombBombAnimationComponent>();
			bombAnimationComponent.RegisterStartWaveCloseEvent((ContainerShakeAwayParameters parameters) => startWaveClose.Invoke(parameters));
			bombAnimationComponent.RegisterStartSelfSquareShineEvent(() => selfSquareShine.Invoke());
			bombAnimationComponent.RegisterFirstDestroyPhaseEvent(() => firstDestroyPhase.Invoke());
			bombAnimationComponent.RegisterSecondDestroyPhaseEvent(() => secondDestroyPhase.Invoke());
			bombAnimationComponent.RegisterThirdDestroyPhaseEvent(() => thirdDestroyPhase.Invoke());
			bombAnimationComponent.RegisterFourthShakePhaseEvent(() => fourthShakePhase.Invoke());
			bombAnimationComponent.RegisterStartFallEvent(() => startFall.Invoke());
			// Here onComplete runs before the tracker entry is removed, the reverse of
			// AnimateBomb.
			bombAnimationComponent.RegisterAnimationCompleteEvent(() =>
			{
				onComplete.Invoke();
				AnimationTracker.Instance.UnregisterAnimation(trackerKey);
				TrashMan.despawn(bombAnimation);
			});
		}

		/// <summary>
		/// A one-off effect at the square with no tracker entry and no callback; the instance
		/// despawns itself when its clip completes. It takes this object's rotation, and a vertical
		/// firework adds 90 degrees.
		/// </summary>
		public void AnimateFireworkPowerUpEffect(DropType type, SquarePosition position)
		{
			GameObject fireworkPowerUpEffectAnimation = TrashMan.spawn(this.fireworkPowerUpEffectAnimationPrefab, BoardManager.Instance.SquarePositionToRealGlobalPosition(position), this.transform.rotation);
			fireworkPowerUpEffectAnimation.transform.SetParent(BoardManager.Instance.animationsRoot);

			if (type == DropType.FireworkVertical)
			{
				fireworkPowerUpEffectAnimation.transform.Rotate(0f, 0f, 90f);
			}

			fireworkPowerUpEffectAnimation.GetComponent<AnimationCompleteComponent>().RegisterAnimationCompleteEvent(() =>
			{
				TrashMan.despawn(fireworkPowerUpEffectAnimation);
			});
		}

		/// <summary>
		/// Two instances of the firework prefab fire in opposite directions from the square. The
		/// right half keeps the base orientation, and the left half turns a further 180 degrees.
		/// For a vertical firework both first turn 90, leaving right at 90 and left at 270. Both
		/// halves forward their destroy and gravity-check events to the same callbacks. Returns the
		/// left half first, then the right.
		/// </summary>
		public List<GameObject> AnimateFirework(DropType type, SquarePosition position, Action<int, int> destroyPhase, Action<int, int> gravityCheckPhase, Action onComplete)
		{
			// Both halves' handlers share these flags. Every non-zero index is passed on, but
			// index 0 reaches each callback only once, from whichever half raises it first.
			bool destroyZeroIndexSent = false;
			bool gravityCheckZeroIndexSent = false;

			GameObject fireworkAnimationRight = TrashMan.spawn(this.fireworkAnimationPrefab, BoardManager.Instance.SquarePositionToRealGlobalPosition(position), this.transform.rotation);
			if (type == DropType.FireworkVertical)
			{
				// The half drawn on top is raised 100 sorting orders: the right half for a
				// vertical firework, the left half for a horizontal one. The left half's
				// completion handler subtracts the same 100 from whichever half was raised.
				SortingLayerUtils.IncreaseAllSortingOrders(fireworkAnimationRight.transform, 100);
			}
			fireworkAnimationRight.transform.SetParent(BoardManager.Instance.animationsRoot);

			if (type == DropType.FireworkVertical)
			{
				fireworkAnimationRight.transform.Rotate(0f, 0f, 90f);
			}

			fireworkAnimationRight.GetComponent<Animator>().Play("Firework", -1, 0);
			fireworkAnimationRight.GetComponent<Animator>().Update(0.0f);
			fireworkAnimationRight.gameObject.SetActive(true);
			fireworkAnimationRight.GetComponent<FireworkAnimationComponent>().Reset();
			fireworkAnimationRight.GetComponent<FireworkAnimationComponent>().RegisterDestroyPhaseEvent((int index, int dir) =>
			{
				if (index != 0)
				{
					destroyPhase.Invoke(index, dir);
				}
				else if (destroyZeroIndexSent == false)
				{
					destroyZeroIndexSent = true;
					destroyPhase.Invoke(index, dir);
				}
			});
			fireworkAnimationRight.GetComponent<FireworkAnimationComponent>().RegisterGravityCheckPhaseEvent((int index, int dir) =>
			{
				if (index != 0)
				{
					gravityCheckPhase.Invoke(index, dir);
				}
				else if (gravityCheckZeroIndexSent == false)
				{
					gravityCheckZeroIndexSent = true;
					gravityCheckPhase.Invoke(index, dir);
				}
			});

			GameObject fireworkAnimationLeft = TrashMan.spawn(this.fireworkAnimationPrefab, BoardManager.Instance.SquarePositionToRealGlobalPosition(position), this.transform.rotation);
			if (type == DropType.FireworkHorizontal)
			{
				SortingLayerUtils.IncreaseAllSortingOrders(fireworkAnimationLeft.transform, 100);
			}

			fireworkAnimationLeft.transform.SetParent(BoardManager.Instance.animationsRoot);

			if (type == DropType.FireworkVertical)
			{
				fireworkAnimationLeft.transform.Rotate(0f, 0f, 90f);
			}

			fireworkAnimationLeft.transform.Rotate(0f, 0f, 180f);
			fireworkAnimationLeft.GetComponent<Animator>().Play("Firework", -1, 0);
			fireworkAnimationLeft.GetComponent<Animator>().Update(0.0f);
			fireworkAnimationLeft.gameObject.SetActive(true);
			fireworkAnimationLeft.GetComponent<FireworkAnimationComponent>().Reset();
			fireworkAnimationLeft.GetComponent<FireworkAnimationComponent>().RegisterDestroyPhaseEvent((int index, int dir) =>
			{
				if (index != 0)
				{
					destroyPhase.Invoke(index, dir);
				}
				else if (destroyZeroIndexSent == false)
				{
					destroyZeroIndexSent = true;
					destroyPhase.Invoke(index, dir);
				}
			});
			fireworkAnimationLeft.GetComponent<FireworkAnimationComponent>().RegisterGravityCheckPhaseEvent((int index, int dir) =>
			{
				if (index != 0)
				{
					gravityCheckPhase.Invoke(index, dir);
				}
				else if (gravityCheckZeroIndexSent == false)
				{
					gravityCheckZeroIndexSent = true;
					gravityCheckPhase.Invoke(index, dir);
				}
			});
			// RevertIndexes is called on the left half only, after its phase handlers are
			// registered.
			fireworkAnimationLeft.GetComponent<FireworkAnimationComponent>().RevertIndexes();

			// Only the right half is tracked, and only its completion invokes onComplete. The left
			// half's completion only restores the sorting order and despawns it.
			string trackerKey = AnimationTracker.Instance.RegisterAnimation(fireworkAnimationRight, "Firework" + position);
			fireworkAnimationLeft.GetComponent<FireworkAnimationComponent>().RegisterAnimationCompleteEvent(() =>
			{
				if (type == DropType.FireworkHorizontal)
				{
					SortingLayerUtils.IncreaseAllSortingOrders(fireworkAnimationLeft.transform, -100);
				}
				else if (type == DropType.FireworkVertical)
				{
					SortingLayerUtils.IncreaseAllSortingOrders(fireworkAnimationRight.transform, -100);
				}

				TrashMan.despawn(fireworkAnimationLeft);
			});
			fireworkAnimationRight.GetComponent<FireworkAnimationComponent>().RegisterAnimationCompleteEvent(() =>
			{
				AnimationTracker.Instance.UnregisterAnimation(trackerKey);
				onComplete.Invoke();
				TrashMan.despawn(fireworkAnimationRight);
			});

			return new List<GameObject>() { fireworkAnimationLeft, fireworkAnimationRight };
		}

		/// <summary>
		/// Stops the given half through its component and places a fail effect at the square,
		/// rotated to match that half. Horizontal left gets 180 and horizontal right none. Vertical
		/// left gets -90 and vertical right 90, matching the 270 and 90 that AnimateFirework gives
		/// those halves. The fail effect is neither tracked nor despawned here.
		/// </summary>
		public void FailFirework(GameObject firework, SquarePosition position, DropType fireworkType, bool isLeft)
		{
			firework.GetComponent<FireworkAnimationComponent>().FailFirework();
			GameObject fireworkFail = TrashMan.spawn(this.fireworkFailPrefab, BoardManager.Instance.SquarePositionToRealGlobalPosition(position), Quaternion.identity);
			fireworkFail.transform.SetParent(BoardManager.Instance.animationsRoot);

			if (fireworkType == DropType.FireworkHorizontal)
			{
				if (isLeft == true)
				{
					fireworkFail.transform.Rotate(0f, 0f, 180f);
				}
				else
				{
				}
			}
			else
			{
				if (isLeft == true)
				{
					fireworkFail.transform.Rotate(0f, 0f, -90f);
				}
				else
				{
					fireworkFail.transform.Rotate(0f, 0f, 90f);
				}
			}
		}

		public void AnimateRainbow(SquarePosition position, float intervalOverride, Action nearEnd, Action noTarget, Action onComplete)
		{
			// Four DOTween timers drive this effect, and none is tied to the spawned object. With
			// intervalOverride 2: nearEnd at 0.3 s, noTarget and the switch to the stop clip at
			// 2.0 s, cleanup at 3.0 s. With intervalOverride below 0.3, noTarget fires before
			// nearEnd.
			DOTween.Sequence().AppendInterval(0.3f).OnComplete(() =>
			{
				nearEnd.Invoke();
			});

			DOTween.Sequence().AppendInterval(intervalOverride).OnComplete(() =>
			{
				noTarget.Invoke();
			});

			GameObject rainbowAnimation = TrashMan.spawn(this.rainbowAnimationPrefab, BoardManager.Instance.SquarePositionToRealGlobalPosition(position), Quaternion.identity);
			rainbowAnimation.transform.SetParent(BoardManager.Instance.animationsRoot);
			rainbowAnimation.transform.localRotation = Quaternion.identity;

			rainbowAnimation.GetComponent<Animator>().Play("Rainbow_powerUp_Start", -1, 0);
			rainbowAnimation.GetComponent<Animator>().Update(0.0f);
			rainbowAnimation.gameObject.SetActive(true);

			string trackerKey = AnimationTracker.Instance.RegisterAnimation(rainbowAnimation, "Rainbow" + position);
			float rainbowTargetDelay = intervalOverride;
			float rainbowAnimationLength = intervalOverride + 1.0f;
			DOTween.Sequence().AppendInterval(rainbowTargetDelay).OnComplete(() =>
			{
				rainbowAnimation.GetComponent<Animator>().Play("Rainbow_powerUp_Stop", -1, 0);
				rainbowAnimation.GetComponent<Animator>().Update(0.0f);
			});
			// One second after the first switch, the stop clip is restarted and the object
			// despawned; onComplete follows, and the tracker entry is removed last.
			DOTween.Sequence().AppendInterval(rainbowAnimationLength).OnComplete(() =>
			{
				rainbowAnimation.GetComponent<Animator>().Play("Rainbow_powerUp_Stop", -1, 0);
				rainbowAnimation.GetComponent<Animator>().Update(0.0f);
				TrashMan.despawn(rainbowAnimation);
				onComplete.Invoke();
				AnimationTracker.Instance.UnregisterAnimation(trackerKey);
			});
		}

		/// <summary>
		/// Plays the rainbow-rainbow combo at the destination square, turned toward the swap
		/// direction to - from. nearEnd is wired to the component's destroy-phase event, and the
		/// component is returned to the caller.
		/// </summary>
		public RainbowRainbowAnimationComponent AnimateRainbowRainbow(SquarePosition from, SquarePosition to, Action nearEnd, Action onComplete)
		{
			GameObject rainbowAnimation = null;

			rainbowAnimation = TrashMan.spawn(this.comboRainbowRainbowAnimationPrefab, BoardManager.Instance.SquarePositionToRealGlobalPosition(to), Quaternion.identity);
			rainbowAnimation.transform.SetParent(BoardManager.Instance.animationsRoot);
			rainbowAnimation.transform.localRotation = Quaternion.identity;

			rainbowAnimation.GetComponent<Animator>().Play("ComboRainbowRainbowAnim_Start", -1, 0);
			rainbowAnimation.GetComponent<Animator>().Update(0.0f);

			RainbowRainbowAnimationComponent rainbowAnimationComponent = rainbowAnimation.GetComponent<RainbowRainbowAnimationComponent>();

			// RotateSprites gets the negative of the transform's angle in each case: Right 0, Left
			// 180, Down -90, Up 90. A delta that is not one of these four neighbours leaves the
			// effect unrotated.
			SquarePosition dir = to - from;
			if (dir.Equals(SquarePosition.Right))
			{
				rainbowAnimation.transform.Rotate(0f, 0f, 0f);
				rainbowAnimationComponent.RotateSprites(0);
			}
			else if (dir.Equals(SquarePosition.Left))
			{
				rainbowAnimation.transform.Rotate(0f, 0f, 180f);
				rainbowAnimationComponent.RotateSprites(-180);
			}
			else if (dir.Equals(SquarePosition.Down))
			{
				rainbowAnimation.transform.Rotate(0f, 0f, -90f);
				rainbowAnimationComponent.RotateSprites(90);
			}
			else if (dir.Equals(SquarePosition.Up))
			{
				rainbowAnimation.transform.Rotate(0f, 0f, 90f);
				rainbowAnimationComponent.RotateSprites(-90);
			}

			string trackerKey = AnimationTracker.Instance.RegisterAnimation(rainbowAnimation, "RainbowRainbow" + to);

			rainbowAnimationComponent.RegisterDestroyPhaseEvent(() => nearEnd.Invoke());
			rainbowAnimationComponent.RegisterAnimationCompleteEvent(() =>
			{
				TrashMan.despawn(rainbowAnimation);
				onComplete.Invoke();
				AnimationTracker.Instance.UnregisterAnimation(trackerKey);
			});

			return rainbowAnimationComponent;
		}

		/// <summary>
		/// Euclidean length of a column/row offset; for example (3, 4) gives 5. The integer squares
		/// are summed before the float square root.
		/// </summary>
		private float Magnitude(int col, int row)
		{
			return Mathf.Sqrt(col * col + row * row);
		}

		/// <summary>
		/// Moves a trail object from one square to another after a random delay drawn from the
		/// component's min/max range, at the component's constant speed. Duration is
		/// EuclideanDistanceBetween(to, from) / trailVelocity, so a distance of 3 at velocity 6
		/// takes 0.5 s. The object stays inactive until the delay ends.
		/// </summary>
		public void AnimateRainbowTrail(SquarePosition from, SquarePosition to, Action onComplete)
		{
			GameObject trailAnim = TrashMan.spawn(this.rainbowTrailPrefab, BoardManager.Instance.SquarePositionToRealGlobalPosition(from), Quaternion.identity);
			// The trail is parented under this object rather than under the board's animation
			// root.
			trailAnim.transform.SetParent(this.transform);
			RainbowTrailAnimationComponent comp = trailAnim.GetComponent<RainbowTrailAnimationComponent>();
			comp.trailRenderer.Clear();
			float trailVelocity = comp.trailVelocity;
			float delay = UnityEngine.Random.Range(comp.randomDelayMin, comp.randomDelayMax);

			trailAnim.gameObject.SetActive(false);

			string trackerKey = AnimationTracker.Instance.RegisterAnimation(trailAnim, "RainbowTrail" + from.ToString() + to.ToString());

			DOTween.Sequence().AppendInterval(delay).OnComplete(() =>
			{
				trailAnim.gameObject.SetActive(true);
				DOTween.Sequence().Append(
						trailAnim.transform.DOMove(BoardManager.Instance.SquarePositionToRealGlobalPosition(to), SquarePosition.EuclideanDistanceBetween(to, from) / trailVelocity).SetEase(Ease.Linear).OnComplete(
							() =>
							{
						// onComplete and unregistering happen on arrival, but despawn waits
						// destroyDelay seconds, so the object and its trail stay on screen after
						// the caller has moved on.
						onComplete.Invoke();
						AnimationTracker.Instance.UnregisterAnimation(trackerKey);
						DOTween.Sequence().AppendInterval(comp.destroyDelay).OnComplete(() =>
						{
							TrashMan.despawn(trailAnim);
						});
					}));
			});
		}

		/// <summary>
		/// The same trail with no random delay and no hidden phase, and a fixed 0.25 s flight
		/// whatever the distance.
		/// </summary>
		public void AnimateRainbowTrailFast(SquarePosition from, SquarePosition to, Action onComplete)
		{
			GameObject trailAnim = TrashMan.spawn(this.rainbowTrailPrefab, BoardManager.Instance.SquarePositionToRealGlobalPosition(from), Quaternion.identity);
			trailAnim.transform.SetParent(this.transform);
			RainbowTrailAnimationComponent comp = trailAnim.GetComponent<RainbowTrailAnimationComponent>();
			comp.trailRenderer.Clear();

			string trackerKey = AnimationTracker.Instance.RegisterAnimation(trailAnim, "RainbowTrail" + from.ToString() + to.ToString());

			DOTween.Sequence().
			Append(
					trailAnim.transform.DOMove(BoardManager.Instance.SquarePositionToRealGlobalPosition(to), 0.25f).SetEase(Ease.Linear).OnComplete(
						() =>
						{
							onComplete.Invoke();
							AnimationTracker.Instance.UnregisterAnimation(trackerKey);
							DOTween.Sequence().AppendInterval(comp.destroyDelay).OnComplete(() =>
							{
								TrashMan.despawn(trailAnim);
							});
						}));
		}

		/// <summary>
		/// A one-off destroy effect at the plane's landing point. It uses the same pie-centre rule
		/// as the flight, so both line up. This method neither tracks nor despawns it.
		/// </summary>
		public void AnimatePlaneTargetDestroy(SquarePosition position)
		{
			GameObject planeTargetDestroyAnimation = TrashMan.spawn(this.planeTargetDestroyAnimationPrefab, GetPlaneTargetGlobalPosition(position), Quaternion.identity);
			planeTargetDestroyAnimation.transform.SetParent(BoardManager.Instance.animationsRoot);

			planeTargetDestroyAnimation.GetComponent<Animator>().Play("Destroy", -1, 0);
			planeTargetDestroyAnimation.GetComponent<Animator>().Update(0.0f);
		}

		/// <summary>
		/// Plays the bomb-firework combo at position, turned by diff: Left -90, Right 90, Up 180;
		/// Down and any other diff stay unrotated. The component raises the wave and separate
		/// primary and secondary events for the horizontal and vertical lines. Completion runs
		/// onComplete, then unregisters, then despawns.
		/// </summary>
		public void AnimateComboBombFirework(SquarePosition position, SquarePosition diff, Action<ContainerShakeAwayParameters> startWave, Action horizontalFireworkPrimary, Action horizontalFireworkSecondary, Action verticalFireworkPrimary, Action verticalFireworkSecondary, Action onComplete)
		{
			GameObject bombFireworkAnimation = TrashMan.spawn(this.comboBombFireworkAnimationPrefab, BoardManager.Instance.SquarePositionToRealGlobalPosition(position), Quaternion.identity);
			bombFireworkAnimation.transform.SetParent(BoardManager.Instance.animationsRoot);

			bombFireworkAnimation.GetComponent<Animator>().Play("BombFirework", -1, 0);
			bombFireworkAnimation.GetComponent<Animator>().Update(0.0f);
			bombFireworkAnimation.gameObject.SetActive(true);

			string trackerKey = AnimationTracker.Instance.RegisterAnimation(bombFireworkAnimation, "BombFirework" + position);
			BombFireworkAnimationComponent bombFireworkAnimationComponent = bombFireworkAnimation.GetComponent<BombFireworkAnimationComponent>();

			if (diff.Equals(SquarePosition.Left))
			{
				bombFireworkAnimation.transform.Rotate(0f, 0f, -90f);
			}
			else if (diff.Equals(SquarePosition.Right))
			{
				bombFireworkAnimation.transform.Rotate(0f, 0f, 90f);
			}
			else if (diff.Equals(SquarePosition.Up))
			{
				bombFireworkAnimation.transform.Rotate(0f, 0f, 180f);
			}
			else if (diff.Equals(SquarePosition.Down))
			{
			}

			bombFireworkAnimationComponent.RegisterStartWaveEvent((ContainerShakeAwayParameters parameters) => startWave.Invoke(parameters));
			bombFireworkAnimationComponent.RegisterHorizontalFireworkPrimaryEvent(() => horizontalFireworkPrimary.Invoke());
			bombFireworkAnimationComponent.RegisterHorizontalFireworkSecondaryEvent(() => horizontalFireworkSecondary.Invoke());
			bombFireworkAnimationComponent.RegisterVerticalFireworkPrimaryEvent(() => verticalFireworkPrimary.Invoke());
			bombFireworkAnimationComponent.RegisterVerticalFireworkSecondaryEvent(() => verticalFireworkSecondary.Invoke());
			bombFireworkAnimationComponent.RegisterAnimationCompleteEvent(() =>
			{
				onComplete.Invoke();
				AnimationTracker.Instance.UnregisterAnimation(trackerKey);
				TrashMan.despawn(bombFireworkAnimation);
			});
		}

		/// <summary>
		/// Plays the firework-firework combo at the secondary square, turned by secondary -
		/// primary: Right 180, Left 0, Down 90, Up -90. The particles turn by the same angle, not
		/// the negated one used in AnimateRainbowRainbow. Only startFireworks reaches the caller;
		/// completion just unregisters and despawns.
		/// </summary>
		public void AnimateFireworkFirework(SquarePosition primaryPosition, SquarePosition secondaryPosition, Action startFireworks)
		{
			GameObject comboFireworkFireworkAnimation = TrashMan.spawn(this.comboFireworkFireworkAnimationPrefab, BoardManager.Instance.SquarePositionToRealGlobalPosition(secondaryPosition), Quaternion.identity);
			comboFireworkFireworkAnimation.transform.SetParent(BoardManager.Instance.animationsRoot);

			comboFireworkFireworkAnimation.GetComponent<Animator>().Play("ComboFireworkFirework", -1, 0);
			comboFireworkFireworkAnimation.GetComponent<Animator>().Update(0.0f);
			comboFireworkFireworkAnimation.gameObject.SetActive(true);

			string trackerKey = AnimationTracker.Instance.RegisterAnimation(comboFireworkFireworkAnimation, "FireworkFirework" + secondaryPosition);

			FireworkFireworkAnimationComponent fireworkFireworkAnimationComponent = comboFireworkFireworkAnimation.GetComponent<FireworkFireworkAnimationComponent>();
			SquarePosition diff = secondaryPosition - primaryPosition;
			if (diff.Equals(SquarePosition.Right))
			{
				comboFireworkFireworkAnimation.transform.Rotate(0f, 0f, 180f);
				fireworkFireworkAnimationComponent.RotateParticles(180);
			}
			else if (diff.Equals(SquarePosition.Left))
			{
				comboFireworkFireworkAnimation.transform.Rotate(0f, 0f, 0f);
				fireworkFireworkAnimationComponent.RotateParticles(0);
			}
			else if (diff.Equals(SquarePosition.Down))
			{
				comboFireworkFireworkAnimation.transform.Rotate(0f, 0f, 90f);
				fireworkFireworkAnimationComponent.RotateParticles(90);
			}
			else if (diff.Equals(SquarePosition.Up))
			{
				comboFireworkFireworkAnimation.transform.Rotate(0f, 0f, -90f);
				fireworkFireworkAnimationComponent.RotateParticles(-90);
			}

			fireworkFireworkAnimationComponent.RegisterStartFireworksEvent(() => startFireworks.Invoke());
			fireworkFireworkAnimationComponent.RegisterAnimationCompleteEvent(() =>
			{
				AnimationTracker.Instance.UnregisterAnimation(trackerKey);
				TrashMan.despawn(comboFireworkFireworkAnimation);
			});
		}

		/// <summary>
		/// For a pie block the target is the mean world position of the block's template squares,
		/// raised 0.5 on Y. Squares at (0,0), (1,0), (0,1) and (1,1) average to (0.5, 0.5) and give
		/// (0.5, 1.0). The sum is held in a Vector2, so that result has z 0. Any other square, with
		/// or without a block, uses its own world position.
		/// </summary>
		private Vector3 GetPlaneTargetGlobalPosition(SquarePosition targetPosition)
		{
			BlockModel block = BlockManager.Instance.GetBlock(targetPosition);
			if (block != null && block.type == BlockType.PieBlock)
			{
				Vector2 positions = Vector3.zero;
				foreach (SquarePosition squarePosition in block.templatePositions)
				{
					positions += BoardManager.Instance.SquarePositionToRealGlobalPosition(squarePosition);
				}

				return positions / block.templatePositions.Count + new Vector2(0, 0.5f);
			}
			else
			{
				return BoardManager.Instance.SquarePositionToRealGlobalPosition(targetPosition);
			}
		}
	}
}
