/*
 * Tutorial step that teaches a double click on one cell. Start masks the listed cells, shows the
 * fade, places an animated hand on the arrow cell and shows a localized bubble. While the step
 * runs, only one double click on primaryPosition is allowed. The resulting board callback hides
 * the overlay and reports completion half a second later.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections.Generic;
using com.calnero.localization;
using System;


namespace Match3 {

	public class TutorialDoubleClick : ITutorial {

		private LocalizationManager _localizationManager => LocalizationManager.Instance;

		TutorialModel tutorialModel;
		TutorialFadeController tutorialFadeController;
		TutorialBubbleController tutorialBubbleController;
		TutorialDoubleClickHandController tutorialDoubleClickHandController;
		Action onComplete;
		/// <summary>
		/// Set on the first accepted double click, so that later double clicks are refused.
		/// </summary>
		bool done;

		public TutorialDoubleClick(TutorialModel tutorialModel) {
			this.tutorialModel = tutorialModel;
		}

		public void Prepare(
			TutorialFadeController tutorialFadeController,
			TutorialArrowController tutorialArrowController,
			TutorialBubbleController tutorialBubbleController,
			TutorialSwapHandController tutorialSwapHandController,
			TutorialDoubleClickHandController tutorialDoubleClickHandController,
			Action onComplete) {
			this.tutorialFadeController = tutorialFadeController;
			this.tutorialDoubleClickHandController = tutorialDoubleClickHandController;
			this.tutorialBubbleController = tutorialBubbleController;
			this.onComplete = onComplete;
		}

		public void Start() {
			var positions = new HashSet<SquarePosition>();
			foreach (var position in tutorialModel.squarePositions) {
				positions.Add(position);
			}
			tutorialFadeController.MaskBoard(positions);
			tutorialFadeController.ShowFade(tutorialModel.highlightMoves, tutorialModel.highlightTargets);
			// The float arrow coordinates are truncated to a cell; for example, (2.7, 3.2) becomes
			// cell (2, 3).
			tutorialDoubleClickHandController.SetPosition(SquarePosition.New((int) tutorialModel.arrowPosition.x, (int) tutorialModel.arrowPosition.y));
			tutorialDoubleClickHandController.SetRotation(tutorialModel.arrowAngle);
			tutorialDoubleClickHandController.ShowDoubleClickHand();
			// The Vector2 becomes a Vector3 with z of 0 and is used as the bubble's canvas
			// position.
			var bubblePosition = (Vector3) tutorialModel.bubblePosition;
			tutorialBubbleController.SetPosition(bubblePosition);
			tutorialBubbleController.SetText(_localizationManager.GetLocalizedString(tutorialModel.bubbleTranslationKey));
			tutorialBubbleController.ShowBubble();
		}

		public void MockUserInput() {
			// Sends a double click at primaryPosition through the player control manager; this is
			// the one cell that IsDoubleClickActionAllowed accepts.
			PlayerControlManager.Instance.OnDoubleClick(tutorialModel.primaryPosition);
		}

		public void OnBoardDoubleClickAction() {
			done = true;
			tutorialFadeController.HideFade();
			tutorialDoubleClickHandController.HideDoubleClickHand();
			tutorialBubbleController.HideBubble();
			// onComplete should be called last, after everything is done updating
			DOTween.Sequence().AppendInterval(0.5f).OnComplete(() => onComplete());
		}

		public void OnBoardSwapAction() { }

		public void OnBoardClickAction() { }

		public void OnHammerSelectionAction() { }

		public void OnRainbowHammerSelectionAction() { }

		public bool IsDoubleClickActionAllowed(SquarePosition position) {
			// Requires an exact match with primaryPosition. Any other cell, or a second attempt
			// after completion, is refused.
			return !done && tutorialModel.primaryPosition.Equals(position);
		}

		public bool IsSwapActionAllowed(SquarePosition positionA, SquarePosition positionB) {
			return false;
		}

		public bool IsClickActionAllowed(SquarePosition position) {
			return false;
		}

		public bool IsBoosterSelectionAllowed() {
			return false;
		}

	}

}
