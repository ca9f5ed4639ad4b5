/*
 * Runs a tutorial that teaches one swap. Start masks the board to the tutorial's squares and loops
 * a hand moving from secondaryPosition to primaryPosition. It also shows a localized bubble. The
 * done flag lets only that pair swap, once. OnBoardSwapAction hides everything and calls
 * onComplete half a second later.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

namespace Match3
{
	public class TutorialSwap : ITutorial
	{
		private com.calnero.localization.LocalizationManager _localizationManager
		{
			get { return FluxCore.SingletonComponent<com.calnero.localization.LocalizationManager>.Instance; }
		}

		private TutorialModel tutorialModel;
		private TutorialFadeController tutorialFadeController;
		private TutorialBubbleController tutorialBubbleController;
		private TutorialSwapHandController tutorialSwapHandController;
		private Action onComplete;

		/// <summary>
		/// Set by the first swap, and it makes IsSwapActionAllowed refuse any later one.
		/// </summary>
		private Boolean done;

		public TutorialSwap(TutorialModel tutorialModel)
		{
			this.tutorialModel = tutorialModel;
		}

		public void Prepare(TutorialFadeController tutorialFadeController,
			TutorialArrowController tutorialArrowController, TutorialBubbleController tutorialBubbleController,
			TutorialSwapHandController tutorialSwapHandController,
			TutorialDoubleClickHandController tutorialDoubleClickHandController, Action onComplete)
		{
			this.tutorialFadeController = tutorialFadeController;
			this.tutorialSwapHandController = tutorialSwapHandController;
			this.tutorialBubbleController = tutorialBubbleController;
			this.onComplete = onComplete;
		}

		public void Start()
		{
			var squarePositionHashSet = new HashSet<SquarePosition>();
			foreach (var squarePosition in tutorialModel.squarePositions)
			{
				squarePositionHashSet.Add(squarePosition);
			}

			tutorialFadeController.MaskBoard(squarePositionHashSet);
			tutorialFadeController.ShowFade(tutorialModel.highlightMoves, tutorialModel.highlightTargets);

			// The hand starts on secondaryPosition and moves to primaryPosition, so the player is
			// shown dragging secondary onto primary.
			tutorialSwapHandController.SetPosition(tutorialModel.secondaryPosition);
			tutorialSwapHandController.SetSwapToPosition(tutorialModel.primaryPosition);
			tutorialSwapHandController.SetRotation(tutorialModel.arrowAngle);
			tutorialSwapHandController.ShowSwapHand();

			Vector3 tmp = tutorialModel.bubblePosition;
			tutorialBubbleController.SetPosition(tmp);
			tutorialBubbleController.SetText(_localizationManager.GetLocalizedString(tutorialModel.bubbleTranslationKey));
			tutorialBubbleController.ShowBubble();
		}

		public void MockUserInput()
		{
			// OnSwap gets a column and row offset, not a square. For example, primary at column 3,
			// row 4 and secondary at column 4, row 4 give New(1, 0).
			var target = SquarePosition.New(tutorialModel.secondaryPosition.col - tutorialModel.primaryPosition.col,
				tutorialModel.secondaryPosition.row - tutorialModel.primaryPosition.row);
			PlayerControlManager.Instance.OnSwap(tutorialModel.primaryPosition, target);
		}

		public void OnBoardSwapAction()
		{
			tutorialFadeController.HideFade();
			tutorialSwapHandController.HideSwapHand();
			tutorialBubbleController.HideBubble();

			done = true;
			// onComplete runs after a 0.5 s DOTween interval, not right away.
			DOTween.Sequence().AppendInterval(.5f).OnComplete(() => onComplete());
		}

		public void OnBoardClickAction()
		{
		}

		public void OnBoardDoubleClickAction()
		{
		}

		public void OnHammerSelectionAction()
		{
		}

		public void OnRainbowHammerSelectionAction()
		{
		}

		public bool IsDoubleClickActionAllowed(SquarePosition position)
		{
			return false;
		}

		public bool IsSwapActionAllowed(SquarePosition positionA, SquarePosition positionB)
		{
			// Either order of the two squares is accepted, until done is set.
			return !done &&
			       ((tutorialModel.primaryPosition.Equals(positionA) &&
			         tutorialModel.secondaryPosition.Equals(positionB)) ||
			        (tutorialModel.primaryPosition.Equals(positionB) &&
			         tutorialModel.secondaryPosition.Equals(positionA)));
		}

		public bool IsClickActionAllowed(SquarePosition position)
		{
			// Clicks on either square are allowed, even after done.
			return tutorialModel.primaryPosition.Equals(position) || tutorialModel.secondaryPosition.Equals(position);
		}

		public bool IsBoosterSelectionAllowed()
		{
			return false;
		}
	}
}
