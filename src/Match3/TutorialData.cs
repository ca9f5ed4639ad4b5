/*
 * Serializable tutorial description that uses integer grid positions instead of the runtime
 * model's types. Its position fields are created with (1,1) defaults on construction.
 */
using System.Collections.Generic;

namespace Match3 {

	[System.Serializable]
	public class TutorialData {
		public TutorialType tutorialType;
		public List<TutorialPositionData> positions = new List<TutorialPositionData>();
		public TutorialPositionData primaryPosition = new TutorialPositionData();
		public TutorialPositionData secondaryPosition = new TutorialPositionData();
		public TutorialPositionData arrowPosition = new TutorialPositionData();
		public int arrowAngle;
		public TutorialPositionData bubblePosition = new TutorialPositionData();
		public string bubbleTranslationKey;
		public bool highlightTargets;
		public bool highlightMoves;
		public TutorialData() { }

		public TutorialData(TutorialType type) {
			this.tutorialType = type;
		}
	}

}
