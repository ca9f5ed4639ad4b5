/*
 * Runs the staged blast of a single bomb and of a two-bomb combo on the board. Each consume method
 * builds the affected positions from rings of offsets around a centre, locks them, and then passes
 * the power-up animation helper a sequence of callbacks. Those callbacks trigger the inner rings
 * one stage at a time, play shake animations on the outermost ring, and finally release the locks
 * and ask gravity to check the cleared squares. The class has no fields, so anything shared
 * between stages lives in locals captured by the callbacks.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Match3
{
	public class BombConsumer : IPowerUpConsumer 
	{
		/// <summary>
		/// There are no fields to initialise; all state for a blast is local to each consume call.
		/// </summary>
		public BombConsumer()
		{
		}

		/// <summary>
		/// The lambdas are passed in stage order (centre, ring one, ring two, ring three, cleanup),
		/// and the stages rely on that order because stage one sets carryCarpet for stage two.
		/// </summary>
		public void ConsumeBomb(SquarePosition position)
		{
			// Holds rings one and two only; the bomb square is locked under its own key and added
			// back just before the gravity check.
			var positionsToRemove = GetBombTriggerPositions(position);
			// One id is shared by every TriggerByBomb call of this blast.
			int guid = IdGenerator.GetNewId();
			// Lock keys are the position's string plus a suffix. Every unlock must build the same
			// string, or the square stays locked.
			BoardManager.Instance.LockSquare(position, position + "ConsumeBomb");
			BoardManager.Instance.LockSquares(positionsToRemove, position + "ConsumeBombInit");
			// This is captured by the stage callbacks. It is written in stage one and read again
			// in stage two, so stage two must not run first.
			var carryCarpet = false;
			PowerUpManager.Instance.powerUpAnimationHelper.AnimateBomb(position, 
				(parameters) => 
				{  
				},
				() => 
				{  
					BoardManager.Instance.AnimateSquareView(position);
				},
				() => 
				{  
					var stageOnePositions = GetFirstRingForBomb(position);

					// Whether carpet spreads is decided once from the bomb square, and that answer
					// is reused for both rings.
					carryCarpet = CarpetManager.Instance.CanSpreadCarpet(position);
					CheckCarpet(carryCarpet, position, stageOnePositions);


					// The bomb square is triggered while it is still locked, and its own lock is
					// released right after.
					TriggerRouter.Trigger(position, TriggerSource.PowerUp, DropType.Bomb);
					BoardManager.Instance.UnlockSquare(position, position + "ConsumeBomb");
					// Each ring square is unlocked only around its TriggerByBomb call and then
					// locked again under the same key, so it stays held until the cleanup callback
					// releases the whole set.
					foreach (var p in stageOnePositions)
					{
						BoardManager.Instance.UnlockSquare(p, position + "ConsumeBombInit");
						PowerUpManager.Instance.TriggerByBomb(guid, 1, position, p);
						BoardManager.Instance.LockSquare(p, position + "ConsumeBombInit");
					}
					WallManager.Instance.TriggerBaseWallPositions (position);
					WallManager.Instance.TriggerFirstRingWallPositions(position);
				},
				() => 
				{  
					var stageTwoPositions = GetSecondRingForBomb(position);
					CheckCarpet(carryCarpet, position, stageTwoPositions);
					foreach (var p in stageTwoPositions)
					{
						BoardManager.Instance.UnlockSquare(p, position + "ConsumeBombInit");
						PowerUpManager.Instance.TriggerByBomb(guid, 2, position, p);
						BoardManager.Instance.LockSquare(p, position + "ConsumeBombInit");
					}

					WallManager.Instance.TriggerSecondRingWallPositions(position);
				},
				() => 
				{  		
					// The third ring is never locked by this blast. ShakeByBomb only plays
					// animations there, and it skips squares that other work has locked.
					var stageThreePositions = GetThirdRingForBomb(position);
					foreach (var p in stageThreePositions)
					{
						ShakeByBomb(3, position, p);
					}
				},
				() => 
				{  
					// This releases the init locks taken before the animation started, then adds
					// the bomb square so gravity checks it along with both rings.
					BoardManager.Instance.UnlockSquares(positionsToRemove, position + "ConsumeBombInit");
					positionsToRemove.Add(position);
					GravityManager.Instance.CheckSquareGravities(positionsToRemove);
				},
				() => {  });
		}

		/// <summary>
		/// comboPosition is the centre of the rings, while the animation and the self-trigger use
		/// secondaryPosition. The stages mirror ConsumeBomb but reach one ring further.
		/// </summary>
		public void ConsumeBombBomb(SquarePosition primaryPosition, SquarePosition secondaryPosition, SquarePosition comboPosition)
		{
			var self = secondaryPosition;
			// Rings one to three around comboPosition are all locked up front, and all three are
			// triggered, unlike the single bomb, which only shakes its third ring.
			var positionsToRemove = GetBombBombTriggerPositions(comboPosition);
			// There are two ids, so each ring square receives two TriggerByBomb calls per stage,
			// one for each bomb.
			int primary_guid = IdGenerator.GetNewId();
			int secondary_guid = IdGenerator.GetNewId();
			BoardManager.Instance.LockSquare(primaryPosition, comboPosition + "ConsumeBombBomb");
			BoardManager.Instance.LockSquare(secondaryPosition, comboPosition + "ConsumeBombBomb");
			BoardManager.Instance.LockSquares(positionsToRemove, comboPosition + "ConsumeBombBombInit");
			var carryCarpet = false;
			// The offset from primary to secondary is passed alongside the animation's start
			// square.
			PowerUpManager.Instance.powerUpAnimationHelper.AnimateBombBomb(secondaryPosition, secondaryPosition - primaryPosition, 
				(parameters) => 
				{  
					// Squares near secondaryPosition are shaken using the animation parameters
					// supplied by the helper.
					PowerUpManager.Instance.ShakeAllClose(self, parameters, Vector3.zero);
				},
				(parameters) => 
				{  
				},
				() => 
				{  
					BoardManager.Instance.AnimateSquareView(secondaryPosition);
				},
				() => 
				{  
					var stageOnePositions = GetFirstRingForBomb(comboPosition);
					carryCarpet = CarpetManager.Instance.CanSpreadCarpet(comboPosition);
					CheckCarpet(carryCarpet, comboPosition, stageOnePositions);
					BoardManager.Instance.UnlockSquare(primaryPosition, comboPosition + "ConsumeBombBomb");
					BoardManager.Instance.UnlockSquare(secondaryPosition, comboPosition + "ConsumeBombBomb");
					TriggerRouter.Trigger(secondaryPosition, TriggerSource.PowerUp, primary_guid, DropType.Bomb);
					TriggerRouter.Trigger(secondaryPosition, TriggerSource.PowerUp, secondary_guid, DropType.Bomb);
					foreach (var p in stageOnePositions)
					{
						BoardManager.Instance.UnlockSquare(p, comboPosition + "ConsumeBombBombInit");
						PowerUpManager.Instance.TriggerByBomb(primary_guid, 1, comboPosition, p);
						PowerUpManager.Instance.TriggerByBomb(secondary_guid, 1, comboPosition, p);
						BoardManager.Instance.LockSquare(p, comboPosition + "ConsumeBombBombInit");
					}
					WallManager.Instance.TriggerBaseWallPositions (comboPosition);
					WallManager.Instance.TriggerFirstRingWallPositions(comboPosition);
				},
				() => 
				{  
					var stageTwoPositions = GetSecondRingForBomb(comboPosition);
					CheckCarpet(carryCarpet, comboPosition, stageTwoPositions);
					foreach (var p in stageTwoPositions)
					{
						BoardManager.Instance.UnlockSquare(p, comboPosition + "ConsumeBombBombInit");
						PowerUpManager.Instance.TriggerByBomb(primary_guid, 2, comboPosition, p);
						PowerUpManager.Instance.TriggerByBomb(secondary_guid, 2, comboPosition, p);
						BoardManager.Instance.LockSquare(p, comboPosition + "ConsumeBombBombInit");
					}

					WallManager.Instance.TriggerSecondRingWallPositions(comboPosition);
				},
				() => 
				{  
					// Carpet spreads here too when carryCarpet was set in stage one.
					var stageThreePositions = GetThirdRingForBomb(comboPosition);
					CheckCarpet(carryCarpet, comboPosition, stageThreePositions);
					foreach (var p in stageThreePositions)
					{
						BoardManager.Instance.UnlockSquare(p, comboPosition + "ConsumeBombBombInit");
						PowerUpManager.Instance.TriggerByBomb(primary_guid, 3, comboPosition, p);
						PowerUpManager.Instance.TriggerByBomb(secondary_guid, 3, comboPosition, p);
						BoardManager.Instance.LockSquare(p, comboPosition + "ConsumeBombBombInit");
					}

					WallManager.Instance.TriggerThirdRingWallPositions(comboPosition);
				},
				() => 
				{  	
					// The fourth ring is only shaken and was never locked by this combo.
					var stageFourPositions = GetFourthRingForBomb(comboPosition);
					foreach (var p in stageFourPositions)
					{
						ShakeByBomb(4, comboPosition, p);
					}
				},
				() => 
				{  
					BoardManager.Instance.UnlockSquares(positionsToRemove, comboPosition + "ConsumeBombBombInit");
					// secondaryPosition is appended to the three rings for the gravity check.
					positionsToRemove.Add(self);
					GravityManager.Instance.CheckSquareGravities(positionsToRemove);
				},
				() => {});
		}

		/// <summary>
		/// This does nothing unless the source square can spread carpet. If it can, it tries to
		/// create carpet from the source onto each given position, and TryCreateCarpet decides per
		/// square.
		/// </summary>
		private void CheckCarpet(bool carryCarpet, SquarePosition sourcePosition, List<SquarePosition> positions)
		{
			if (carryCarpet)
			{
				foreach (var p in positions)
				{
					CarpetManager.Instance.TryCreateCarpet(sourcePosition, p);
				}
			}
		}
		
		/// <summary>
		/// This plays reaction animations for a square in a ring that the blast does not trigger.
		/// The stage number is passed through to the drop animation.
		/// </summary>
		private void ShakeByBomb(int stage, SquarePosition bombPosition, SquarePosition position)
		{
			// Squares locked by this or any other effect get no shake.
			if (BoardManager.Instance.IsLocked(position)) return;
			var square = BoardManager.Instance.GetSquare(position);
			var containerController
			 = ContainerManager.Instance.GetContainerController(square);
			// A drop is animated only when no obstacle covers it. Otherwise the top-priority
			// obstacle reacts instead.
			if (square.HasDrop() && !square.HasObstacle())
			{
				containerController.dropController.AnimateBombStageDestroy(stage, false, bombPosition, position, 
					() =>
				{
				}, () => 
				{    

				});
			}
			else if (square.HasObstacle())
			{
				var obst = square.container.GetPriorObstacle();
				switch (obst.type)
				{
					case ObstacleType.Candle1:
					(containerController.obstacleControllers[obst] as CandleObstacleController).AnimateFireworkShake(position, bombPosition, (position - bombPosition));
						break;
						case ObstacleType.Chain1:
						case ObstacleType.Chain2:
						(containerController.obstacleControllers[obst] as ChainObstacleController).AnimateClick();
						break;
						case ObstacleType.Garland1:
						case ObstacleType.Garland2:
						case ObstacleType.Garland3:
						case ObstacleType.Garland4:
						(containerController.obstacleControllers[obst] as GarlandObstacleController).AnimateClick();
						break;
					// Other obstacle types get no animation.
					default:
						break;
						
				}
			}
			// The block check runs whichever branch above was taken, so a square can both shake
			// its drop or obstacle and click its block.
			var block = BlockManager.Instance.GetBlock(position);
			
			// Pie blocks are excluded from the click animation.
			if (block != null && block.type != BlockType.PieBlock)
			{
				var blockController = BlockManager.Instance.GetBlockController(block);
				blockController.AnimateClick();
			}
		}
		
		/// <summary>
		/// These are the squares a single bomb destroys: rings one and two in that order, without
		/// the centre.
		/// </summary>
		public List<SquarePosition> GetBombTriggerPositions(SquarePosition self)
		{
			List<SquarePosition> positions = new List<SquarePosition>();
			positions.AddRange(GetFirstRingForBomb(self));
			positions.AddRange(GetSecondRingForBomb(self));
			return positions;
		}

		/// <summary>
		/// These are the squares a combo destroys: rings one to three, without the centre or the
		/// bomb squares.
		/// </summary>
		public List<SquarePosition> GetBombBombTriggerPositions(SquarePosition self)
		{
			List<SquarePosition> positions = new List<SquarePosition>();
			positions.AddRange(GetFirstRingForBomb(self));
			positions.AddRange(GetSecondRingForBomb(self));
			positions.AddRange(GetThirdRingForBomb(self));
			return positions;
		}

		/// <summary>
		/// There are eight candidate offsets. Each ring builder keeps only the candidates that are
		/// on the board and whose square type is not None, so near edges or holes the list is
		/// shorter.
		/// </summary>
		private List<SquarePosition> GetFirstRingForBomb(SquarePosition self)
		{
			var potentialPositions = new List<SquarePosition>();
			potentialPositions.Add(self + SquarePosition.Up);
			potentialPositions.Add(self + SquarePosition.TopLeft);
			potentialPositions.Add(self + SquarePosition.TopRight);

			potentialPositions.Add(self + SquarePosition.Left);
			potentialPositions.Add(self + SquarePosition.BottomLeft);

			potentialPositions.Add(self + SquarePosition.Right);
			potentialPositions.Add(self + SquarePosition.BottomRight);

			potentialPositions.Add(self + SquarePosition.Down);

			var positions = new List<SquarePosition>();
			foreach (var p in potentialPositions)
			{
				// The && stops GetSquare from being called for a position that fails validation.
				if (BoardManager.Instance.ValidatePosition(p) && BoardManager.Instance.GetSquare(p).type != SquareType.None)
				{
					positions.Add(p);
				}
			}
			return positions;
		}
		/// <summary>
		/// Twelve candidate offsets, each a single direction doubled or a diagonal plus one
		/// straight step.
		/// </summary>
		private List<SquarePosition> GetSecondRingForBomb(SquarePosition self)
		{
			var potentialPositions = new List<SquarePosition>();   
			potentialPositions.Add(self + SquarePosition.Up * 2);
			potentialPositions.Add(self + SquarePosition.TopLeft + SquarePosition.Up);
			potentialPositions.Add(self + SquarePosition.TopRight + SquarePosition.Up);

			potentialPositions.Add(self + SquarePosition.Left * 2);
			potentialPositions.Add(self + SquarePosition.TopLeft + SquarePosition.Left);
			potentialPositions.Add(self + SquarePosition.BottomLeft + SquarePosition.Left);

			potentialPositions.Add(self + SquarePosition.Right * 2);
			potentialPositions.Add(self + SquarePosition.TopRight + SquarePosition.Right);
			potentialPositions.Add(self + SquarePosition.BottomRight + SquarePosition.Right);

			potentialPositions.Add(self + SquarePosition.Down * 2);
			potentialPositions.Add(self + SquarePosition.BottomLeft + SquarePosition.Down);
			potentialPositions.Add(self + SquarePosition.BottomRight + SquarePosition.Down);

			var positions = new List<SquarePosition>();
			foreach (var p in potentialPositions)
			{
				if (BoardManager.Instance.ValidatePosition(p) && BoardManager.Instance.GetSquare(p).type != SquareType.None)
				{
					positions.Add(p);
				}
			}
			return positions;
		}

		/// <summary>
		/// Sixteen candidate offsets, built from straight steps of three, a diagonal plus two
		/// straight steps, and doubled diagonals.
		/// </summary>
		private List<SquarePosition> GetThirdRingForBomb(SquarePosition self)
		{
			var potentialPositions = new List<SquarePosition>();
			potentialPositions.Add(self + SquarePosition.Up * 3);
			potentialPositions.Add(self + SquarePosition.TopLeft + SquarePosition.Up * 2);
			potentialPositions.Add(self + SquarePosition.TopRight + SquarePosition.Up * 2);

			potentialPositions.Add(self + SquarePosition.Left * 3);
			potentialPositions.Add(self + SquarePosition.TopLeft + SquarePosition.Left * 2);
			potentialPositions.Add(self + SquarePosition.BottomLeft + SquarePosition.Left * 2);

			potentialPositions.Add(self + SquarePosition.Right * 3);
			potentialPositions.Add(self + SquarePosition.TopRight + SquarePosition.Right * 2);
			potentialPositions.Add(self + SquarePosition.BottomRight + SquarePosition.Right * 2);

			potentialPositions.Add(self + SquarePosition.Down * 3);
			potentialPositions.Add(self + SquarePosition.BottomLeft + SquarePosition.Down * 2);
			potentialPositions.Add(self + SquarePosition.BottomRight + SquarePosition.Down * 2);

			potentialPositions.Add(self + SquarePosition.TopLeft * 2);
			potentialPositions.Add(self + SquarePosition.TopRight * 2);

			potentialPositions.Add(self + SquarePosition.BottomLeft * 2);
			potentialPositions.Add(self + SquarePosition.BottomRight * 2);

			var positions = new List<SquarePosition>();
			foreach (var p in potentialPositions)
			{
				if (BoardManager.Instance.ValidatePosition(p) && BoardManager.Instance.GetSquare(p).type != SquareType.None)
				{
					positions.Add(p);
				}
			}
			return positions;
		}

		/// <summary>
		/// Twenty candidate offsets. This ring is used only by the combo, and only for shaking.
		/// </summary>
		private List<SquarePosition> GetFourthRingForBomb(SquarePosition self)
		{
			var potentialPositions = new List<SquarePosition>();
			potentialPositions.Add(self + SquarePosition.Up + SquarePosition.Up * 3);
			potentialPositions.Add(self + SquarePosition.TopLeft + SquarePosition.Up * 3);
			potentialPositions.Add(self + SquarePosition.TopRight + SquarePosition.Up * 3);

			potentialPositions.Add(self + SquarePosition.Left + SquarePosition.Left * 3);
			potentialPositions.Add(self + SquarePosition.TopLeft + SquarePosition.Left * 3);
			potentialPositions.Add(self + SquarePosition.BottomLeft + SquarePosition.Left * 3);

			potentialPositions.Add(self + SquarePosition.Right + SquarePosition.Right * 3);
			potentialPositions.Add(self + SquarePosition.TopRight + SquarePosition.Right * 3);
			potentialPositions.Add(self + SquarePosition.BottomRight + SquarePosition.Right * 3);

			potentialPositions.Add(self + SquarePosition.Down + SquarePosition.Down * 3);
			potentialPositions.Add(self + SquarePosition.BottomLeft + SquarePosition.Down * 3);
			potentialPositions.Add(self + SquarePosition.BottomRight + SquarePosition.Down * 3);

			potentialPositions.Add(self + SquarePosition.TopLeft * 2 + SquarePosition.Up);
			potentialPositions.Add(self + SquarePosition.TopLeft * 2 + SquarePosition.Left);
			potentialPositions.Add(self + SquarePosition.TopRight * 2 + SquarePosition.Up);
			potentialPositions.Add(self + SquarePosition.TopRight * 2 + SquarePosition.Right);
			potentialPositions.Add(self + SquarePosition.BottomLeft * 2 + SquarePosition.Down);
			potentialPositions.Add(self + SquarePosition.BottomLeft * 2 + SquarePosition.Left);
			potentialPositions.Add(self + SquarePosition.BottomRight * 2 + SquarePosition.Down);
			potentialPositions.Add(self + SquarePosition.BottomRight * 2 + SquarePosition.Right);

			var positions = new List<SquarePosition>();
			foreach (var p in potentialPositions)
			{
				if (BoardManager.Instance.ValidatePosition(p) && BoardManager.Instance.GetSquare(p).type != SquareType.None)
				{
					positions.Add(p);
				}
			}
			return positions;
		}

		/// <summary>
		/// The consumer keeps no state between blasts, so there is nothing to reset.
		/// </summary>
		public void Clear()
		{
		}
	}
}
