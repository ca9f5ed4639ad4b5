/*
 * Orients a wall's graphic and plays its destroy sound. SetWall resets the rotation first, so
 * repeated calls never stack the 90° turn.
 */
using UnityEngine;

namespace Match3 {
	public class WallView : MonoBehaviour {

		public Transform wallObjectTransform;

		public void SetWall (WallModel wallModel) {	
			wallObjectTransform.localRotation = Quaternion.identity;

			var diff = wallModel.primaryPosition - wallModel.secondaryPosition;
			if (diff.row != 0) {
				wallObjectTransform.Rotate(0, 0, 90);
			}
		}

		public void PlayDestroyAudio() {
			AudioPool.Instance.Play(Match3AudioType.WallDestroy);
		}
	}
}
