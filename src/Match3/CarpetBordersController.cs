/*
 * Refreshes the carpet border tiles around one square.
 */
using UnityEngine;

namespace Match3
{
    public class CarpetBordersController : MonoBehaviour
    {
        public CarpetBordersView carpetBordersView;

        public void UpdateBordersAt(SquarePosition position)
        {
            // The cell itself and every offset in SquarePosition.EightNeighbours are updated, nine
            // calls in all.
            carpetBordersView.UpdateBordersAt(position);

            foreach (SquarePosition EightNeighbour in SquarePosition.EightNeighbours)
            {
                carpetBordersView.UpdateBordersAt(position + EightNeighbour);
            }
        }

        public void Clear()
        {
            carpetBordersView.ClearBorders();
        }
    }
}
