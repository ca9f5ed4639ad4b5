/*
 * Tutorial step that only shows information and waits for the player to tap the bubble. Start
 * masks the listed cells, optionally points an arrow at the moves counter, shows the fade, and
 * shows a localized bubble whose click invokes the completion callback. All board input and
 * booster selection are refused meanwhile. Prepare must run before Start, because Start uses the
 * controllers that Prepare stores.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections.Generic;
using com.calnero.localization;
using System;

namespace Match3 {

	public class TutorialClickToContinue : ITutorial {

		private LocalizationManager _localizationManager => LocalizationManager.Instance;

		TutorialModel tutorialModel;
		TutorialFadeController tutorialFadeController;
		TutorialArrowController tutorialArrowController;
		TutorialBubbleController tutorialBubbleController;
		Action onComplete;

		public TutorialClickToContinue(TutorialModel tutorialModel) {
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
			this.tutorialArrowController = tutorialArrowController;
			this.tutorialBubbleController = tutorialBubbleController;
			this.onComplete = onComplete;
		}

		public void Start() {
			// Copying into a set drops duplicate cells, so each cell gets only one mask.
			var positions = new HashSet<SquarePosition>();
			foreach (var position in tutorialModel.squarePositions) {
				positions.Add(position);
			}
			tutorialFadeController.MaskBoard(positions);
			if (tutorialModel.highlightMoves) {
				// The arrow sits slightly right of and above the moves area, rotated by -90
				// degrees.
				tutorialArrowController.SetPosition(tutorialFadeController.movesAreaRef.position + new Vector3(0.2f, 0.1f));
				tutorialArrowController.SetRotation(-90f);
				tutorialArrowController.ShowArrow();
			}
			tutorialFadeController.ShowFade(tutorialModel.highlightMoves, tutorialModel.highlightTargets);
			tutorialBubbleController.SetText(_localizationManager.GetLocalizedString(tutorialModel.bubbleTranslationKey));
			// In play, tapping the bubble is the only way this step completes; MockUserInput
			// reaches the same callback directly.
			tutorialBubbleController.RegisterClick(onComplete);
			tutorialBubbleController.SetPosition(tutorialModel.bubblePosition);
			tutorialBubbleController.EnableContinueIcon();
			tutorialBubbleController.ShowBubble();
		}

		public void MockUserInput() {
			onComplete();
		}

		public void OnBoardSwapAction() { }

		public void OnBoardClickAction() { }

		public void OnBoardDoubleClickAction() { }

		public void OnHammerSelectionAction() { }

		public void OnRainbowHammerSelectionAction() { }

		/// <summary>
		/// Every input check returns false, so this step permits no double click, swap, click or
		/// booster selection.
		/// </summary>
		public bool IsDoubleClickActionAllowed(SquarePosition position) {
			return false;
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
