/*
 * Picks and rotates the sprite for the connector piece drawn where walls meet. SetPos fixes the
 * anchor square. SetConnector asks WallManager about the four neighbour pairs around the anchor
 * (pos–Right, Right–TopRight, TopRight–Up, Up–pos) and chooses a sprite by how many of them are
 * blocked.
 */
using UnityEngine;

namespace Match3 {	
	public class WallConnectorView : MonoBehaviour {

		public Sprite fourSided;
		public Sprite threeSided;
		public Sprite twoSidedCorner;
		public Sprite twoSidedStraight;

		public SpriteRenderer spriteRenderer;

		SquarePosition pos;

		public void SetPos(SquarePosition pos) {
			this.pos = pos;
		}

		public void SetConnector() {
			int wallCount = 0;

			var rightBlocked = false;
			if (WallManager.Instance.IsWallBlockingBetween(pos, pos + SquarePosition.Right)) {
				rightBlocked = true;
				wallCount++;
			}

			var topRightBlocked = false;
			if (WallManager.Instance.IsWallBlockingBetween(pos + SquarePosition.Right, pos + SquarePosition.TopRight)) {
				topRightBlocked = true;
				wallCount++;
			}

			var topBlocked = false;
			if (WallManager.Instance.IsWallBlockingBetween(pos + SquarePosition.TopRight, pos + SquarePosition.Up)) {
				topBlocked = true;
				wallCount++;
			}

			var bottomBlocked = false;
			if (WallManager.Instance.IsWallBlockingBetween(pos + SquarePosition.Up, pos)) {
				bottomBlocked = true;
				wallCount++;
			}

			// Zero or one blocked pair falls through to an empty sprite at the end.
			if (wallCount==4) {
				spriteRenderer.sprite = fourSided;
				return;
			} 

			// The rotation marks the one open pair, stepping 90° at a time from rightBlocked round
			// to bottomBlocked.
			if (wallCount==3) {
				spriteRenderer.sprite = threeSided;
				if (!rightBlocked) {
					transform.rotation = Quaternion.Euler(0, 0, 0);
				} else if (!topRightBlocked) {
					transform.rotation = Quaternion.Euler(0, 0, 90);
				} else if (!topBlocked) {
					transform.rotation = Quaternion.Euler(0, 0, 180);
				} else {
					transform.rotation = Quaternion.Euler(0, 0, 270);
				}
				return;
			}

			// With exactly two pairs blocked, the branches cover all six combinations.
			// Neighbouring pairs get the corner sprite and opposite pairs get the straight one.
			// Right with bottom flips the corner 180° about the y axis instead of rotating it.
			if (wallCount == 2) {
				if (rightBlocked) {
					if (topRightBlocked) {
						spriteRenderer.sprite = twoSidedCorner;
						transform.rotation = Quaternion.Euler(0, 0, 0);
					} else if (topBlocked) {
						spriteRenderer.sprite = twoSidedStraight;
						transform.rotation = Quaternion.Euler(0, 0, 90);
					} else if (bottomBlocked) {
						spriteRenderer.sprite = twoSidedCorner;
						transform.rotation = Quaternion.Euler(0, 180, 0);	
					}
				} else if (topRightBlocked) {
					if (topBlocked) {
						spriteRenderer.sprite = twoSidedCorner;
						transform.rotation = Quaternion.Euler(0, 0, 90);
					} else if (bottomBlocked) {
						spriteRenderer.sprite = twoSidedStraight;
						transform.rotation = Quaternion.Euler(0, 0, 0);
					}
				} else if (topBlocked && bottomBlocked) {
						spriteRenderer.sprite = twoSidedCorner;
						transform.rotation = Quaternion.Euler(0, 0, 180);
				}
				return;
			}

			spriteRenderer.sprite = null;
		}
	}
}
