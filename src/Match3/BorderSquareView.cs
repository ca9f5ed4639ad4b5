/*
 * Picks the sprite and rotation of one board-outline tile from the four squares around its corner:
 * the square at its position and the ones above, to the right and to the top right. A missing
 * square counts as SquareType.None. The sprites come from the debug manager's selected board set.
 * How many squares are filled chooses between the inside, outer corner, side, cross and inner
 * corner sprites, or no sprite at all. A rotation in 90-degree steps then turns the sprite toward
 * the filled squares.
 */
using UnityEngine;

namespace Match3
{
    public class BorderSquareView : MonoBehaviour
    {
        public Sprite CornerInner;
        public Sprite CornerOuter;
        public Sprite Side;
        public Sprite Inside;
        public Sprite Cross;

        public SpriteRenderer SpriteRef;

        private SquarePosition pos;

        public void SetPos(SquarePosition pos)
        {
            this.pos = pos;
        }

        public void SetBorder()
        {
            // GetSquare can return null for cells off the board, and those cells fall back to
            // SquareType.None.
            SquareModel squareCurrent = BoardManager.Instance.GetSquare(pos);
            SquareType current = squareCurrent != null ? squareCurrent.type : SquareType.None;

            SquareModel squareTop = BoardManager.Instance.GetSquare(pos + SquarePosition.Up);
            SquareType top = squareTop != null ? squareTop.type : SquareType.None;

            SquareModel squareRight = BoardManager.Instance.GetSquare(pos + SquarePosition.Right);
            SquareType right = squareRight != null ? squareRight.type : SquareType.None;

            SquareModel squareTopRight = BoardManager.Instance.GetSquare(pos + SquarePosition.TopRight);
            SquareType topRight = squareTopRight != null ? squareTopRight.type : SquareType.None;

            // The branches below read this sum as how many of the four squares are Base: 4 means
            // all of them and 0 means none.
            int count = (int) current + (int) top + (int) right + (int) topRight;

            // Replaces the inspector sprites with the five entries of the selected board set, in
            // the order inner corner, outer corner, side, inside, cross.
            CornerInner = DebugManager.Instance.GetSelectedBoardSprites()[0];
            CornerOuter = DebugManager.Instance.GetSelectedBoardSprites()[1];
            Side = DebugManager.Instance.GetSelectedBoardSprites()[2];
            Inside = DebugManager.Instance.GetSelectedBoardSprites()[3];
            Cross = DebugManager.Instance.GetSelectedBoardSprites()[4];

            if (count == 4)
            {
                SpriteRef.sprite = Inside;
            }
            else if (count == 3)
            {
                // Three filled squares leave one gap, and the rotation follows the empty square
                // counterclockwise. An empty bottom-left (current) gives 0 degrees, bottom-right
                // 90, top-right 180 and top-left 270.
                SpriteRef.sprite = CornerOuter;

                if (current == SquareType.None)
                {
                    transform.rotation = Quaternion.Euler(0f, 0f, 0f);
                }
                else if (right == SquareType.None)
                {
                    transform.rotation = Quaternion.Euler(0f, 0f, 90f);
                }
                else if (topRight == SquareType.None)
                {
                    transform.rotation = Quaternion.Euler(0f, 0f, 180f);
                }
                else
                {
                    transform.rotation = Quaternion.Euler(0f, 0f, 270f);
                }
            }
            else if (count == 2)
            {
                // Two filled squares that share an edge give a side turned toward that pair. The
                // bottom pair gives 0 degrees, the right column 90, the top pair 180 and the left
                // column 270.
                SpriteRef.sprite = Side;

                if (current == SquareType.Base && right == SquareType.Base)
                {
                    transform.rotation = Quaternion.Euler(0f, 0f, 0f);
                }
                else if (right == SquareType.Base && topRight == SquareType.Base)
                {
                    transform.rotation = Quaternion.Euler(0f, 0f, 90f);
                }
                else if (topRight == SquareType.Base && top == SquareType.Base)
                {
                    transform.rotation = Quaternion.Euler(0f, 0f, 180f);
                }
                else if (top == SquareType.Base && current == SquareType.Base)
                {
                    transform.rotation = Quaternion.Euler(0f, 0f, 270f);
                }
                else
                {
                    // Only diagonal pairs are left here. Current with top right turns 0 degrees,
                    // and top with right turns 90.
                    SpriteRef.sprite = Cross;

                    if (current == SquareType.Base && topRight == SquareType.Base)
                    {
                        transform.rotation = Quaternion.Euler(0f, 0f, 0f);
                    }
                    else if (top == SquareType.Base && right == SquareType.Base)
                    {
                        transform.rotation = Quaternion.Euler(0f, 0f, 90f);
                    }
                }
            }
            else if (count == 1)
            {
                // A single filled square gets an inner corner turned toward it, in the same
                // counterclockwise order. The top-left square is the fallback at 270 degrees.
                SpriteRef.sprite = CornerInner;

                if (current == SquareType.Base)
                {
                    transform.rotation = Quaternion.Euler(0f, 0f, 0f);
                }
                else if (right == SquareType.Base)
                {
                    transform.rotation = Quaternion.Euler(0f, 0f, 90f);
                }
                else if (topRight == SquareType.Base)
                {
                    transform.rotation = Quaternion.Euler(0f, 0f, 180f);
                }
                else
                {
                    transform.rotation = Quaternion.Euler(0f, 0f, 270f);
                }
            }
            else
            {
                // Any other count, including zero, shows nothing.
                SpriteRef.sprite = null;
            }
        }
    }
}
