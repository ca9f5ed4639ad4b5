/*
 * Picks one sprite for a jam border piece from which squares of a 2x2 block hold a Jam1 obstacle:
 * pos and the squares Up, Right and TopRight of it. Each pattern has its own sprite, and the
 * transform is never rotated. SetPos must come before SetBorder, and with no jam in the block the
 * sprite is cleared.
 */
using UnityEngine;

namespace Match3
{
	public class JamBorderView : MonoBehaviour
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
		/// Bottom-left square of the sampled 2x2 block.
		/// </summary>
		private SquarePosition pos;
		

		public void SetPos(SquarePosition pos)
		{
			this.pos = pos;
		}

		public void SetBorder()
		{
			// The flags record which squares matched, since the sprite depends on the pattern, not
			// only the count.
			var count = 0;

			var leftCount = false;
			var squareLeft = BoardManager.Instance.GetSquare(pos);
			if (squareLeft.HasObstacle())
			{
				foreach (var obstacleModel in squareLeft.container.obstacles)
				{
					if (obstacleModel.type == ObstacleType.Jam1)
					{
						leftCount = true;
						count++;
					}
				}
			}

			var leftTop = false;
			var squareLeftTop = BoardManager.Instance.GetSquare(pos + SquarePosition.Up);
			if (squareLeftTop.HasObstacle())
			{
				foreach (var obstacleModel in squareLeftTop.container.obstacles)
				{
					if (obstacleModel.type == ObstacleType.Jam1)
					{
						leftTop = true;
						count++;
					}
				}
			}

			var topRight = false;
			var squareRightTop = BoardManager.Instance.GetSquare(pos + SquarePosition.Right);
			if (squareRightTop.HasObstacle())
			{
				foreach (var obstacleModel in squareRightTop.container.obstacles)
				{
					if (obstacleModel.type == ObstacleType.Jam1)
					{
						topRight = true;
						count++;
					}
				}
			}

			var diagInside = false;
			var squareDInside = BoardManager.Instance.GetSquare(pos + SquarePosition.TopRight);
			if (squareDInside.HasObstacle())
			{
				foreach (var obstacleModel in squareDInside.container.obstacles)
				{
					if (obstacleModel.type == ObstacleType.Jam1)
					{
						diagInside = true;
						count++;
					}
				}
			}

			if (count == 4)
			{
				SpriteRef.sprite = inside;

			} else if (count == 3)
			{
				// With three squares, the inner-corner sprite is named for the missing square; for
				// example, no jam at TopRight gives innerCornerTopRight, and missing pos is the
				// final case.
				if (leftCount && leftTop && topRight)
				{
					SpriteRef.sprite = innerCornerTopRight;
				}else if (leftCount && diagInside && topRight)
				{
					SpriteRef.sprite = innerCornerTopLeft;
				}else if (leftCount && leftTop && diagInside)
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
				// With two squares, the bottom row (pos+Right) gives sideTop, the left column
				// sideRight, the right column sideLeft, and the top row sideBottom. Diagonal pairs
				// get a double-corner sprite, with pos and TopRight giving BL2TR.
				if (leftCount && topRight)
				{
					SpriteRef.sprite = sideTop;
				}
				else if (leftCount && leftTop)
				{
					SpriteRef.sprite = sideRight;
				}
				else if (topRight && diagInside)
				{
					SpriteRef.sprite = sideLeft;
				}
				else if (leftTop && diagInside)
				{
					SpriteRef.sprite = sideBottom;
				}
				else if (leftCount && diagInside)
				{
					SpriteRef.sprite = cornerDoubleBL2TR;
				}
				else
				{
					SpriteRef.sprite = cornerDoubleTL2BR;
				}
			} else if (count == 1)
			{
				// With one square, the corner sprite is named for the filled square: pos
				// bottom-left, Right bottom-right, Up top-left, and TopRight by elimination.
				if (leftCount)
				{
					SpriteRef.sprite = cornerBottomLeft;
				}
				else if (topRight)
				{
					SpriteRef.sprite = cornerBottomRight;
				}
				else if (leftTop)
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
				SpriteRef.sprite = null;
			}
		}
	}
}
