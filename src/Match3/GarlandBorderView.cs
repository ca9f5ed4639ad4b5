/*
 * Keeps a border GameObject on each edge between orthogonally adjacent squares whose prior
 * obstacles are both garlands. UpdateBordersAt re-checks a square's four edges, creating missing
 * borders and destroying ones whose squares no longer qualify. Each edge is stored once, under the
 * square that created it, so every lookup and removal checks both key orders.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Match3
{
	public class GarlandBorderView : MonoBehaviour
	{
		public GameObject borderPrefab;
		public Transform borderRoot;

		/// <summary>
		/// Outer key is the square that created the border; inner key is its neighbour.
		/// </summary>
		private Dictionary<SquarePosition, Dictionary<SquarePosition, GameObject>> borders = new Dictionary<SquarePosition, Dictionary<SquarePosition, GameObject>>();
		
		public void UpdateBordersAt(SquarePosition position)
		{
			UpdateBordersAt(position, position + SquarePosition.Up);
			UpdateBordersAt(position, position + SquarePosition.Down);
			UpdateBordersAt(position, position + SquarePosition.Right);
			UpdateBordersAt(position, position + SquarePosition.Left);
		}

		public void UpdateBordersAt(SquarePosition primaryPosition, SquarePosition secondaryPosition)
		{
			if (CheckPositions(primaryPosition, secondaryPosition))
			{
				// An edge already stored under either square is left as it is, so repeated updates
				// never duplicate a border.
				if (borders.ContainsKey(primaryPosition) && borders[primaryPosition].ContainsKey(secondaryPosition))
					return;

				if (borders.ContainsKey(secondaryPosition) && borders[secondaryPosition].ContainsKey(primaryPosition))
					return;

				var primary = BoardManager.Instance.SquarePositionToRealGlobalPosition(primaryPosition);
				var secondary = BoardManager.Instance.SquarePositionToRealGlobalPosition(secondaryPosition);

				// Placed midway between the two squares' world positions.
				var po = Instantiate(borderPrefab, (primary + secondary)/2, Quaternion.identity, borderRoot);				
				po.transform.localRotation = Quaternion.identity;

				if (!borders.ContainsKey(primaryPosition))
					borders.Add(primaryPosition, new Dictionary<SquarePosition, GameObject>());
				
				borders[primaryPosition].Add(secondaryPosition, po);

				// A column difference means the squares sit side by side, so the border is turned
				// 90 degrees.
				SquarePosition offset = primaryPosition - secondaryPosition;
				if (offset.col != 0)
				po.transform.Rotate(0, 0, 90);

			} else
			{
				// The edge no longer qualifies, so whichever stored copy exists is destroyed and
				// removed; nothing happens if there is none.
				if (borders.ContainsKey(primaryPosition) && borders[primaryPosition].ContainsKey(secondaryPosition))
				{
					Destroy(borders[primaryPosition][secondaryPosition]);
					borders[primaryPosition].Remove(secondaryPosition);
					return;
				}
				
				if (borders.ContainsKey(secondaryPosition) && borders[secondaryPosition].ContainsKey(primaryPosition))
				{
					Destroy(borders[secondaryPosition][primaryPosition]);
					borders[secondaryPosition].Remove(primaryPosition);
					return;
				}
			}
		}

		/// <summary>
		/// Gathers borders on all four edges from either key order; a square without borders yields
		/// an empty list.
		/// </summary>
		public List<GameObject> GetBordersFor(SquarePosition position)
		{
			List<GameObject> res = new List<GameObject>();

			foreach (SquarePosition neighbour in SquarePosition.FourNeighbours)
			{
				if (borders.ContainsKey(position) && borders[position].ContainsKey(position + neighbour))
				{
					res.Add(borders[position][position + neighbour]);
				}
				
				if (borders.ContainsKey(position + neighbour) && borders[position + neighbour].ContainsKey(position))
				{
					res.Add(borders[position + neighbour][position]);
				}
			}

			return res;
		}

		public void ClearBorders()
		{
			foreach (var squarePosition in borders.Keys)
			{
				foreach (var border in borders[squarePosition].Values)
				{
					Destroy(border);
				}
			}
			
			borders.Clear();
		}

		/// <summary>
		/// True only if both squares hold obstacles and the prior obstacle of each is a garland
		/// type.
		/// </summary>
		public bool CheckPositions(SquarePosition primaryPosition, SquarePosition secondaryPosition)
		{
			if (primaryPosition.squareModel.HasObstacle() && secondaryPosition.squareModel.HasObstacle())
			{
				var primaryObstacle = primaryPosition.squareModel.container.GetPriorObstacle();
                if (ObstacleManager.Instance.IsGarland(primaryObstacle.type))
                {
                    var secondaryObstacle = secondaryPosition.squareModel.container.GetPriorObstacle();
                    if (ObstacleManager.Instance.IsGarland(secondaryObstacle.type))
                    {
						return true;
					}
                }
			}

			return false;
		}
	}
}
