/*
 * Runtime tutorial description built on cell positions. The tutorials truncate arrowPosition to a
 * cell and use bubblePosition directly as a canvas position.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Match3 {
	public class TutorialModel {

		public TutorialType type;
		public List<SquarePosition> squarePositions = new List<SquarePosition>();
		public SquarePosition primaryPosition;
		public SquarePosition secondaryPosition;
		public Vector2 arrowPosition;
		public int arrowAngle;
		public Vector2 bubblePosition;
		public string bubbleTranslationKey;
		public bool highlightTargets;
		public bool highlightMoves;

		public TutorialModel(TutorialType type) {
			this.type = type;
		}
	}
}
