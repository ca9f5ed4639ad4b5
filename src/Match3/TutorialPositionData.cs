/*
 * Serializable integer grid position that defaults to (1,1) when constructed without arguments.
 */
using UnityEngine;
using Newtonsoft.Json;

namespace Match3 {
	[System.Serializable]
	public class TutorialPositionData {
		public int x = 1;
		public int y = 1;
		public TutorialPositionData() {
		}

		public TutorialPositionData(int x, int y) {
			this.x = x;
			this.y = y;
		}
	}
}
