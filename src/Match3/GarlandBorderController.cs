/*
 * Thin facade that passes garland border updates, lookups and clearing straight to its
 * GarlandBorderView, adding no logic of its own.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Match3
{
	public class GarlandBorderController : MonoBehaviour
	{
		public GarlandBorderView garlandBorderView;

		public void UpdateBordersAt(SquarePosition position)
		{
			garlandBorderView.UpdateBordersAt(position);
		}

		public List<GameObject> GetBordersFor(SquarePosition position)
		{
			return garlandBorderView.GetBordersFor(position);
		}

		public void Clear()
		{
			garlandBorderView.ClearBorders();
		}
	}
}
