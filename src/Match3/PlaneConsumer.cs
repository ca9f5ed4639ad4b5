/*
 * Resolves plane power-ups on the board. A plane explodes on its own square and the squares around
 * it, then flies to one chosen target square and triggers it there. Each consume method locks the
 * squares it will hit, reserves a target from GetTargetForPlane and passes a chain of callbacks to
 * powerUpAnimationHelper. Those callbacks trigger and unlock the cleared squares, run gravity
 * checks, and on landing release and trigger the target. selectedPlaneTargets is shared by every
 * plane in flight: a target is reserved when chosen and released on landing, so a plane never
 * picks a square another plane already holds.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;

namespace Match3
{
	public class PlaneConsumer : IPowerUpConsumer
	{
		/// <summary>
		/// Applied to any score that counts toward an active level target, so target squares
		/// outrank the rest. For example, Box1 as a target scores 114 * 1000 = 114000, which beats
		/// a non-target Stone1 at 6002.
		/// </summary>
		private readonly int targetMultiplier = 1000;
		/// <summary>
		/// Holds the targets reserved by planes still in flight; only the presence of a key
		/// matters, and each value is true. GetTargetForPlane skips these keys, and each landing
		/// callback removes its own key.
		/// </summary>
		private Dictionary<SquarePosition, bool> selectedPlaneTargets = new Dictionary<SquarePosition, bool>();

		/// <summary>
		/// Locks the cross-shaped explosion area, then launches one plane. With the double-plane
		/// booster a second plane follows 0.15 s later. That second plane gets an empty list, so it
		/// only flies to and triggers its own target and does not explode the area again.
		/// </summary>
		public void ConsumePlane(SquarePosition position)
		{
			var positionsToRemove = GetPlaneTriggerPositions(position);

			// The lock key is built from the position and must match the key passed to
			// UnlockSquares in the explosion callback, or these squares stay locked.
			BoardManager.Instance.LockSquares(positionsToRemove, position + "ConsumePlaneExplosion");

			SinglePlane(position, positionsToRemove);

			if (BoosterManager.Instance.IsDoublePlaneActive())
			{
				// GetTargetForPlane runs only when this delay ends. The first plane's target is
				// still reserved then, unless its landing callback has already removed it, so the
				// second plane picks a different square.
				DOTween.Sequence()
					.AppendInterval(0.15f)
					.OnComplete(()=>
					{
						SinglePlane(position, new List<SquarePosition>());
					});
			}
		}

		/// <summary>
		/// Picks and reserves a target, locks it, registers the animation with the tracker and
		/// starts the plane animation. Of the six callbacks, the explosion callback triggers every
		/// square in positionsToRemove, and the last callback releases and triggers the target; the
		/// animation helper decides when each one runs.
		/// </summary>
		private void SinglePlane(SquarePosition position, List<SquarePosition> positionsToRemove)
		{
			var targetPosition = GetTargetForPlane(position);

			selectedPlaneTargets[targetPosition] = true;
			// When the board state is Complete the target is not locked, but the landing callback
			// still calls UnlockSquare with the same key.
			if (StateManager.Instance.state != BoardState.Complete)
			{
				BoardManager.Instance.LockSquare(targetPosition, position + "ConsumePlaneTarget");
			}

			// The key is kept until the landing callback unregisters it, so the tracker counts
			// this plane as running for its whole flight.
			string trackerKey = AnimationTracker.Instance.RegisterAnimation(position + " Plane " + targetPosition);

			// Carpet is sampled at launch and captured, so the landing callback spreads carpet to
			// the target based on the origin's state at launch, not at landing.
			var hasCarpet = CarpetManager.Instance.HasCarpet(position);

			PowerUpManager.Instance.powerUpAnimationHelper.AnimatePlane(position, targetPosition, true, false, false,
				(parameters) =>
				{
					ShakeAway(position, parameters);
				},
				() =>
				{
					BoardManager.Instance.AnimateSquareView(position);
				},
				() =>
				{
					// Every square in this one explosion is triggered with the same instance id.
					// The target later gets a fresh id of its own.
					int instanceId = IdGenerator.GetNewId();
					foreach (var positionRemove in positionsToRemove)
					{
						CarpetManager.Instance.TryCreateCarpet(position, positionRemove);
						PowerUpManager.Instance.TriggerByPlane(instanceId, positionRemove, DropType.Plane, false);
					}
					BoardManager.Instance.UnlockSquares(positionsToRemove, position + "ConsumePlaneExplosion");
					WallManager.Instance.TriggerBaseWallPositions(position);
				},
				() =>
				{
					GravityManager.Instance.CheckSquareGravities(positionsToRemove);
				},
				() =>
				{
					GravityManager.Instance.CheckSquareGravity(position);
				},
				() =>
				{
					// Unlocking, releasing the reservation and triggering the target all happen on
					// landing. Until then no other plane can choose this square.
					BoardManager.Instance.UnlockSquare(targetPosition, position + "ConsumePlaneTarget");
					PowerUpManager.Instance.powerUpAnimationHelper.AnimatePlaneTargetDestroy(targetPosition);
					selectedPlaneTargets.Remove(targetPosition);
					if (hasCarpet)
					{
						CarpetManager.Instance.CreateCarpetAt(targetPosition);
					}
					PowerUpManager.Instance.TriggerByPlane(IdGenerator.GetNewId(), targetPosition, DropType.Plane, true);

					AnimationTracker.Instance.UnregisterAnimation(trackerKey);
				});
		}

		/// <summary>
		/// Plane and firework combo centred on comboPosition. The target is always locked here, and
		/// a booster's extra plane is launched at once rather than after a delay. On landing, the
		/// target is plane-triggered only if it holds a drop and no obstacle, and a firework of
		/// fireworkType is then always consumed at the target.
		/// </summary>
		public void ConsumePlaneFirework(SquarePosition planePosition, SquarePosition fireworkPosition, DropType fireworkType,
			SquarePosition comboPosition)
		{
			var position = comboPosition;
			var positionsToRemove = GetPlaneTriggerPositions(comboPosition);
			BoardManager.Instance.LockSquares(positionsToRemove, position + "ConsumePlaneFireworkTarget");
			var targetPosition = GetTargetForPlane(comboPosition);
			selectedPlaneTargets[targetPosition] = true;
			BoardManager.Instance.LockSquare(targetPosition, position + "ConsumePlaneTarget");

			var hasCarpet = CarpetManager.Instance.HasCarpet(position);

			// This plane's target is already reserved above, so the extra SinglePlane chooses a
			// different square.
			if (BoosterManager.Instance.IsDoublePlaneActive())
			{
				SinglePlane(position, new List<SquarePosition>());
			}
			PowerUpManager.Instance.powerUpAnimationHelper.AnimatePlane(position, targetPosition, true, false, true,
				(parameters) =>
				{
					ShakeAway(position, parameters);
				},
				() =>
				{
					BoardManager.Instance.AnimateSquareView(position);
				},
				() =>
				{
					int instanceId = IdGenerator.GetNewId();
					foreach (var positionRemove in positionsToRemove)
					{
						CarpetManager.Instance.TryCreateCarpet(position, positionRemove);
						PowerUpManager.Instance.TriggerByPlane(instanceId, positionRemove, DropType.Plane, false);
					}
					BoardManager.Instance.UnlockSquares(positionsToRemove, position + "ConsumePlaneFireworkTarget");
					WallManager.Instance.TriggerBaseWallPositions(position);
					// Unlike the single plane, the combo also routes a power-up trigger to its
					// origin square.
					TriggerRouter.Trigger(position, TriggerSource.PowerUp, DropType.Plane);
				},
				() =>
				{
					GravityManager.Instance.CheckSquareGravities(positionsToRemove);
				},
				() =>
				{
					GravityManager.Instance.CheckSquareGravity(position);
				},
				() =>
				{
					BoardManager.Instance.UnlockSquare(targetPosition, position + "ConsumePlaneTarget");
					selectedPlaneTargets.Remove(targetPosition);
					// The square is read on landing, so the drop and obstacle test below sees the
					// board as it is after the flight.
					var targetSquareModel = BoardManager.Instance.GetSquare(targetPosition);
					if (hasCarpet)
					{
						CarpetManager.Instance.CreateCarpetAt(targetPosition);
					}
					if (!targetSquareModel.HasObstacle() && targetSquareModel.HasDrop())
					{
						PowerUpManager.Instance.TriggerByPlane(IdGenerator.GetNewId(), targetPosition, DropType.Plane, false);
					}
					PowerUpManager.Instance.fireworkConsumer.ConsumeFireworkPowerUp(targetPosition, fireworkType, true, true);
				});
		}

		/// <summary>
		/// Plane and bomb combo. It follows the same steps as ConsumePlaneFirework, except that the
		/// animation gets true as its fourth flag instead of its fifth, and the target is exploded
		/// with ConsumeBomb.
		/// </summary>
		public void ConsumePlaneBomb(SquarePosition planePosition, SquarePosition bombPosition,
			SquarePosition comboPosition)
		{
			var position = comboPosition;
			var positionsToRemove = GetPlaneTriggerPositions(comboPosition);
			BoardManager.Instance.LockSquares(positionsToRemove, position + "ConsumePlaneBombTarget");
			var targetPosition = GetTargetForPlane(comboPosition);
			selectedPlaneTargets[targetPosition] = true;
			BoardManager.Instance.LockSquare(targetPosition, position + "ConsumePlaneTarget");
			var hasCarpet = CarpetManager.Instance.HasCarpet(position);
			if (BoosterManager.Instance.IsDoublePlaneActive()) {
				SinglePlane(position, new List<SquarePosition>());
			}
			PowerUpManager.Instance.powerUpAnimationHelper.AnimatePlane(comboPosition, targetPosition, true, true, false,
				(parameters) =>
				{
					ShakeAway(position, parameters);
				},
				() =>
				{
					BoardManager.Instance.AnimateSquareView(position);
				},
				() =>
				{
					int instanceId = IdGenerator.GetNewId();
					foreach (var positionRemove in positionsToRemove)
					{
						CarpetManager.Instance.TryCreateCarpet(position, positionRemove);
						PowerUpManager.Instance.TriggerByPlane(instanceId, positionRemove, DropType.Plane, false);
					}
					BoardManager.Instance.UnlockSquares(positionsToRemove, position + "ConsumePlaneBombTarget");
					WallManager.Instance.TriggerBaseWallPositions(position);
					TriggerRouter.Trigger(position, TriggerSource.PowerUp, DropType.Plane);
				},
				() =>
				{
					GravityManager.Instance.CheckSquareGravities(positionsToRemove);
				},
				() =>
				{
					GravityManager.Instance.CheckSquareGravity(position);
				},
				() =>
				{
					BoardManager.Instance.UnlockSquare(targetPosition, position + "ConsumePlaneTarget");
					selectedPlaneTargets.Remove(targetPosition);
					var targetSquareModel = BoardManager.Instance.GetSquare(targetPosition);
					if (hasCarpet)
					{
						CarpetManager.Instance.CreateCarpetAt(targetPosition);
					}
					if (!targetSquareModel.HasObstacle() && targetSquareModel.HasDrop())
					{
						PowerUpManager.Instance.TriggerByPlane(IdGenerator.GetNewId(), targetPosition, DropType.Plane, false);
					}
					PowerUpManager.Instance.bombConsumer.ConsumeBomb(targetPosition);
				});
		}

		/// <summary>
		/// Plane and plane combo. The eight squares around comboPosition are triggered (not the
		/// centre), and the base and first-ring walls are hit. Several small planes are then
		/// launched at staggered times. Those planes pass empty callbacks except for landing, and
		/// their targets are reserved but never locked.
		/// </summary>
		public void ConsumePlanePlane(SquarePosition primaryPosition, SquarePosition secondaryPosition,
			SquarePosition comboPosition)
		{
			var positionsToRemove = GetPlanePlaneTriggerPositions(comboPosition);

			BoardManager.Instance.LockSquares(positionsToRemove, primaryPosition + " " + comboPosition + "ConsumePlaneTarget");

			// Captured by the launch callback below, which adds two when the double-plane booster
			// is active. Five planes at delay d then start at 0, d, 2d, 3d and 4d.
			var planeCount = 3;
			var hasCarpet = CarpetManager.Instance.HasCarpet(comboPosition);

			PowerUpManager.Instance.powerUpAnimationHelper.AnimatePlanePlane(comboPosition,
				(parameters) =>
				{
					ShakeAway(comboPosition, parameters);
				},
				() =>
				{
					BoardManager.Instance.AnimateSquareView(comboPosition);
				},
				() =>
				{
					int instanceId = IdGenerator.GetNewId();
					foreach (var positionRemove in positionsToRemove)
					{
						CarpetManager.Instance.TryCreateCarpet(comboPosition, positionRemove);
						PowerUpManager.Instance.TriggerByPlane(instanceId, positionRemove, DropType.Plane, false);
					}
					WallManager.Instance.TriggerBaseWallPositions(comboPosition);
					WallManager.Instance.TriggerFirstRingWallPositions(comboPosition);
					TriggerRouter.Trigger(comboPosition, TriggerSource.PowerUp, DropType.Plane);
				},
				() =>
				{
					// Here the unlock is done together with the gravity check in its own callback,
					// not inside the explosion callback as in the single plane.
					BoardManager.Instance.UnlockSquares(positionsToRemove, primaryPosition + " " + comboPosition + "ConsumePlaneTarget");
					GravityManager.Instance.CheckSquareGravities(positionsToRemove);
				},
				(normalDelay, boosterDelay) =>
				{
					var delay = normalDelay;
					if (BoosterManager.Instance.IsDoublePlaneActive()) {
						planeCount += 2;
						delay = boosterDelay;
					}
					for (int i = 0; i < planeCount; i++)
					{
						// The interval delay * i is computed now for each i. The target is chosen
						// only when that sequence fires, so each plane sees the reservations made
						// by the planes before it.
						DOTween.Sequence()
						.AppendInterval(delay * i)
						.OnComplete(() =>
						{
							var targetPosition = GetTargetForPlane(comboPosition);
							// Add is used rather than the indexer, so an existing key here would
							// throw instead of being overwritten.
							selectedPlaneTargets.Add(targetPosition, true);

							PowerUpManager.Instance.powerUpAnimationHelper.AnimatePlane(comboPosition, targetPosition, false, false, false,
								(parameters) =>
								{
								},
								() =>
								{
								},
								() =>
								{
								},
								() =>
								{
								},
								() =>
								{
								},
								() =>
								{
									PowerUpManager.Instance.powerUpAnimationHelper.AnimatePlaneTargetDestroy(targetPosition);
									selectedPlaneTargets.Remove(targetPosition);
									if (hasCarpet)
									{
										CarpetManager.Instance.CreateCarpetAt(targetPosition);
									}
									PowerUpManager.Instance.TriggerByPlane(IdGenerator.GetNewId(), targetPosition, DropType.Plane, true);
								}, true);
						});
					}
				},
				() =>
				{
					GravityManager.Instance.CheckSquareGravity(comboPosition);
				});
		}

		/// <summary>
		/// Returns the centre plus its four orthogonal neighbours, keeping only on-board squares
		/// whose type is not None. For a plane in a board corner, at most three positions remain.
		/// </summary>
		public List<SquarePosition> GetPlaneTriggerPositions(SquarePosition self)
		{
			List<SquarePosition> positions = new List<SquarePosition>();

			positions.Add(self);
			positions.Add(self + SquarePosition.Up);
			positions.Add(self + SquarePosition.Down);
			positions.Add(self + SquarePosition.Left);
			positions.Add(self + SquarePosition.Right);

			List<SquarePosition> returnList = new List<SquarePosition>();
			foreach (var position in positions)
			{
				if (BoardManager.Instance.ValidatePosition(position) &&
					BoardManager.Instance.GetSquare(position).type != SquareType.None)
				{
					returnList.Add(position);
				}
			}

			return returnList;
		}

		/// <summary>
		/// Same filter as GetPlaneTriggerPositions, but over all eight surrounding squares and
		/// without the centre. For an interior square with all eight cells present, the result has
		/// eight positions.
		/// </summary>
		public List<SquarePosition> GetPlanePlaneTriggerPositions(SquarePosition self)
		{
			List<SquarePosition> positions = new List<SquarePosition>();

			positions.Add(self + SquarePosition.Up);
			positions.Add(self + SquarePosition.Down);
			positions.Add(self + SquarePosition.Left);
			positions.Add(self + SquarePosition.Right);

			positions.Add(self + SquarePosition.TopLeft);
			positions.Add(self + SquarePosition.TopRight);
			positions.Add(self + SquarePosition.BottomLeft);
			positions.Add(self + SquarePosition.BottomRight);

			List<SquarePosition> returnList = new List<SquarePosition>();
			foreach (var position in positions)
			{
				if (BoardManager.Instance.ValidatePosition(position) &&
					BoardManager.Instance.GetSquare(position).type != SquareType.None)
				{
					returnList.Add(position);
				}
			}

			return returnList;
		}

		/// <summary>
		/// Starts a delayed shake on each on-board square among the eight neighbours of the centre.
		/// </summary>
		private void ShakeAway(SquarePosition center, ContainerShakeAwayParameters parameters)
		{
			foreach (var neighbour in SquarePosition.EightNeighbours)
			{
				var validateNeighbour = center + neighbour;

				if (!BoardManager.Instance.ValidatePosition(validateNeighbour))
				{
					continue;
				}

				ShakeAwaySingle(validateNeighbour.squareModel, center, parameters);
			}
		}

		private void ShakeAwaySingle(SquareModel squareModel, SquarePosition center, ContainerShakeAwayParameters parameters)
		{
			// The delay is distance / timeDelayParameter. A distance of 1 with a
			// timeDelayParameter of 10 starts the shake after 0.1 s. SingleDistanceTo is used when
			// it is at most 1; otherwise the Euclidean distance is used.
			float distanceToCenter = 0.0f;
			if (squareModel.pos.SingleDistanceTo(center) <= 1.0f)
			{
				distanceToCenter = squareModel.pos.SingleDistanceTo(center);
			}
			else
			{
				distanceToCenter = squareModel.pos.EuclideanDistanceTo(center);
			}

			DOTween.Sequence()
				.AppendInterval(distanceToCenter / parameters.timeDelayParameter)
				.OnComplete(() =>
				{
					// CanMove is checked when the delay ends rather than when the shake is
					// scheduled, so a square that became unmovable meanwhile is not shaken.
					if (squareModel.CanMove())
						ContainerManager.Instance.GetContainerController(squareModel).AnimateShakeAway(center, squareModel.pos, parameters, Vector3.zero);
				});
		}

		/// <summary>
		/// Candidates are non-None, unlocked squares that are not the plane's own square and not
		/// already reserved. Only the highest score is kept, and ties are broken at random; for
		/// scores {A: 11, B: 114000, C: 114000}, either B or C is returned. If no square qualifies,
		/// the plane's own position is returned.
		/// </summary>
		public SquarePosition GetTargetForPlane(SquarePosition self)
		{
			Dictionary<SquarePosition, int> possibleTargets = new Dictionary<SquarePosition, int>();
			var hasCarpet = CarpetManager.Instance.HasCarpet(self);
			foreach (SquareModel item in BoardManager.Instance)
			{
				if (item.type != SquareType.None && !BoardManager.Instance.IsLocked(item.pos)
					&& !item.pos.Equals(self) && !selectedPlaneTargets.ContainsKey(item.pos))
				{
					possibleTargets.Add(item.pos, GetTargetScoreForSquare(item, hasCarpet));
				}
			}
			if (possibleTargets.Count > 0)
			{
				// Because current starts at 0 and ties are compared with ==, squares scoring 0 are
				// collected as well. If every candidate scores 0, any of them can be chosen.
				int current = 0;
				List<SquarePosition> possibleTargetsFinal = new List<SquarePosition>();
				foreach (var positionKey in possibleTargets.Keys)
				{
					if (possibleTargets[positionKey] > current)
					{
						possibleTargetsFinal.Clear();
						possibleTargetsFinal.Add(positionKey);
						current = possibleTargets[positionKey];
					}
					else if (possibleTargets[positionKey] == current)
					{
						possibleTargetsFinal.Add(positionKey);
					}
				}
				// Unity's integer Random.Range excludes its upper bound, so every index in the
				// list can be drawn.
				return possibleTargetsFinal[Random.Range(0, possibleTargetsFinal.Count)];
			}
			else
			{
				return self;
			}
		}

		/// <summary>
		/// Adds up contributions from obstacles, the drop, a cookie above the square, gnome ice,
		/// blocks and carpet. The block section can reset the total to 0, but it runs before the
		/// carpet section, so a carpet bonus can still be added after a reset.
		/// </summary>
		public int GetTargetScoreForSquare(SquareModel square, bool hasCarpet = false)
		{
			int score = 0;
			#region Obstacle

			if (square.HasObstacle())
			{
				foreach (var obstacle in square.container.obstacles)
				{
					int target = GetPlaneTargetScore(obstacle.type);
					if (ObstacleManager.Instance.IsTarget(obstacle.type))
					{
						target *= targetMultiplier;
					}
					score += target;
				}
			}
			#endregion Obstacle

			#region Drop

			if (square.HasDrop())
			{
				if (!PowerUpManager.Instance.IsPowerUp(square.container.drop))
				{
					if (!DropManager.Instance.IsCookie(square.container.drop.type))
					{
						int target = GetPlaneTargetScore(square.container.drop.type);
						// A target drop is multiplied only while the target can still accept more
						// (CanAdd).
						if (TargetManager.Instance.IsTarget(square.container.drop.type) && TargetManager.Instance.CanAdd((TargetType)square.container.drop.type))
						{
							target *= targetMultiplier;
						}
						score += target;
						// Each orthogonal neighbour that is a smoothie block containing this
						// drop's type adds the drop's base score * 1000. A Color1 drop next to two
						// such blocks gains 2 * 11000 = 22000.
						if (TargetManager.Instance.IsTarget(TargetType.Smoothie) ||
							TargetManager.Instance.IsTableClothTarget(TargetType.Smoothie))
						{
							foreach (var neighbour in SquarePosition.FourNeighbours)
							{
								var block = BlockManager.Instance.GetBlock(square.pos + neighbour);
								if (block is SmoothieBlockModel && (block as SmoothieBlockModel).ContainsType(square.container.drop.type))
								{
									score += (GetPlaneTargetScore(square.container.drop.type) * targetMultiplier);
								}
							}
						}
						// The ×100 only applies when there is no obstacle, so it scales only the
						// drop part. A target Color1 drop goes from 11000 to 1100000.
						if (TargetManager.Instance.IsTableClothTarget(square.container.drop.type) && !square.HasObstacle())
						{
							score *= 100;
						}
					}
					else if (square.HasObstacle())
					{
						// A cookie drop scores only when an obstacle covers it, giving 10000 *
						// 1000 = 10000000 on top of the obstacle part.
						score += (GetPlaneTargetScore(DropType.CookieAnimal1) * targetMultiplier);
					}
				}
				else
				{
					// Power-up drops score only against power-up targets. AnyPowerUp matches every
					// power-up; otherwise only the matching type counts, so a bomb under a Bomb
					// target adds 18 * 1000 = 18000.
					if (TargetManager.Instance.IsTarget(TargetType.AnyPowerUp))
					{
						score += (GetPlaneTargetScore(square.container.drop.type) * targetMultiplier);
					}
					else
					{
						if (TargetManager.Instance.IsTarget(TargetType.Bomb) && square.container.drop.type == DropType.Bomb)
						{
							score += (GetPlaneTargetScore(square.container.drop.type) * targetMultiplier);
						}
						if (TargetManager.Instance.IsTarget(TargetType.Firework))
						{
							if (square.container.drop.type == DropType.FireworkHorizontal
								|| square.container.drop.type == DropType.FireworkVertical)
							{
								score += (GetPlaneTargetScore(square.container.drop.type) * targetMultiplier);
							}
						}
						if (TargetManager.Instance.IsTarget(TargetType.Rainbow) && square.container.drop.type == DropType.Rainbow)
						{
							score += (GetPlaneTargetScore(square.container.drop.type) * targetMultiplier);
						}
						if (TargetManager.Instance.IsTarget(TargetType.Plane) && square.container.drop.type == DropType.Plane)
						{
							score += (GetPlaneTargetScore(square.container.drop.type) * targetMultiplier);
						}
					}
				}
			}

			#endregion Drop

			// && binds tighter than ||, so this holds for a non-cookie drop or for any obstacle.
			// With a cookie target that can still grow, a cookie found above this square adds
			// 7000000.
			if (square.HasDrop() && !DropManager.Instance.IsCookie(square.container.drop.type) || square.HasObstacle())
			{
				if (TargetManager.Instance.IsTarget(DropType.CookieAnimal1))
				{
					var cookieSearch = SearchCookie(square.pos);

					if (TargetManager.Instance.CanAdd(TargetType.CookieAnimal1) && cookieSearch)
					{
						score += 7000 * targetMultiplier;
					}
				}
			}

			#region Gnome
			// The ice base score is halved by integer division when the square holds a power-up
			// (301 becomes 150), then multiplied if the ice is a target. A gnome on the square
			// adds 4000000 on top.
			if (GnomeManager.Instance.GetIceObstacle(square.pos) != null)
			{
				var ice = GnomeManager.Instance.GetIceObstacle(square.pos);
				int target = 0;
				target += GetPlaneTargetScore(ice.type);
				if (square.HasDrop())
				{
					if (PowerUpManager.Instance.IsPowerUp(square.container.drop))
					{
						target /= 2;
					}
				}
				if (ObstacleManager.Instance.IsTarget(ice.type))
				{
					target *= targetMultiplier;
				}
				if (GnomeManager.Instance.ContainsGnome(square.pos))
				{
					target += 4000 * targetMultiplier;
				}
				score += target;
			}
			#endregion Gnome

			#region Block

			BlockModel blockModel = BlockManager.Instance.GetBlock(square.pos);
			if (blockModel != null)
			{
				// A cupcake block counts only while its committed durability is above 0 and its
				// target can still accept more.
				if (blockModel.type == BlockType.CupcakeBlock && blockModel.GetCommitedDurability() > 0)
				{
					TargetType targetKey = BlockManager.Instance.GetTargetTypeForBlock(blockModel.type);
					if (TargetManager.Instance.IsTarget(targetKey) && TargetManager.Instance.CanAdd(targetKey))
					{
						score += 8000 * targetMultiplier;
					}
				}
				else if (blockModel.type == BlockType.TableClothBlock)
				{
					// Squares under table cloth or smoothie blocks are reset to 0, whatever they
					// scored above.
					score = 0;
				}
				else if (blockModel.type == BlockType.SmoothieBlock)
				{
					score = 0;
				}
				else if (blockModel.type == BlockType.PieBlock && blockModel.GetCommitedDurability() > 0)
				{
					// Only a pie's main cell scores, and lower durability scores higher:
					// durability 1 gives (9006 - 1) * 1000 = 9005000, and durability 6 gives
					// 9000000. Other pie cells are reset to 0.
					if (blockModel.mainPosition == square.pos)
					{
						TargetType targetKey = BlockManager.Instance.GetTargetTypeForBlock(blockModel.type);
						if (TargetManager.Instance.IsTarget(targetKey) && TargetManager.Instance.CanAdd(targetKey))
						{
							score += (9000 + 6 - blockModel.GetCommitedDurability()) * targetMultiplier;
						}
					}
					else
					{
						score = 0;
					}
				}
			}

			#endregion Block

			#region Carpet
			// Only applies when the launching square has carpet, Carpet is a target and this
			// square has none yet. A square with an obstacle also needs to allow spreading, or its
			// top obstacle must map to an active target.
			if (hasCarpet && TargetManager.Instance.IsTarget(TargetType.Carpet) && !CarpetManager.Instance.HasCarpet(square.pos))
			{
				if (square.HasObstacle())
				{
					var priorObstacle = square.container.GetPriorObstacle();
					var priorObstacleType = priorObstacle.type;
					if (square.container.AllowCarpetSpread() || TargetManager.Instance.IsTarget(ObstacleManager.Instance.GetTargetTypeForObstacle(priorObstacleType)))
					{
						score += 2500 * targetMultiplier;
					}
				}
				else
				{
					score += 2500 * targetMultiplier;
				}
			}
			#endregion Carpet
			return score;
		}

		/// <summary>
		/// Walks upward from the position, including the position itself, and jumps from a portal
		/// out-point to its in-point. It returns true at the first cookie drop. It stops at a None
		/// square, a spawn point or the board edge.
		/// </summary>
		private bool SearchCookie(SquarePosition position)
		{
			bool result = false;
			bool completed = false;
			SquarePosition currentPosition = position;
			while (!completed && !result)
			{
				if (BoardManager.Instance.ValidatePosition(currentPosition))
				{
					SquareModel squareModel = BoardManager.Instance.GetSquare(currentPosition);
					if (squareModel.type != SquareType.None)
					{
						if (squareModel.HasDrop() && DropManager.Instance.IsCookie(squareModel.container.drop.type))
						{
							result = true;
							completed = true;
						}
					}
					else
					{
						completed = true;
					}
					// The spawn check follows the cookie test, so a cookie sitting on the spawn
					// square itself is still found.
					if (squareModel.isSpawnPoint)
					{
						completed = true;
					}
					else if (SpawnManager.Instance.IsPortalOutPoint(currentPosition))
					{
						currentPosition = SpawnManager.Instance.GetPortalInPointOf(currentPosition);
					}
					else
					{
						currentPosition += SquarePosition.Up;
					}
				}
				else
				{
					completed = true;
				}
			}
			return result;
		}

		/// <summary>
		/// Base obstacle scores. Within each family the first layer scores highest (Box1 114 down
		/// to Box5 110), stones around 6000 outrank the other fixed values, barrels and unlisted
		/// types score 0, and BlackBox5 equals Box5.
		/// </summary>
		public int GetPlaneTargetScore(ObstacleType obstacleType)
		{
			switch (obstacleType)
			{
				case ObstacleType.Box1:
					{
						return 114;
					}
				case ObstacleType.Box2:
					{
						return 113;
					}
				case ObstacleType.Box3:
					{
						return 112;
					}
				case ObstacleType.Box4:
					{
						return 111;
					}
				case ObstacleType.Box5:
					{
						return 110;
					}
				case ObstacleType.BlackBox1:
					{
						return 154;
					}
				case ObstacleType.BlackBox2:
					{
						return 153;
					}
				case ObstacleType.BlackBox3:
					{
						return 152;
					}
				case ObstacleType.BlackBox4:
					{
						return 151;
					}
				case ObstacleType.BlackBox5:
					{
						return 110;
					}
				case ObstacleType.Biscuit1:
					{
						return 31;
					}
				case ObstacleType.Biscuit2:
					{
						return 30;
					}
				case ObstacleType.Biscuit3:
					{
						return 29;
					}
				case ObstacleType.Chain1:
					{
						return 401;
					}
				case ObstacleType.Chain2:
					{
						return 400;
					}
				case ObstacleType.Barrel1:
					{
						return 0;
					}
				case ObstacleType.Barrel2:
					{
						return 0;
					}
				case ObstacleType.Barrel3:
					{
						return 0;
					}
				case ObstacleType.Stone1:
					{
						return 6002;
					}
				case ObstacleType.Stone2:
					{
						return 6001;
					}
				case ObstacleType.Stone3:
					{
						return 6000;
					}
				case ObstacleType.Candle1:
					{
						return 501;
					}
				case ObstacleType.Candle2:
					{
						return 500;
					}
				case ObstacleType.Coconut1:
					{
						return 202;
					}
				case ObstacleType.Coconut2:
					{
						return 201;
					}
				case ObstacleType.Coconut3:
					{
						return 200;
					}
				case ObstacleType.IceCube1:
					{
						return 301;
					}
				case ObstacleType.IceCube2:
					{
						return 300;
					}
				case ObstacleType.BreadsterDouble1:
				case ObstacleType.BreadsterDouble2:
				case ObstacleType.BreadsterSingle:
					{
						// Breadsters score 3000 only while the Breadster target can still accept
						// more; otherwise they score 0.
						if (TargetManager.Instance.CanAdd(TargetType.Breadster))
						{
							return 3000;
						}
						else
						{
							return 0;
						}
					}
				case ObstacleType.Honey1:
					{
						return 105;
					}
				case ObstacleType.Honey2:
					{
						return 104;
					}
				case ObstacleType.Honey3:
					{
						return 103;
					}
				case ObstacleType.Honey4:
					{
						return 102;
					}
				case ObstacleType.Honey5:
					{
						return 101;
					}
				case ObstacleType.Honey6:
					{
						return 100;
					}
				case ObstacleType.IceCream1:
					{
						return 2001;
					}
				case ObstacleType.IceCream2:
					{
						return 2000;
					}
				case ObstacleType.IceCreamSpecial1:
					{
						return 2001;
					}
				case ObstacleType.IceCreamSpecial2:
					{
						return 2000;
					}
				case ObstacleType.Jam1:
					{
						return 1000;
					}
				case ObstacleType.Garland1:
					{
						return 603;
					}
				case ObstacleType.Garland2:
					{
						return 602;
					}
				case ObstacleType.Garland3:
					{
						return 601;
					}
				case ObstacleType.Garland4:
					{
						return 600;
					}
				default:
					{
						return 0;
					}
			}
		}

		/// <summary>
		/// Base drop scores: each colour 11, each power-up 18, CookieAnimal1 10000, Almond 5000,
		/// any other type 0.
		/// </summary>
		public int GetPlaneTargetScore(DropType dropType)
		{
			switch (dropType)
			{
				case DropType.Color1:
				case DropType.Color2:
				case DropType.Color3:
				case DropType.Color4:
				case DropType.Color5:
				case DropType.Color6:
					{
						return 11;
					}
				case DropType.Bomb:
				case DropType.FireworkHorizontal:
				case DropType.FireworkVertical:
				case DropType.Rainbow:
				case DropType.Plane:
					{
						return 18;
					}
				case DropType.CookieAnimal1:
					{
						return 10000;
					}
				case DropType.Almond:
					{
						return 5000;
					}
				default:
					{
						return 0;
					}
			}
		}

		/// <summary>
		/// Drops every reservation. A plane still in flight later removes its own key, which
		/// Dictionary.Remove simply ignores when the key is absent.
		/// </summary>
		public void Clear()
		{
			selectedPlaneTargets.Clear();
		}
	}
}
