/*
 * Clears a whole row or column of the board when a firework fires, and builds the
 * firework-firework and bomb-firework combos from several such lines. ConsumeFirework collects the
 * line's valid cells, locks them, and gives the animation helper two callbacks. The first runs as
 * the flight reaches each cell and handles the hit, carpet spread, walls and blocking obstacles.
 * The second runs as each cell's effect ends and handles unlocking, gravity and match checks.
 * Counters captured by these callbacks decide when boardComplete and triggerComplete run; the
 * combo methods start lines with gravity off, then run one combined gravity pass after their last
 * line reports.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Match3 {
	/// <summary>
	/// The class declares no fields. All per-firework state lives in locals captured by the
	/// callbacks inside ConsumeFirework, so overlapping fireworks never share counters.
	/// </summary>
	public class FireworkConsumer: IPowerUpConsumer {
        /// <summary>
        /// Entry point for a single firework drop: plays the effect at the origin, then clears the
        /// line. boardComplete runs when the step count reaches the line's cell count;
        /// triggerComplete runs when every cell's effect has ended.
        /// </summary>
        public void ConsumeFireworkPowerUp(SquarePosition position, DropType fireworkType, bool fromCombo = false, bool checkGravity = true,
            System.Action boardComplete = null, System.Action triggerComplete = null) {

			PowerUpManager.Instance.powerUpAnimationHelper.AnimateFireworkPowerUpEffect(fireworkType, position);

			ConsumeFirework (position, fireworkType, fromCombo, checkGravity, boardComplete, triggerComplete);
		}

		/// <summary>
		/// Returns the id from IdGenerator that is passed to TriggerByFirework for every cell of
		/// this line, so a caller can refer to the same trigger.
		/// </summary>
		private int ConsumeFirework(SquarePosition position, DropType fireworkType, bool fromCombo, bool checkGravity = true, 
            System.Action boardComplete = null, System.Action triggerComplete = null) {
            List<SquarePosition> positionsToRemove = GetFireworkTriggerPositions(position, fireworkType);
            // The set gives fast membership tests inside the callbacks, while the list's Count is
            // the target both counters are compared against.
            HashSet<SquarePosition> positionToRemoveSet = new HashSet<SquarePosition>(positionsToRemove);
			SquarePosition self = position;

			// The lock key is the origin's string plus a suffix. Every UnlockSquare and
			// UnlockSquares call below uses the same key, so any change here must be matched
			// there.
			BoardManager.Instance.LockSquares(positionsToRemove, self + "ConsumeFirework");

            int guid = IdGenerator.GetNewId();

			// The neighbours to shake lie across the flight: above and below for a horizontal
			// line, left and right for a vertical one.
			List<SquarePosition> shakePositions = new List<SquarePosition> ();
			if (fireworkType == DropType.FireworkHorizontal) {
				shakePositions.Add (SquarePosition.Up);
			}
			if (fireworkType == DropType.FireworkHorizontal) {
				shakePositions.Add (SquarePosition.Down);
			}
			if (fireworkType == DropType.FireworkVertical) {
				shakePositions.Add (SquarePosition.Left);
			}
			if (fireworkType == DropType.FireworkVertical) {
				shakePositions.Add (SquarePosition.Right);
			}

			// triggeredCount counts step callbacks on listed cells, and completeTriggeredCount
			// counts finish callbacks. failLeft and failRight mark a side that a blocking obstacle
			// has stopped.
			int triggeredCount = 0;
			int completeTriggeredCount = 0;
			bool failLeft = false;
			bool failRight = false;

			bool carryCarpetLeft = false;
			bool carryCarpetRight = false;

			// A spreadable carpet at the origin makes both sides carry from the start, so every
			// hit cell on either side gets carpet.
			if (CarpetManager.Instance.HasCarpet(position) && CarpetManager.Instance.CanSpreadCarpet(position)) {
				carryCarpetLeft = true;
				carryCarpetRight = true;
			}

            List<GameObject> fireworks = new List<GameObject>();
			// The lambdas capture the variable fireworks, so the fireworks[0] and fireworks[1]
			// used by FailFirework are read from the list returned here, not from the empty one.
			// Index 0 is the negative-side rocket and index 1 the positive-side rocket.
			fireworks = PowerUpManager.Instance.powerUpAnimationHelper.AnimateFirework (fireworkType, position, (index, direction) => {

				// index counts cells from the origin along dir. Negative values lie left of the
				// origin (below it for a vertical line), positive values right (above). Example: a
				// horizontal firework at (4,2) with index -2 reaches (2,2).
				SquarePosition dir = fireworkType == DropType.FireworkVertical ? SquarePosition.Up : SquarePosition.Right;
				int col = position.col + dir.col * index;
				int row = position.row + dir.row * index;

				if (BoardManager.Instance.ValidatePosition(col, row)) {

					SquarePosition leftRightPos = SquarePosition.New(col, row);

					// previousLeftRightPos is the cell at index + direction, the neighbour whose
					// shared wall is decreased further down.
					int col2 = position.col + dir.col * (index + direction);
					int row2 = position.row + dir.row * (index + direction);
					SquarePosition previousLeftRightPos = SquarePosition.New(col2, row2);
					if (positionToRemoveSet.Contains(leftRightPos)) {
                        // Past a blocker on its own side, a cell is not hit. It is only unlocked
                        // and counted, so the boardComplete target can still be reached.
                        if (index < 0 && failLeft) {
                            BoardManager.Instance.UnlockSquare(leftRightPos, self + "ConsumeFirework");
                            triggeredCount++;
                            if (triggeredCount == positionsToRemove.Count && boardComplete != null) {
                                boardComplete();
                            }
						} else if (index > 0 && failRight) {
							BoardManager.Instance.UnlockSquare(leftRightPos, self + "ConsumeFirework");
							triggeredCount++;
							if (triggeredCount == positionsToRemove.Count && boardComplete != null) {
								boardComplete();
							}
						} else {
							// The obstacle is read before TriggerByFirework, so blocking is judged
							// on what stood in the cell before this hit.
							ObstacleModel obstacle = ObstacleManager.Instance.GetPriorObstacle( leftRightPos);
							foreach (SquarePosition shakePos in shakePositions) {
								ShakeFireworkClose (position, leftRightPos, shakePos);
							}

							// A cell uses its side's carry state as it was before its own check,
							// because CanCarryCarpet on this cell only affects cells further out.
							// Example: the origin has no carpet and cell -1 can carry, so cell -1
							// gets no carpet but cell -2 does. Once a side carries, it is never
							// re-checked.
							bool carryCarpet = false;
							if (index < 0) {
								carryCarpet = carryCarpetLeft;
							} else if (index > 0) {
								carryCarpet = carryCarpetRight;
							}
							if (index < 0 && !carryCarpetLeft) {
								carryCarpetLeft = CarpetManager.Instance.CanCarryCarpet(leftRightPos);
							} else if (index > 0 && !carryCarpetRight) {
								carryCarpetRight = CarpetManager.Instance.CanCarryCarpet(leftRightPos);
							}
							if (carryCarpet) {
								CarpetManager.Instance.CreateCarpetAt(leftRightPos);
							}
							PowerUpManager.Instance.TriggerByFirework (guid, position, leftRightPos, checkGravity);

							// Only a plain firework's origin also triggers the cells around it;
							// combo lines pass fromCombo true and skip this.
							if (index == 0 && !fromCombo) {
								TriggerRouter.TriggerAround(leftRightPos, TriggerSource.DropDestroy, fireworkType);
							}
							triggeredCount++;
							if (triggeredCount == positionsToRemove.Count && boardComplete != null) {
								boardComplete();
							}

							// A blocking obstacle still takes this hit and is counted, but it
							// marks its side as failed. That side's rocket plays its fail
							// animation here, and every further cell on that side takes the
							// unlock-only branch above.
							if (obstacle != null && obstacle.blockFirework) {
								if (index < 0) {
									failLeft = true;
									PowerUpManager.Instance.powerUpAnimationHelper.FailFirework(fireworks[0], leftRightPos, fireworkType, true);
								} else if (index > 0) {
									failRight = true;
									PowerUpManager.Instance.powerUpAnimationHelper.FailFirework(fireworks[1], leftRightPos, fireworkType, false);
								}
							}

							// Walls are skipped on a failed side. This includes the blocking cell
							// itself, because its flag was set just above, so its wall toward
							// previousLeftRightPos is left untouched.
							if (!((index < 0 && failLeft) || (index > 0 && failRight))) {
								WallManager.Instance.DecreaseWallBetween(leftRightPos, previousLeftRightPos);
								if (index == 0) {
									// At the origin, previousLeftRightPos - dir * (direction * 2) is
									// the cell on the opposite side. Example: dir Right and direction
									// -1 gives index -1 for the previous cell, and subtracting
									// direction * 2 steps gives index +1. Both walls around the
									// origin are therefore hit once.
									WallManager.Instance.DecreaseWallBetween(leftRightPos, previousLeftRightPos - dir * (direction * 2));
								}
							}
						}
					}
				}

				// With no valid cells, no step matches the set, so both completions run at step 1
				// instead. Without this, the combo counters would never reach their targets.
				if (index == 1 && positionsToRemove.Count == 0) {
					if (boardComplete != null) {
						boardComplete();
					}
					if (triggerComplete != null) {
						triggerComplete();
					}
				}
			}, (index, direction) => {
				// Runs as each cell's effect finishes, using the same position math as the step
				// callback.
				SquarePosition dir = fireworkType == DropType.FireworkVertical ? SquarePosition.Up : SquarePosition.Right;
                int col = position.col + dir.col * index;
                int row = position.row + dir.row * index;

                if (BoardManager.Instance.ValidatePosition(col, row)) {

                    SquarePosition leftRightPos = SquarePosition.New(col, row);

                    if (positionToRemoveSet.Contains(leftRightPos)) {
						completeTriggeredCount++;
						// Each horizontal cell is unlocked and given its gravity check on its own
						// as it finishes. A vertical line stays locked until its last cell ends,
						// then unlocks all cells and checks gravity for all of them in one call.
						if (fireworkType == DropType.FireworkHorizontal) {
							BoardManager.Instance.UnlockSquare(leftRightPos, self + "ConsumeFirework");
						}

						if (fireworkType == DropType.FireworkHorizontal) {
							if (checkGravity) {
								GravityManager.Instance.CheckSquareGravity(leftRightPos);
							}
						} else if (fireworkType == DropType.FireworkVertical) {
							if (completeTriggeredCount == positionsToRemove.Count) {
								BoardManager.Instance.UnlockSquares(positionsToRemove, self + "ConsumeFirework");
								if (checkGravity) {
									GravityManager.Instance.CheckSquareGravities (positionsToRemove);
								}
							}
						}

						// After the line's last cell, every cell gets a local match check before
						// triggerComplete runs.
						if (completeTriggeredCount == positionsToRemove.Count) {
							foreach (SquarePosition positionRemove in positionsToRemove) {
								MatchManager.Instance.CheckLocalMatch(positionRemove);
							}

							if (triggerComplete != null) {
								triggerComplete();
							}
						}
                    }
                }
            }, () => {
			});

            return guid;
        }

		/// <summary>
		/// Firework swapped with firework. A swap within one row (dif.row 0) gives a vertical extra
		/// line through primaryPosition; a swap within one column gives a horizontal one. Example:
		/// primary (3,4) and secondary (4,4) give dif (-1,0), so the extra line is vertical.
		/// </summary>
		public void ConsumeFireworkFirework(SquarePosition primaryPosition, SquarePosition secondaryPosition, SquarePosition comboPosition) {
			DropType extraFireworkType = DropType.FireworkHorizontal;
			SquarePosition dif = primaryPosition - secondaryPosition;
			if (dif.row == 0) {
				extraFireworkType = DropType.FireworkVertical;
			} else if (dif.col == 0) {
				extraFireworkType = DropType.FireworkHorizontal;
			}
			int completeCount = 0;
            // Each of the three lines reports once. The third report runs a single gravity pass
            // over all of them, since every line here passes checkGravity false.
            System.Action fireworkComplete = () => {
                completeCount++;
                if (completeCount == 3) {
                    TriggerGravityFireworkFireworkCombo(primaryPosition, comboPosition, extraFireworkType);
                }
            };
			PowerUpManager.Instance.powerUpAnimationHelper.AnimateFireworkFirework(primaryPosition, secondaryPosition, () => {
                CarpetManager.Instance.TryCreateCarpet(comboPosition, primaryPosition);
                CarpetManager.Instance.TryCreateCarpet(comboPosition, secondaryPosition);
                // The extra line starts at primaryPosition; the horizontal and vertical lines
                // cross at comboPosition.
                ConsumeFirework(primaryPosition, extraFireworkType, true, false, null, fireworkComplete);
                ConsumeFirework(comboPosition, DropType.FireworkHorizontal, true, false, null, fireworkComplete);
                ConsumeFirework(comboPosition, DropType.FireworkVertical, true, false, null, fireworkComplete);
            });
		}

		/// <summary>
		/// Bomb plus firework: three rows (centre, up, down) and three columns (centre, left,
		/// right) around secondaryPosition, six lines in all. The animation helper decides when
		/// each phase callback runs, and the counter only waits for all six triggerComplete calls.
		/// </summary>
		public void ConsumeBombFirework(SquarePosition primaryPosition, SquarePosition secondaryPosition, SquarePosition comboPosition) {
			int completeCount = 0;
            System.Action fireworkComplete = () => {
                completeCount++;
                if (completeCount == 6) {
                    TriggerGravityBombFireworkCombo(secondaryPosition);
                }
            };

			PowerUpManager.Instance.powerUpAnimationHelper.AnimateComboBombFirework(secondaryPosition, secondaryPosition - primaryPosition, parameters => {
                PowerUpManager.Instance.ShakeAllClose(comboPosition, parameters);
            }, () => {
                // Carpet is tried from the centre into all eight neighbours before any line fires.
                CarpetManager.Instance.TryCreateCarpet(secondaryPosition, secondaryPosition + SquarePosition.Up);
                CarpetManager.Instance.TryCreateCarpet(secondaryPosition, secondaryPosition + SquarePosition.Down);
                CarpetManager.Instance.TryCreateCarpet(secondaryPosition, secondaryPosition + SquarePosition.Left);
                CarpetManager.Instance.TryCreateCarpet(secondaryPosition, secondaryPosition + SquarePosition.Right);

                CarpetManager.Instance.TryCreateCarpet(secondaryPosition, secondaryPosition + SquarePosition.TopLeft);
                CarpetManager.Instance.TryCreateCarpet(secondaryPosition, secondaryPosition + SquarePosition.TopRight);
                CarpetManager.Instance.TryCreateCarpet(secondaryPosition, secondaryPosition + SquarePosition.BottomRight);
                CarpetManager.Instance.TryCreateCarpet(secondaryPosition, secondaryPosition + SquarePosition.BottomLeft);
                ConsumeFirework(secondaryPosition, DropType.FireworkHorizontal, true, false, null, fireworkComplete);
            }, () => {
				int firstGuid = ConsumeFirework(secondaryPosition + SquarePosition.Up, DropType.FireworkHorizontal, true, false, null, fireworkComplete);
				int secondGuid = ConsumeFirework(secondaryPosition + SquarePosition.Down, DropType.FireworkHorizontal, true, false, null, fireworkComplete);

                // Only the two extra rows also go through TriggerByPowerUp, each with the id its
                // own ConsumeFirework returned.
                PowerUpManager.Instance.TriggerByPowerUp(firstGuid, secondaryPosition + SquarePosition.Up, DropType.FireworkHorizontal, "ConsumeBombFirework");
                PowerUpManager.Instance.TriggerByPowerUp(secondGuid, secondaryPosition + SquarePosition.Down, DropType.FireworkHorizontal, "ConsumeBombFirework");
			}, () => {
                ConsumeFirework(secondaryPosition, DropType.FireworkVertical, true, false, null, fireworkComplete);
			}, () => {
				ConsumeFirework(secondaryPosition + SquarePosition.Left, DropType.FireworkVertical, true, false, null, fireworkComplete);
				ConsumeFirework(secondaryPosition + SquarePosition.Right, DropType.FireworkVertical, true, false, null, fireworkComplete);
			}, () => {
			});	
		}

        /// <summary>
        /// Builds the union of the six lines, with the centre added once more. Cells where rows and
        /// columns cross appear more than once in the list.
        /// </summary>
        private void TriggerGravityBombFireworkCombo(SquarePosition centerPosition) {
            List<SquarePosition> gravityPositions = GetFireworkTriggerPositions(centerPosition, DropType.FireworkHorizontal);
            gravityPositions.Add(centerPosition);
            gravityPositions.AddRange(GetFireworkTriggerPositions(centerPosition + SquarePosition.Up, DropType.FireworkHorizontal));
            gravityPositions.AddRange(GetFireworkTriggerPositions(centerPosition + SquarePosition.Down, DropType.FireworkHorizontal));
            gravityPositions.AddRange(GetFireworkTriggerPositions(centerPosition, DropType.FireworkVertical));
            gravityPositions.AddRange(GetFireworkTriggerPositions(centerPosition + SquarePosition.Left, DropType.FireworkVertical));
            gravityPositions.AddRange(GetFireworkTriggerPositions(centerPosition + SquarePosition.Right, DropType.FireworkVertical));
            GravityManager.Instance.CheckSquareGravities(gravityPositions);
        }

        /// <summary>
        /// Builds the union of the three combo lines for one gravity pass. Cells where the lines
        /// cross appear more than once.
        /// </summary>
        private void TriggerGravityFireworkFireworkCombo(SquarePosition primaryPosition, SquarePosition comboPosition, DropType extraFireworkType) {
            List<SquarePosition> gravityPositions = GetFireworkTriggerPositions(comboPosition, DropType.FireworkHorizontal);
            gravityPositions.AddRange(GetFireworkTriggerPositions(comboPosition, DropType.FireworkVertical));
            gravityPositions.AddRange(GetFireworkTriggerPositions(primaryPosition, extraFireworkType));
            GravityManager.Instance.CheckSquareGravities(gravityPositions);
        }

		/// <summary>
		/// Nudges the cell at center + diffPos; an off-board cell gets nothing. A drop with no
		/// obstacle shakes in the diffPos direction. A movable obstacle shakes too, and candle,
		/// chain and garland obstacles also play their own animations. Any block other than a pie
		/// block clicks.
		/// </summary>
		public void ShakeFireworkClose(SquarePosition basePosition, SquarePosition center, SquarePosition diffPos) {
            SquarePosition closePos = center + diffPos;

			if (BoardManager.Instance.ValidatePosition(closePos)) {

                SquareModel squareModel = BoardManager.Instance.GetSquare(closePos);
				ContainerController controller = ContainerManager.Instance.GetContainerController(squareModel);
                if (controller != null) {
                    if (squareModel.HasDrop() && !squareModel.HasObstacle()) { 
						controller.AnimateFireworkShake(closePos, diffPos.col, diffPos.row);
					} else if (squareModel.HasObstacle()) {
                        ObstacleModel priorObstacle = squareModel.container.GetPriorObstacle();
						if (priorObstacle.isMovable) {
							controller.AnimateFireworkShake(closePos, diffPos.col, diffPos.row);
						}
                        // The obstacle's own animation runs whether or not it is movable; other
                        // types get only the movable shake, if any.
                        switch (priorObstacle.type) {
						case ObstacleType.Candle1:
							((CandleObstacleController)controller.obstacleControllers[priorObstacle]).AnimateFireworkShake(closePos, basePosition, diffPos);
							break;
						case ObstacleType.Chain1:
						case ObstacleType.Chain2:
							((ChainObstacleController)controller.obstacleControllers[priorObstacle]).AnimateClick();
							break;
						case ObstacleType.Garland1:
						case ObstacleType.Garland2:
						case ObstacleType.Garland3:
						case ObstacleType.Garland4:
							((GarlandObstacleController)controller.obstacleControllers[priorObstacle]).AnimateClick();
							break;
						default:
							break;
						}					
					}
                }

                BlockModel block = BlockManager.Instance.GetBlock(closePos);
				if (block != null) {
					if (block.type != BlockType.PieBlock) {
						BlockManager.Instance.GetBlockController(block).AnimateClick();
					}
				}
			}
		}

		/// <summary>
		/// Lists the origin first, then cells toward the high edge in ascending order, then cells
		/// toward the low edge in descending order. Example: width 9 and col 3 give rightCol 5
		/// (cols 4..8) and leftCol 3 (cols 2, 1, 0), nine cells. Any other DropType yields only the
		/// origin.
		/// </summary>
		public List<SquarePosition> GetFireworkTriggerPositions(SquarePosition self, DropType primaryType) {
			List<SquarePosition> positionsToRemove = new List<SquarePosition> ();
			positionsToRemove.Add (self);

			if (primaryType == DropType.FireworkHorizontal) {
				int rightCol = ServiceProvider.Instance.LevelManager.currentLevel.width - self.col - 1;
                int leftCol = self.col;

				SquarePosition rightDif = SquarePosition.New(self.col, self.row);
				for (int i = 0; i < rightCol; i++) {
					rightDif = rightDif + SquarePosition.Right;
					positionsToRemove.Add (rightDif);
				}

				SquarePosition leftDif = SquarePosition.New(self.col, self.row);
				for (int i = 0; i < leftCol; i++) {
					leftDif = leftDif + SquarePosition.Left;
					positionsToRemove.Add (leftDif);
				}
			} else if (primaryType == DropType.FireworkVertical) {
				int upRow = ServiceProvider.Instance.LevelManager.currentLevel.height - self.row - 1;
                int downRow = self.row;

                SquarePosition upDif = SquarePosition.New(self.col, self.row);
				for (int i = 0; i < upRow; i++) {
					upDif = upDif + SquarePosition.Up;
					positionsToRemove.Add (upDif);
				}

				SquarePosition downDif = SquarePosition.New(self.col, self.row);
				for (int i = 0; i < downRow; i++) {
					downDif = downDif + SquarePosition.Down;
					positionsToRemove.Add (downDif);
				}
			}
			// Off-board and SquareType.None cells are dropped, so an invalid or empty origin can
			// give an empty list.
			List<SquarePosition> result = new List<SquarePosition> ();
            foreach (SquarePosition positionRemove in positionsToRemove) {
                if (BoardManager.Instance.ValidatePosition(positionRemove) && BoardManager.Instance.GetSquare(positionRemove).type != SquareType.None) {
					result.Add (positionRemove);
				}
			}
            return result;
		}

		/// <summary>
		/// The 3x3 block centred on self, filtered by the same rules as the line positions.
		/// </summary>
		public List<SquarePosition> GetBombFireworkPositions(SquarePosition self) {
			List<SquarePosition> positionsToRemove = new List<SquarePosition> ();
			positionsToRemove.Add (self);
			positionsToRemove.Add (self + SquarePosition.Up);
			positionsToRemove.Add (self + SquarePosition.TopLeft);
			positionsToRemove.Add (self + SquarePosition.TopRight);
			positionsToRemove.Add (self + SquarePosition.Left);
			positionsToRemove.Add (self + SquarePosition.Right);
			positionsToRemove.Add (self + SquarePosition.BottomLeft);
			positionsToRemove.Add (self + SquarePosition.BottomRight);
			positionsToRemove.Add (self + SquarePosition.Down);

			List<SquarePosition> result = new List<SquarePosition> ();
			foreach (SquarePosition positionRemove in positionsToRemove) {
                if (BoardManager.Instance.ValidatePosition(positionRemove) && BoardManager.Instance.GetSquare(positionRemove).type != SquareType.None) {
					result.Add (positionRemove);
				}
			}
			return result;
		}

		/// <summary>
		/// The class declares no fields, so there is nothing to reset.
		/// </summary>
		public void Clear()
		{
			
		}
	}
}
