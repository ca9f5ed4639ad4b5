/*
 * Draws one honey border piece for the corner shared by a 2x2 block: pos and the squares Up, Right
 * and TopRight of it. SetPos must be called before SetBorder. SetBorder counts the honey squares
 * and picks a sprite and rotation from that count and from which squares are set.
 */
using UnityEngine;

namespace Match3
{
	public class HoneyBorderView : MonoBehaviour
	{
		public Sprite CornerInner;
		public Sprite CornerOuter;
		public Sprite Side;
		public Sprite Inside;
		public Sprite Cross;


		public SpriteRenderer SpriteRef;

		/// <summary>
		/// Bottom-left square of the sampled 2x2 block.
		/// </summary>
		private SquarePosition pos;

		public void SetPos(SquarePosition pos)
		{
			this.pos = pos;
		}

		/// <summary>
		/// Samples the squares at pos, above, right and top-right. Each square holding honey raises
		/// the count once.
		/// </summary>
		public void SetBorder()
		{
			// The four flags record which squares matched, because the rotation needs more than
			// the count.
			var count = 0;

			var leftCount = false;
			var squareLeft = BoardManager.Instance.GetSquare(pos);
			if (squareLeft.HasObstacle())
			{
				foreach (var obstacleModel in squareLeft.container.obstacles)
				{
                    if (ObstacleManager.Instance.IsHoney(obstacleModel.type))
                    {
						leftCount = true;
						count++;
						break;
					}
				}
			}

			var leftTop = false;
			var squareLeftTop = BoardManager.Instance.GetSquare(pos + SquarePosition.Up);
			if (squareLeftTop.HasObstacle())
			{
				foreach (var obstacleModel in squareLeftTop.container.obstacles)
				{					
                    if (ObstacleManager.Instance.IsHoney(obstacleModel.type))
                    {
						leftTop = true;
						count++;
						break;
					}
				}
			}

			var topRight = false;
			var squareRightTop = BoardManager.Instance.GetSquare(pos + SquarePosition.Right);
			if (squareRightTop.HasObstacle())
			{
				foreach (var obstacleModel in squareRightTop.container.obstacles)
				{
                    if (ObstacleManager.Instance.IsHoney(obstacleModel.type))
                    {
						topRight = true;
						count++;
						break;
					}
				}
			}

			var diagInside = false;
			var squareDInside = BoardManager.Instance.GetSquare(pos + SquarePosition.TopRight);
			if (squareDInside.HasObstacle())
			{
				foreach (var obstacleModel in squareDInside.container.obstacles)
				{
                    if (ObstacleManager.Instance.IsHoney(obstacleModel.type))
                    {
						diagInside = true;
						count++;
						break;
					}
				}
			}

			// With all four squares honey the sprite is Inside; as in the empty case, the rotation
			// from an earlier call is kept.
			if (count == 4)
			{
				SpriteRef.sprite = Inside;

             } else if (count == 3)
			{
                // With three squares the rotation follows the missing one: pos 0, Right 90,
                // TopRight 180, Up 270. For example, honey at pos, Up and Right gives CornerOuter
                // at 180 degrees.
                SpriteRef.sprite = CornerOuter;

                if (!leftCount)
                    transform.rotation = Quaternion.Euler(0f, 0f, 0f);
                else if (!topRight)
                    transform.rotation = Quaternion.Euler(0f, 0f, 90f);
                else if (!diagInside)
                    transform.rotation = Quaternion.Euler(0f, 0f, 180f);
                else if (!leftTop)
                    transform.rotation = Quaternion.Euler(0f, 0f, 270f);
            }
			else if (count == 2)
			{
				// Two squares sharing an edge of the block get Side, rotated by pair: pos+Right 0,
				// Right+TopRight 90, TopRight+Up 180, Up+pos 270.
				SpriteRef.sprite = Side;
				if (leftCount && topRight)
				{
					transform.rotation = Quaternion.Euler(0f, 0f, 0f);
				}
				else if (topRight && diagInside)
				{
					transform.rotation = Quaternion.Euler(0f, 0f, 90f);
				}
				else if (diagInside && leftTop)
				{
					transform.rotation = Quaternion.Euler(0f, 0f, 180f);
				}
				else if (leftTop && leftCount)
				{
					transform.rotation = Quaternion.Euler(0f, 0f, 270f);
				}
				else
				{
					// Diagonal pairs fall through to Cross: pos with TopRight at 0 degrees, Up
					// with Right at 90.
					SpriteRef.sprite = Cross;
					if (leftCount && diagInside)
					{
						transform.rotation = Quaternion.Euler(0f, 0f, 0f);
					}
					else if (leftTop && topRight)
					{
						transform.rotation = Quaternion.Euler(0f, 0f, 90f);
					}
				}
			} else if (count == 1)
			{
				// One square gets CornerInner turned toward it: pos 0, Right 90, TopRight 180,
				// otherwise Up at 270.
				SpriteRef.sprite = CornerInner;
				if (leftCount)
				{
					transform.rotation = Quaternion.Euler(0f, 0f, 0f);
				}
				else if (topRight)
				{
					transform.rotation = Quaternion.Euler(0f, 0f, 90f);
				}
				else if (diagInside)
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
				// No honey around the corner hides the piece.
				SpriteRef.sprite = null;
			}
		}
	}
}
