/*
 * Chooses the sprite of one table-cloth outline tile by asking the owning TableClothBordersView
 * which of four cells belong to the cloth. The cells are the tile's own position (p1), the cell
 * above (p2), the cell to the right (p3) and the cell to the top right (p4). How many are present
 * picks the family: fill, inner corner, side, double corner, outer corner or nothing. Which ones
 * are present picks the variant within it. Every variant has its own sprite, so no rotation is
 * applied. SetBordersView and SetPos have to be called before SetBorder.
 */
using UnityEngine;

namespace Match3
{
    public class TableClothBorderView : MonoBehaviour
    {
        public Sprite cornerTopLeft;
        public Sprite cornerTopRight;
        public Sprite cornerBottomLeft;
        public Sprite cornerBottomRight;

        public Sprite cornerDoubleTL2BR;
        public Sprite cornerDoubleBL2TR;
        public Sprite innerCornerTopLeft;
        public Sprite innerCornerTopRight;
        public Sprite innerCornerBottomLeft;
        public Sprite innerCornerBottomRight;
        public Sprite inside;
        public Sprite sideTop;
        public Sprite sideLeft;
        public Sprite sideRight;
        public Sprite sideBottom;

        public SpriteRenderer SpriteRef;

        private SquarePosition pos;
        private TableClothBordersView bordersView;

        public void SetBordersView(TableClothBordersView bordersView)
        {
            this.bordersView = bordersView;
        }

        public void SetPos(SquarePosition pos)
        {
            this.pos = pos;
        }

        public void SetBorder()
        {
            int count = 0;

            bool p1 = false;
            // HasPosition reads the cloth's position list, which the borders view sets in
            // SetBorders.
            if (bordersView.HasPosition(pos))
            {
                p1 = true;
                count++;
            }

            bool p2 = false;
            if (bordersView.HasPosition(pos + SquarePosition.Up))
            {
                p2 = true;
                count++;
            }

            bool p3 = false;
            if (bordersView.HasPosition(pos + SquarePosition.Right))
            {
                p3 = true;
                count++;
            }

            bool p4 = false;
            if (bordersView.HasPosition(pos + SquarePosition.TopRight))
            {
                p4 = true;
                count++;
            }

            if (count == 4)
            {
                SpriteRef.sprite = inside;
            }
            else if (count == 3)
            {
                // With three cells present, the sprite is named after the missing cell's corner.
                // For example, a missing p4 (top right) gives innerCornerTopRight, and the final
                // case covers a missing p1.
                if (p1 && p2 && p3)
                {
                    SpriteRef.sprite = innerCornerTopRight;
                }
                else if (p1 && p4 && p3)
                {
                    SpriteRef.sprite = innerCornerTopLeft;
                }
                else if (p1 && p2 && p4)
                {
                    SpriteRef.sprite = innerCornerBottomRight;
                }
                else
                {
                    SpriteRef.sprite = innerCornerBottomLeft;
                }
            }
            else if (count == 2)
            {
                // With two cells present, a filled bottom row (p1, p3) gives sideTop, the left
                // column gives sideRight, the right column gives sideLeft and the top row gives
                // sideBottom.
                if (p1 && p3)
                {
                    SpriteRef.sprite = sideTop;
                }
                else if (p1 && p2)
                {
                    SpriteRef.sprite = sideRight;
                }
                else if (p3 && p4)
                {
                    SpriteRef.sprite = sideLeft;
                }
                else if (p2 && p4)
                {
                    SpriteRef.sprite = sideBottom;
                }
                else if (p1 && p4)
                {
                    // Diagonal pairs are left here: p1 with p4 gives cornerDoubleBL2TR, and the
                    // remaining pair, p2 with p3, gives cornerDoubleTL2BR.
                    SpriteRef.sprite = cornerDoubleBL2TR;
                }
                else
                {
                    SpriteRef.sprite = cornerDoubleTL2BR;
                }
            }
            else if (count == 1)
            {
                // With one cell present, p1 gives the bottom-left outer corner, p3 the
                // bottom-right, p2 the top-left and otherwise p4 the top-right.
                if (p1)
                {
                    SpriteRef.sprite = cornerBottomLeft;
                }
                else if (p3)
                {
                    SpriteRef.sprite = cornerBottomRight;
                }
                else if (p2)
                {
                    SpriteRef.sprite = cornerTopLeft;
                }
                else
                {
                    SpriteRef.sprite = cornerTopRight;
                }
            }
            else
            {
                // No cell belongs to the cloth, so the tile shows nothing.
                SpriteRef.sprite = null;
            }
        }
    }
}
