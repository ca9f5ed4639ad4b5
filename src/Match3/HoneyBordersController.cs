/*
 * Refreshes honey border pieces at a square and its eight neighbours, reaching every piece whose
 * 2x2 sample includes that square; Clear passes to the view.
 */
using UnityEngine;

namespace Match3
{
	public class HoneyBordersController : MonoBehaviour
	{
		public HoneyBordersView honeyBordersView;

		public void UpdateBordersAt(SquarePosition position)
		{
			honeyBordersView.UpdateBordersAt(position);
			foreach (var neighbour in SquarePosition.EightNeighbours)
			{
				honeyBordersView.UpdateBordersAt(position + neighbour);
			}
		}
		
		public void Clear()
		{
			honeyBordersView.ClearBorders();
		}
	}
}
