/*
 * Two-phase tutorial for the hammer booster. Unless the hammer tutorial is already recorded as
 * complete, Start records it, lifts the hammer HUD button, shows a full fade and points an arrow
 * at the button; in this phase only booster selection is allowed. OnHammerSelectionAction switches
 * to the board phase: it masks the listed cells, points the arrow at the target cell, shows the
 * bubble, and from then on allows only a click on primaryPosition. That click logs a
 * tutorial-finished metric and completes the tutorial.
 */
using System;
using System.Collections.Generic;
using com.calnero.localization;
using UnityEngine;

namespace Match3 {
	public class TutorialHammer : ITutorial {
		private LocalizationManager _localizationManager => LocalizationManager.Instance;
		private LogManager _logManager => LogManager.Instance;

		TutorialModel tutorialModel;
		TutorialManager tutorialManager;
		TutorialFadeController tutorialFadeController;
		TutorialArrowController tutorialArrowController;
		TutorialBubbleController tutorialBubbleController;
		Action onComplete;
		/// <summary>
		/// Starts true and is reset by Prepare. Booster selection therefore opens only after
		/// Prepare and closes again once the hammer is picked.
		/// </summary>
		bool hammerSelectionComplete = true;

		public TutorialHammer(TutorialModel tutorialModel, TutorialManager tutorialManager) {
			this.tutorialModel = tutorialModel;
			this.tutorialManager = tutorialManager;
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
			hammerSelectionComplete = false;
		}

		public void Start() {
			// An already-completed hammer tutorial finishes immediately without showing anything.
			if (tutorialManager.IsTutorialComplete(TutorialDataType.HammerTutorial)) {
				onComplete();
				return;
			}
			// Completion is recorded as soon as the step starts, before the player acts, so a
			// later run is skipped by the check above.
			tutorialManager.CompleteTutorial(TutorialDataType.HammerTutorial);
			tutorialFadeController.MaskHammer();
			tutorialFadeController.ShowFade();
			tutorialArrowController.SetPosition(tutorialFadeController.hudHammerTransform.position);
			tutorialArrowController.SetRotation(-45);
			tutorialArrowController.ShowArrow();
		}

		public void MockUserInput() {
			// find hammer booster item
			var boosters = new List<Match3BoosterItem>(GameObject.FindObjectsOfType<Match3BoosterItem>());
			// Find returns the first booster item in the scene with the hammer type.
			var boosterItem = boosters.Find((item) => item.boosterType == BoosterType.Hammer);
			// simulate hammer click to apply skin for hammer
			boosterItem.OnButtonClick();
			// simulate hammer on tile
			BoosterManager.Instance.UseHammerOn(tutorialModel.primaryPosition);
		}

		public void OnHammerSelectionAction() {
			var positions = new HashSet<SquarePosition>();
			foreach (var position in tutorialModel.squarePositions) {
				positions.Add(position);
			}
			// Clearing first returns the hammer button to its HUD parent and removes earlier masks
			// before the board cells are masked.
			tutorialFadeController.Clear();
			tutorialFadeController.MaskBoard(positions);
			tutorialFadeController.ShowFade(tutorialModel.highlightMoves, tutorialModel.highlightTargets);
			hammerSelectionComplete = true;
			tutorialArrowController.SetPosition(SquarePosition.New((int) tutorialModel.arrowPosition.x, (int) tutorialModel.arrowPosition.y));
			tutorialArrowController.SetRotation(tutorialModel.arrowAngle);
			tutorialArrowController.ShowArrow();
			var bubblePosition = (Vector3) tutorialModel.bubblePosition;
			tutorialBubbleController.SetPosition(bubblePosition);
			tutorialBubbleController.SetText(_localizationManager.GetLocalizedString(tutorialModel.bubbleTranslationKey));
			tutorialBubbleController.ShowBubble();
		}

		public bool IsBoosterSelectionAllowed() {
			return !hammerSelectionComplete;
		}


		public void OnBoardClickAction() {
			_logManager.logAction(
				(int) TutorialActionLog.HammerTutorialFinished,
				(int) LogType.Tutorial,
				MetricsManager.Instance.GenerateLogExtras(),
				null,
				0,
				string.Empty,
				FluxCore.LogPriority.HIGH);
			onComplete();
		}

		public bool IsDoubleClickActionAllowed(SquarePosition position) {
			return false;
		}

		public bool IsSwapActionAllowed(SquarePosition positionA, SquarePosition positionB) {
			return false;
		}

		public bool IsClickActionAllowed(SquarePosition position) {
			// After Prepare and until the hammer is selected, no cell is clickable; afterwards
			// only primaryPosition is.
			return hammerSelectionComplete && tutorialModel.primaryPosition.Equals(position);
		}

		public void OnBoardSwapAction() { }

		public void OnBoardDoubleClickAction() { }

		public void OnRainbowHammerSelectionAction() {
			//do nothing
		}
	}
}
