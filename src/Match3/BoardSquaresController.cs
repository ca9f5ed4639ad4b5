/*
 * Passes square building, collider toggling and clearing straight to its assigned
 * BoardSquaresView. SetColliders reaches only the squares created by an earlier SetSquares.
 */
using UnityEngine;

namespace Match3
{
    public class BoardSquaresController : MonoBehaviour
    {
        public BoardSquaresView boardSquaresView;

        public void SetSquares()
        {
            boardSquaresView.SetSquares();
        }

        public void SetColliders(bool enable)
        {
            boardSquaresView.SetColliders(enable);
        }

        public void Clear()
        {
            boardSquaresView.ClearSquareObjects();
        }
    }
}
