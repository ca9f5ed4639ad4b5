/*
 * Refreshes jam border pieces at a square and its eight neighbours, reaching every piece whose 2x2
 * sample includes that square; Clear passes to the view.
 */
using UnityEngine;

namespace Match3
{
	public class JamBordersController : MonoBehaviour
	{
		public JamBordersView jamBordersView;

		public void UpdateBordersAt(SquarePosition position)
		{
			jamBordersView.UpdateBordersAt(position);
			foreach (var neighbour in SquarePosition.EightNeighbours)
			{
				jamBordersView.UpdateBordersAt(position + neighbour);
			}
		}

		public void Clear()
		{
			jamBordersView.ClearBorders();
		}
	}
}
