/*
 * Forwards the building and clearing of board borders to its assigned BoardBordersView.
 */
using UnityEngine;

namespace Match3
{
    public class BoardBordersController : MonoBehaviour
    {
        public BoardBordersView boardBordersView;

        public void SetBorders()
        {
            boardBordersView.SetBorders();
        }

        public void Clear()
        {
            boardBordersView.ClearBorders();
        }
    }
}
