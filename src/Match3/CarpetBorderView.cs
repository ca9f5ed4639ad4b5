/*
 * Picks one border sprite for a tile from the carpet state of four squares: its own position and
 * the squares up, right and top-right of it. Each one with carpet in CarpetManager adds to a
 * count. The count chooses the group of sprites (inside, inner corners, sides or double corners,
 * outer corners, or none), and the four flags choose the sprite within that group. SetPos must be
 * called before SetBorder, because SetBorder reads the stored position.
 */
using UnityEngine;
namespace Match3
{
    public class CarpetBorderView : MonoBehaviour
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
        /// <summary>
        /// This square, together with its up, right and top-right neighbours, decides the sprite.
        /// It is set by SetPos and read on each SetBorder call.
        /// </summary>
        private SquarePosition pos;
        public void SetPos(SquarePosition pos)
        {
            this.pos = pos;
        }
        public void SetBorder()
        {
            // carpetCount goes from 0 to 4 and counts how many of the four squares have carpet.
            // The flags below record which ones do.
            int carpetCount = 0;
            bool currentPosHasCarpet = false;
            if (CarpetManager.Instance.HasCarpet(pos))
            {
                currentPosHasCarpet = true;
                carpetCount += 1;
            }
            bool upPosHasCarpet = false;
            if (CarpetManager.Instance.HasCarpet(pos + SquarePosition.Up))
            {
                upPosHasCarpet = true;
                carpetCount += 1;
            }
            bool rightPosHasCarpet = false;
            if (CarpetManager.Instance.HasCarpet(pos + SquarePosition.Right))
            {
                rightPosHasCarpet = true;
                carpetCount += 1;
            }
            bool upRightPosHasCarpet = false;
            if (CarpetManager.Instance.HasCarpet(pos + SquarePosition.TopRight))
            {
                upRightPosHasCarpet = true;
                carpetCount += 1;
            }

            if(carpetCount == 4)
            {
                SpriteRef.sprite = inside;
            } else if(carpetCount == 3)
            {
                //inner corners
                if(currentPosHasCarpet && upPosHasCarpet && rightPosHasCarpet)
                {
                    SpriteRef.sprite = innerCornerTopRight;

                } else if(currentPosHasCarpet && upRightPosHasCarpet && rightPosHasCarpet)
                {
                    SpriteRef.sprite = innerCornerTopLeft;
                }
                else if (currentPosHasCarpet && upPosHasCarpet && upRightPosHasCarpet)
                {
                    SpriteRef.sprite = innerCornerBottomRight;
                }
                else
                {
                    // Only one three-square set is left here: up, right and top-right carpeted,
                    // with this square empty.
                    SpriteRef.sprite = innerCornerBottomLeft;
                }
            } else if(carpetCount == 2)
            {
                //sides
                if (currentPosHasCarpet && rightPosHasCarpet)
                {
                    // Example: this square and the right one carpeted, with up and top-right
                    // empty, gives a count of 2 and the top-side sprite.
                    SpriteRef.sprite = sideTop;
                } else if(currentPosHasCarpet && upPosHasCarpet)
                {
                    SpriteRef.sprite = sideRight;
                }
                else if (rightPosHasCarpet && upRightPosHasCarpet)
                {
                    SpriteRef.sprite = sideLeft;
                }
                else if (upPosHasCarpet && upRightPosHasCarpet)
                {
                    SpriteRef.sprite = sideBottom;
                }
                //double corners
                else if(currentPosHasCarpet && upRightPosHasCarpet)
                {
                    SpriteRef.sprite = cornerDoubleBL2TR;
                }
                else
                {
                    // Reached only when up and right are carpeted and this square and top-right
                    // are empty. This is the diagonal pair opposite the previous case.
                    SpriteRef.sprite = cornerDoubleTL2BR;
                }
            }
            else if(carpetCount == 1)
            {
                if(currentPosHasCarpet)
                {
                    SpriteRef.sprite = cornerBottomLeft;
                } else if (rightPosHasCarpet)
                {
                    SpriteRef.sprite = cornerBottomRight;
                } else if (upPosHasCarpet)
                {
                    SpriteRef.sprite = cornerTopLeft;
                }
                else
                {
                    // Only the top-right square has carpet here.
                    SpriteRef.sprite = cornerTopRight;
                }
            } else
            {
                // No carpet on any of the four squares clears the sprite, so nothing is drawn.
                SpriteRef.sprite = null;
            }
        }
    }
}
