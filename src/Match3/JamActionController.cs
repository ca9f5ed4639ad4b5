/*
 * Sets up a jam spread between two squares: plays JamSpread, refreshes four border pieces around
 * the target, and places a mask.
 */
using System;
using DG.Tweening;
using UnityEngine;

namespace Match3
{
	public class JamActionController : MonoBehaviour
	{
		public JamBorderView topLeft;
		
		public JamBorderView topRight;
		
		public JamBorderView bottomLeft;
		
		public JamBorderView bottomRight;
		
		public Transform maskTransform;

		
		public void Init(SquarePosition from, SquarePosition to)
		{
			GetComponent<Animator>().Play("JamSpread", -1, 0);

			// Each piece samples a 2x2 block from its pos, and all four of these blocks contain
			// the target square.
			topLeft.SetPos(to + SquarePosition.Left);
			topRight.SetPos(to);
			bottomLeft.SetPos(to + SquarePosition.BottomLeft);
			bottomRight.SetPos(to + SquarePosition.Down);
			topLeft.SetBorder();
			topRight.SetBorder();
			bottomLeft.SetBorder();
			bottomRight.SetBorder();

			// dir is -1 or 1, since the int upper bound is exclusive; the mask sits 0.5 along the
			// move direction. Any difference other than Right, Left or Up is treated as Down.
			var dir = UnityEngine.Random.Range(0, 2) * 2 - 1;

			var diff = to - from;
			
			if (diff.Equals(SquarePosition.Right))
			{
				maskTransform.localPosition = new Vector3(0.5f, 0.5f * dir, 0);
			} else if (diff.Equals(SquarePosition.Left))
			{
				maskTransform.localPosition = new Vector3(-0.5f, 0.5f * dir, 0);
			} else if (diff.Equals(SquarePosition.Up))
			{
				maskTransform.localPosition = new Vector3(0.5f * dir, 0.5f, 0);
			}
			else
			{
				maskTransform.localPosition = new Vector3(0.5f * dir, -0.5f, 0);
			}
		}
	}
}
