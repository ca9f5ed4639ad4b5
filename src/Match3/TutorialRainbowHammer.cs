/*
 * Drives a two-step rainbow hammer tutorial. Start fades the screen, leaving the HUD rainbow
 * hammer button unmasked, and points an arrow at it. OnRainbowHammerSelectionAction then unmasks
 * the tutorial's board squares, moves the arrow there and shows a localized bubble. The
 * hammerSelectionComplete flag moves the gates from booster selection to a click on
 * primaryPosition, and OnBoardClickAction logs the action and calls onComplete.
 */
using System;
using DG.Tweening;
using FluxCore;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Match3
{
	public class TutorialRainbowHammer : ITutorial
	{
		private com.calnero.localization.LocalizationManager _localizationManager
		{
			get { return SingletonComponent<com.calnero.localization.LocalizationManager>.Instance; }
		}

		private LogManager _logManager
		{
			get { return SingletonComponent<LogManager>.Instance; }
		}
		
		private TutorialModel tutorialModel;
		private TutorialManager tutorialManager;

		private TutorialFadeController tutorialFadeController;
		private TutorialArrowController tutorialArrowController;
		private TutorialBubbleController tutorialBubbleController;
		private Action onComplete;

		/// <summary>
		/// Starts true, so before Prepare no booster can be selected. Prepare sets it false for the
		/// first step.
		/// </summary>
		private bool hammerSelectionComplete = true;

		public TutorialRainbowHammer(TutorialModel tutorialModel, TutorialManager tutorialManager)
		{
			this.tutorialModel = tutorialModel;
			this.tutorialManager = tutorialManager;
		}

		/// <summary>
		/// Only the fade, arrow and bubble controllers are kept; the hand controllers are not used
		/// by this tutorial.
		/// </summary>
		public void Prepare(TutorialFadeController tutorialFadeController,
			TutorialArrowController tutorialArrowController, TutorialBubbleController tutorialBubbleController,
			TutorialSwapHandController tutorialSwapHandController,
			TutorialDoubleClickHandController tutorialDoubleClickHandController, Action onComplete)
		{
			this.tutorialFadeController = tutorialFadeController;
			this.tutorialArrowController = tutorialArrowController;
			this.tutorialBubbleController = tutorialBubbleController;
			this.onComplete = onComplete;

			this.hammerSelectionComplete = false;
		}

		public void Start()
		{
			// A tutorial already recorded as complete ends at once, without showing anything.
			if (tutorialManager.IsTutorialComplete(TutorialDataType.RainbowHammerTutorial))
			{
				onComplete();
				return;
			}

			// It is recorded as complete here, before the player acts, not when onComplete runs.
			tutorialManager.CompleteTutorial(TutorialDataType.RainbowHammerTutorial);

			tutorialFadeController.MaskRainbowHammer();
			tutorialFadeController.ShowFade(false, false);
			tutorialArrowController.SetPosition(tutorialFadeController.hudRainbowHammerTransform.position);
			// -45 degrees angles the arrow toward the HUD button.
			tutorialArrowController.SetRotation(-45);
			tutorialArrowController.ShowArrow();
		}

		public void MockUserInput()
		{
			// List.Find returns null when no RainbowHammer item is in the scene, and the next line
			// then throws a NullReferenceException.
			var boosterItems = Object.FindObjectsOfType<Match3BoosterItem>();
			var hammerItem =
				new System.Collections.Generic.List<Match3BoosterItem>(boosterItems).Find(
					item => item.boosterType == BoosterType.RainbowHammer);
			// Clicks the button first so the booster is selected, then applies it to
			// primaryPosition, in the same order as a player.
			hammerItem.OnButtonClick();
			BoosterManager.Instance.UseRainbowHammerOn(tutorialModel.primaryPosition);
		}

		public void OnRainbowHammerSelectionAction()
		{
			var squarePositionHashSet = new System.Collections.Generic.HashSet<SquarePosition>();
			foreach (var squarePosition in tutorialModel.squarePositions)
			{
				squarePositionHashSet.Add(squarePosition);
			}

			tutorialFadeController.Clear();
			// Clear drops the HUD mask set in Start before the board squares are masked.
			tutorialFadeController.MaskBoard(squarePositionHashSet);
			tutorialFadeController.ShowFade(tutorialModel.highlightMoves, tutorialModel.highlightTargets);

			// From here on, booster selection is refused and clicks on primaryPosition are
			// allowed.
			hammerSelectionComplete = true;

			// The int casts truncate, so arrowPosition (2.7, 3.2) points at square (2, 3).
			tutorialArrowController.SetPosition(SquarePosition.New((int) tutorialModel.arrowPosition.x,
				(int) tutorialModel.arrowPosition.y));
			tutorialArrowController.SetRotation(tutorialModel.arrowAngle);
			tutorialArrowController.ShowArrow();

			// bubblePosition is a Vector2, so the bubble always sits at z 0.
			Vector3 tmp = tutorialModel.bubblePosition;
			tutorialBubbleController.SetPosition(tmp);
			tutorialBubbleController.SetText(_localizationManager.GetLocalizedString(tutorialModel.bubbleTranslationKey));
			tutorialBubbleController.ShowBubble();
		}

		public bool IsBoosterSelectionAllowed()
		{
			return !hammerSelectionComplete;
		}

		public void OnBoardClickAction()
		{
			_logManager.logAction(100018, 5, MetricsManager.Instance.GenerateLogExtras(), null, 0, string.Empty, LogPriority.FIVE);
			onComplete();
		}

		public bool IsDoubleClickActionAllowed(SquarePosition position)
		{
			return false;
		}

		public bool IsSwapActionAllowed(SquarePosition positionA, SquarePosition positionB)
		{
			return false;
		}

		public bool IsClickActionAllowed(SquarePosition position)
		{
			// Before selection every click is refused. After it, only primaryPosition is accepted.
			return hammerSelectionComplete && tutorialModel.primaryPosition.Equals(position);
		}

		public void OnBoardSwapAction()
		{
		}

		public void OnBoardDoubleClickAction()
		{
		}

		public void OnHammerSelectionAction()
		{
		}
	}
}
