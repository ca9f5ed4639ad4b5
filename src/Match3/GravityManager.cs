/*
 * Moves drop containers down the board using a path searcher, the spawn manager and board locks.
 * CheckSquareGravities sorts a batch of squares into movable, empty spawner and other empty
 * squares and handles them in that order, while CheckSquareGravity is the single-square entry that
 * either pulls a container into an empty square or lets a container fall. Fall locks the target,
 * starts the container animation and chains further gravity checks from its callbacks, moving the
 * container reference to the target right after the animation starts. Containers are flagged
 * unstable while falling and stable on landing, and landing on an exit point can remove a cookie
 * drop instead.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

namespace Match3
{
	public class GravityManager : MonoBehaviour
	{
		public static GravityManager Instance;

		private GravityPathSearcher gravityPathSearcher = new GravityPathSearcher();

		/// <summary>
		/// While true, CheckSquareGravity returns false without acting; EnableGravity clears it and
		/// reprocesses the level.
		/// </summary>
		private bool disableGravity = false;

		private void Awake()
		{
			Instance = this;
		}

		public void Init()
		{
			disableGravity = false;
		}

		public void CheckSquareGravities(List<SquarePosition> positions)
		{
			List<SquarePosition> movables = new List<SquarePosition>();
			List<SquarePosition> normals = new List<SquarePosition>();
			List<SquarePosition> spawners = new List<SquarePosition>();

			foreach (SquarePosition position in positions)
			{
				var square = BoardManager.Instance.GetSquare(position);

				if (square.IsEmpty())
				{
					if (SpawnManager.Instance.IsSpawnPoint(position))
					{
						spawners.Add(position);
					}
					else
					{
						normals.Add(position);
					}
				}
				else
				{
					// Occupied squares that cannot move go into no list.
					if (square.CanMove())
					{
						movables.Add(position);
					}
				}
			}

			// Movables are handled in ascending row order before any empty square is filled.
			movables.Sort((d1, d2)=> d1.row.CompareTo(d2.row));

			foreach (SquarePosition position in movables)
			{
				CheckSquareGravity(position);
			}

			// Per column, the most recently recorded empty square; later empties in that column
			// are compared to it by row.
			Dictionary<int, SquarePosition> earlyEmptiesByCol = new Dictionary<int, SquarePosition>();

			//  CREATE ALWAYS FIRST AND BEGIN GRAVITY ADAPT
			foreach (SquarePosition position in spawners)
			{
				SpawnManager.Instance.ActSpawner(position);

				// GRAVITY
				if (!earlyEmptiesByCol.ContainsKey(position.col))
				{
					// Only the first spawner of each column is recorded.
					earlyEmptiesByCol.Add(position.col, position);
				}
			}

			// Descending row, so within a column each later square has a row no greater than the
			// one before it.
			normals.Sort((d1, d2) => d2.row.CompareTo(d1.row));

			foreach (SquarePosition position in normals)
			{
				// GRAVITY 
				if (!earlyEmptiesByCol.ContainsKey(position.col))
				{
					earlyEmptiesByCol.Add(position.col, position);

					// IF CONTAINS SQUARE CANNOT MOVE THEN REMOVE
					if (!CheckSquareGravity(position))
					{
						// A failed first attempt leaves the column unrecorded, so the next empty
						// there is again treated as first.
						earlyEmptiesByCol.Remove(position.col);
					}
				}
				else
				{
					// Recorded row 5 and this square at row 3 give rowDif 2: gravity is tried and
					// the record moves only on success; row 4 gives 1: gravity runs only if
					// nothing can fall from position + Up, and the record moves regardless.
					var rowDif = earlyEmptiesByCol[position.col].row - position.row;

					if (rowDif > 1)
					{
						if (CheckSquareGravity(position))
							earlyEmptiesByCol[position.col] =  position;
					}
					else if (rowDif == 1)
					{
						if (!gravityPathSearcher.IsFallable(position, position + SquarePosition.Up))
							CheckSquareGravity(position);

						earlyEmptiesByCol[position.col] =  position;
					}
					else
					{
						earlyEmptiesByCol[position.col] =  position;

						CheckSquareGravity(position);
					}
				}
			}
		}

		public bool CheckSquareGravity(SquarePosition position)
		{
			// Returns false when gravity is off or the square is locked; otherwise it branches on
			// whether the square holds a container.
			if(disableGravity) return false;

			if (BoardManager.Instance.IsLocked(position)) return false;

			var square = BoardManager.Instance.GetSquare(position);
			if (!square.IsEmpty())
			{
				return CheckMovableGravity(position);
			}
			else
			{
				return CheckEmptyGravity(position);
			}
		}

		private bool CheckEmptyGravity(SquarePosition position)
		{
			SquarePosition target = gravityPathSearcher.FindPathForEmpty(position);

			// With no source found, the square itself is used, and it only acts if it is an empty
			// spawn point.
			if (target == null) target = position;

			if (target.squareModel.IsEmpty())
			{
				//  FIND SPAWNER UP FALL
				if (SpawnManager.Instance.IsSpawnPoint(target))
				{
					SpawnManager.Instance.ActSpawner(target);

					return true;
				}
			}
			else
			{
				return CheckMovableGravity(target);
			}
			return false;
		}

		private bool CheckMovableGravity(SquarePosition position)
		{
			if (BoardManager.Instance.IsLocked(position)) return false;

			if(!position.squareModel.CanMove()) return false;

			GravityPath path = gravityPathSearcher.FindPathForMovable(position);

			if (path != null)
			{
				Fall(path);

				SetUnstable(position.squareModel);

				return true;
			}
			else
			{
				// With no path, a portal entrance may still move the container; without a portal,
				// or when the portal fails, the container is marked stable where it is.
				if (SpawnManager.Instance.IsPortalInPoint(position))
				{
					if(SpawnManager.Instance.ActPortal(position))
					{
						return true;
					}
					else
					{
						SetStable(position.squareModel);
						return false;
					}
				}
				else
				{
					SetStable(position.squareModel);
				}
			}

			return false;
		}

		public bool SearchTopSquare(SquarePosition position)
		{
			return gravityPathSearcher.SearchBasicMovable(position);
		}

		private void Fall(GravityPath path)
		{
			var sourcePosition = path.from;
			var targetPosition = path.to;

			ContainerController cont = ContainerManager.Instance.GetContainerController(sourcePosition.squareModel);

			// A container already in motion is left alone, though the caller still reports
			// success.
			if (cont.isMoving) return;

			// The lock key joins both positions; the second callback unlocks with the same string,
			// so both must match.
			BoardManager.Instance.LockSquare(targetPosition, sourcePosition.ToString() + targetPosition.ToString());

			SetUnstable(sourcePosition);

			string trackerKey = AnimationTracker.Instance.RegisterAnimation(cont.gameObject, "Fall " + sourcePosition.ToString() + targetPosition.ToString());
			cont.AnimateTo(path, () =>
				{
					// Refill the vacated source; if nothing fills it, try the side neighbours in
					// random order so neither side always goes first.
					if (!CheckSquareGravity(sourcePosition))
					{
						if (UnityEngine.Random.Range(0, 2) == 0)
						{
							CheckSquareGravity(sourcePosition + SquarePosition.Left);
							CheckSquareGravity(sourcePosition + SquarePosition.Right);
						}
						else
						{
							CheckSquareGravity(sourcePosition + SquarePosition.Right);
							CheckSquareGravity(sourcePosition + SquarePosition.Left);
						}
					}
				},
				() =>
				{
					// Unlock and let the container keep falling from the target; lastCurveIndex
					// resets only when it ends in a real, occupied square.
					BoardManager.Instance.UnlockSquare(targetPosition, sourcePosition.ToString() + targetPosition.ToString());

					CheckSquareGravity(targetPosition);

					if (targetPosition.squareModel.type != SquareType.None && !targetPosition.squareModel.IsEmpty())
					{
						cont.lastCurveIndex = 0;
					}
				},
				() =>
				{
					// A match is checked only once the container is stable, and the tracker entry
					// is released in any case.
					if (IsStable(targetPosition))
					{
						MatchManager.Instance.CheckLocalMatch(targetPosition);
					}

					AnimationTracker.Instance.UnregisterAnimation(trackerKey);
				});

			// The model moves right after the animation starts, so later gravity checks see the
			// source as empty.
			targetPosition.squareModel.container = sourcePosition.squareModel.container;
			sourcePosition.squareModel.container = null;
		}

		public void DisableGravity()
		{
			disableGravity = true;
		}

		public void EnableGravity()
		{
			// Every non-None square of the current level is then reprocessed in one batch.
			disableGravity = false;
			List<SquarePosition> targetSquares = new List<SquarePosition>();
			foreach (var squareModel in ServiceProvider.Instance.LevelManager.currentLevel.squares.Values)
			{
				if (squareModel.type != SquareType.None)
				{
					targetSquares.Add(squareModel.pos);
				}
			}

			Instance.CheckSquareGravities(targetSquares);
		}

		public void SetStable(SquareModel model)
		{
			// Only occupied squares not yet stable are handled, so the landing animation runs once
			// per landing.
			if (!model.IsEmpty() && !model.container.stable)
			{
				model.container.stable = true;

				// When an exit point takes the drop, the view refresh and fall-stop animation are
				// skipped.
				if (!CheckExitPoint(model.pos))
				{
					ContainerController cont = ContainerManager.Instance.GetContainerController(model);
					if (cont != null)
					{
						cont.SetModel(model.container);

						cont.AnimateFallStop();
					}
				}
			}
		}
		public void SetStable(SquarePosition position)
		{
			var squareModel = BoardManager.Instance.GetSquare(position);

			SetStable(squareModel);
		}

		public void SetUnstable(SquareModel model)
		{
			if (!model.IsEmpty())
			{
				model.container.stable = false;
			}
		}

		public void SetUnstable(SquarePosition position)
		{
			var squareModel = BoardManager.Instance.GetSquare(position);

			SetUnstable(squareModel);
		}

		// TRUE: CONTAINER STABLE / FALSE: CONTAINER UNSTABLE
		public bool IsStable(SquarePosition pos)
		{
			var squareModel = BoardManager.Instance.GetSquare(pos);

			// None-type and empty squares count as stable.
			return squareModel.type == SquareType.None || squareModel.IsEmpty() || squareModel.container.stable;
		}

		public bool CheckExitPoint(SquarePosition pos)
		{
			// Only a cookie drop on an exit square is consumed; any other case returns false.
			var squareModel = BoardManager.Instance.GetSquare(pos);

			//  NOW EXIT POINT WORKS ONLY WITH COOKIE
			if (squareModel.isExitPoint && squareModel.HasDrop() && DropManager.Instance.IsCookie(squareModel.container.drop.type))
			{
				var exitDrop = squareModel.container.drop.type;

				// The square stays locked under this key until the removal callback unlocks it and
				// reruns gravity so it can refill.
				BoardManager.Instance.LockSquare(squareModel.pos, squareModel.pos.ToString() + " CookieAnimal");

				DropManager.Instance.RemoveDrop(squareModel.pos ,
					()=>
					{
						BoardManager.Instance.UnlockSquare(squareModel.pos, squareModel.pos.ToString() + " CookieAnimal");

						Instance.CheckSquareGravity(squareModel.pos);
					},
					()=>{}, false);

				TargetManager.Instance.CreateDropTween(squareModel.pos, exitDrop, 0, 0);

				AudioPool.Instance.Play(Match3AudioType.TeaCupDestroy);

				return true;
			}

			return false;
		}

		public void Clear()
		{
		}
	}

}
