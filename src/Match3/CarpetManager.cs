/*
 * Keeps the set of carpeted squares and spreads carpet across the board. While a level loads,
 * CreateCarpetModel records positions and adds them to the limit counter. InitLevel then builds
 * visuals for them: pooled item objects in item mode, otherwise border updates. During play,
 * TryCreateCarpet and TryCreateCarpets spread carpet only from a carpeted source that may spread,
 * and each new carpet adds to the Carpet target. Clear resets the set, the borders and the pooled
 * objects.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Match3
{
	public class CarpetManager : MonoBehaviour
	{
		public static CarpetManager Instance;
		public CarpetBordersController carpetBordersController;
		public GameObject carpetItemPrefab;
		public GameObject carpetAnimationPrefab;
		public Transform carpetRoot;
		/// <summary>
		/// Chooses per-square pooled objects (true) or the border controller (false). In border
		/// mode carpetObjects stays empty.
		/// </summary>
		public bool itemMode = true;
		private HashSet<SquarePosition> carpets = new HashSet<SquarePosition>();
		/// <summary>
		/// Dictionary.Add throws on a repeated key, so each position may get only one object until
		/// Clear.
		/// </summary>
		private Dictionary<SquarePosition, GameObject> carpetObjects = new Dictionary<SquarePosition, GameObject>();

		void Awake()
		{
			Instance = this;
		}

		/// <summary>
		/// Only builds visuals, so the carpet models must be created before this runs.
		/// </summary>
		public void InitLevel(LevelModel levelModel)
		{
			foreach (SquarePosition carpetPosition in carpets)
			{
				if (itemMode)
				{
					CreateCarpetObject(carpetPosition);
				}
				else
				{
					carpetBordersController.UpdateBordersAt(carpetPosition);
				}
			}
		}

		/// <summary>
		/// Performs no duplicate check: the HashSet ignores a repeated position, but the counter is
		/// still incremented. CrateCarpetImmediate checks HasCarpet before calling this.
		/// </summary>
		public void CreateCarpetModel(SquareModel square, ObstacleType obstacleType)
		{
			LimitManager.Instance.AddToCounter(square, obstacleType);
			carpets.Add(square.pos);
		}

		public void CreateCarpetObject(SquarePosition position)
		{
			GameObject carpetObj = TrashMan.spawn(carpetItemPrefab, BoardManager.Instance.SquarePositionToRealGlobalPosition(position), Quaternion.identity);
			carpetObj.transform.SetParent(carpetRoot);
			carpetObjects.Add(position, carpetObj);
		}

		/// <summary>
		/// Needs at least one carpeted position and at least one spreadable one, which need not be
		/// the same square. It then tries every position, and CreateCarpetAt skips those already
		/// carpeted.
		/// </summary>
		public void TryCreateCarpets(List<SquarePosition> positions)
		{
			if (HasAnyCarpet(positions) && CanSpreadCarpet(positions))
			{
				CreateCarpetsAt(positions);
			}
		}

		public void TryCreateCarpet(SquarePosition sourcePosition, SquarePosition position)
		{
			if (HasCarpet(sourcePosition) && CanSpreadCarpet(sourcePosition))
			{
				CreateCarpetAt(position);
			}
		}

		public void CreateCarpetsAt(List<SquarePosition> positions)
		{
			foreach (SquarePosition position in positions)
			{
				CreateCarpetAt(position);
			}
		}

		/// <summary>
		/// The target must be uncarpeted, on the board, free of blocks, and a square whose type is
		/// not None. If it holds an obstacle, its container must allow spreading.
		/// </summary>
		public void CreateCarpetAt(SquarePosition position)
		{
			if (!HasCarpet(position) && BoardManager.Instance.ValidatePosition(position) && CheckSquare(position))
			{
				SquareModel square = BoardManager.Instance.GetSquare(position);
				if (square != null && square.type != SquareType.None)
				{
					if (!square.HasObstacle() || square.container.AllowCarpetSpread())
					{
						CrateCarpetImmediate(position);
					}
				}
			}
		}

		/// <summary>
		/// In border mode a pooled animation is spawned; borders update when it fires its event,
		/// and it is despawned when it completes.
		/// </summary>
		public void CrateCarpetImmediate(SquarePosition position)
		{
			if (!HasCarpet(position))
			{
				CreateCarpetModel(BoardManager.Instance.GetSquare(position), ObstacleType.Carpet1);
				if (itemMode)
				{
					CreateCarpetObject(position);
				}
				else
				{
					GameObject carpetObj = TrashMan.spawn(carpetAnimationPrefab, BoardManager.Instance.SquarePositionToRealGlobalPosition(position), Quaternion.identity);
					carpetObj.transform.SetParent(carpetRoot);
					CarpetAnimationComponent component = carpetObj.GetComponent<CarpetAnimationComponent>();

					//Register border update
					component.RegisterUpdateBordersEvent(() =>
					{
						carpetBordersController.UpdateBordersAt(position);
					});

					component.RegisterAnimationCompleteEvent(() =>
					{
						TrashMan.despawn(carpetObj);
					});
				}

				TargetManager.Instance.AddToTarget(TargetType.Carpet);
			}
		}

		private bool CheckSquare(SquarePosition position)
		{
			return BlockManager.Instance.GetBlock(position) == null;
		}

		public bool CanSpreadCarpet(List<SquarePosition> positions)
		{
			foreach (SquarePosition position in positions)
			{
				if (CanSpreadCarpet(position))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// A carpet under an obstacle spreads only when that obstacle's container allows it.
		/// </summary>
		public bool CanSpreadCarpet(SquarePosition position)
		{
			if (HasCarpet(position))
			{
				if (!position.squareModel.HasObstacle() || position.squareModel.container.AllowCarpetSpread())
				{
					return true;
				}
			}
			return false;
		}

		public bool HasAnyCarpet(List<SquarePosition> positions)
		{
			foreach (SquarePosition position in positions)
			{
				if (HasCarpet(position))
				{
					return true;
				}
			}
			return false;
		}

		public bool HasCarpet(SquarePosition position)
		{
			return carpets.Contains(position);
		}

		public bool CanCarryCarpet(SquarePosition position)
		{
			if (HasCarpet(position) && BoardManager.Instance.ValidatePosition(position) && CanSpreadCarpet(position))
			{
				return true;
			}
			else
			{
				return false;
			}
		}

		public void Clear()
		{
			carpets.Clear();
			carpetBordersController.Clear();

			foreach (GameObject carpetGameobject in carpetObjects.Values)
			{
				TrashMan.despawn(carpetGameobject);
			}
			carpetObjects.Clear();
		}
	}
}
