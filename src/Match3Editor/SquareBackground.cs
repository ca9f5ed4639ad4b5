/*
 * Draws one cell of the board's border art from the four squares that meet at its corner point.
 * Awake takes the shared Board from the ServiceLocator, Init stores the grid coordinates, and
 * SetBorder needs both to have run first. SetBorder reads the square types at (x,y), (x,y-1),
 * (x-1,y) and (x-1,y-1), picks a sprite from their summed values and turns the transform so the
 * sprite faces the right way.
 */
using Match3;
using UnityEngine;
using UnityEngine.UI;

namespace Match3Editor
{
    public class SquareBackground : MonoBehaviour
    {
        public Sprite CornerInner;
        public Sprite CornerOuter;
        public Sprite Side;
        public Sprite Inside;
        public Sprite Cross;
        public Sprite Alpha0;
        public Image Image;

        private Board _board;
        /// <summary>
        /// Grid coordinates of the corner point, set by Init; SetBorder also reads the squares one
        /// step lower in x and in y.
        /// </summary>
        private int x;
        private int y;

        private void Awake()
        {
            _board = ServiceLocator.Instance.Board;
        }

        public void Init(int x, int y)
        {
            this.x = x;
            this.y = y;
        }


        public void SetBorder()
        {
            SquareType a = _board.GetSquareType(x,y);
            SquareType b = _board.GetSquareType(x,y-1);
            SquareType c = _board.GetSquareType(x-1,y);
            SquareType d = _board.GetSquareType(x-1,y-1);



            // The branches read the sum as a count of Base squares among a, b, c and d: 4 fills
            // the cell, 3 draws an outer corner around one gap, 2 a side or a diagonal cross, 1 an
            // inner corner, and anything else the transparent sprite.
            int sum = (int)a + (int)b + (int)c + (int)d;
            
            if (sum == 4)
            {
                Image.sprite =Inside;
            }
            else if (sum == 3)
            {
                Image.sprite =CornerOuter;

                
                // The rotation follows whichever of the four squares is the gap; for example a gap
                // at a (the square at x,y) turns the corner 180 degrees.
                if (a == SquareType.None)
                {
                    transform.rotation = Quaternion.Euler(0,0,180);
                }
                else if (c == SquareType.None)
                {
                    transform.rotation = Quaternion.Euler(0,0,270);
                }
                else if (d == SquareType.None)
                {
                    transform.rotation = Quaternion.Euler(0,0,0);
                }
                else
                {
                    transform.rotation = Quaternion.Euler(0,0,90);
                }
            }
            else if (sum == 2)
            {
                Image.sprite =Side;
                
                if (a == SquareType.Base && c == SquareType.Base)
                {
                    transform.rotation = Quaternion.Euler(0,0,180);
                }
                else if (c == SquareType.Base && d == SquareType.Base)
                {
                    transform.rotation = Quaternion.Euler(0,0,270);
                }
                else if (d == SquareType.Base && b == SquareType.Base)
                {
                    transform.rotation = Quaternion.Euler(0,0,0);
                }
                else if (b == SquareType.Base && a == SquareType.Base)
                {
                    transform.rotation = Quaternion.Euler(0,0,90);
                }
                else
                {
                    // No shared edge matched, so the two Base squares sit on a diagonal: a with d
                    // gives 180, b with c gives 270, and if neither pair holds the previous
                    // rotation stays.
                    Image.sprite=Cross;
                    if (a == SquareType.Base && d == SquareType.Base)
                    {
                        transform.rotation = Quaternion.Euler(0, 0, 180);
                    }
                    else if (b == SquareType.Base && c == SquareType.Base)
                    {
                        transform.rotation = Quaternion.Euler(0,0,270);
                    }
                }
            }
            else if (sum == 1)
            {
                Image.sprite =CornerInner;
                if (a == SquareType.Base)
                {
                    transform.rotation = Quaternion.Euler(0,0,180);
                }
                else if (c == SquareType.Base)
                {
                    transform.rotation = Quaternion.Euler(0,0,270);
                }
                else if (d == SquareType.Base)
                {
                    transform.rotation = Quaternion.Euler(0,0,360);
                }
                else
                {
                    transform.rotation = Quaternion.Euler(0,0,90);
                }
            }
            else
            {
                // Rotation is not reset here, so it keeps whatever an earlier call set.
                Image.sprite=Alpha0;
            }
        }
    }
}
