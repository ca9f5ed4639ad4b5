/*
 * Implements ITutorial as a no-op. Every allow check returns true and every lifecycle or
 * board-action hook does nothing, so the game behaves as if no tutorial were running.
 */
using UnityEngine;
using DG.Tweening;
using System;


namespace Match3 {
	public class NullTutorial : ITutorial {

		/// <summary>
		/// Stores none of the controllers or the completion callback, so this tutorial never
		/// invokes onComplete.
		/// </summary>
		public void Prepare(
			TutorialFadeController tutorialFadeController,
			TutorialArrowController tutorialArrowController,
			TutorialBubbleController tutorialBubbleController,
		  TutorialSwapHandController tutorialSwapHandController,
		  TutorialDoubleClickHandController tutorialDoubleClickHandController,
			Action onComplete
		) {
			// intentionally left blank
		}

		public void Start() { }

		public void MockUserInput() { }

		public bool IsDoubleClickActionAllowed(SquarePosition position) {
			return true;
		}

		public bool IsSwapActionAllowed(SquarePosition positionA, SquarePosition positionB) {
			return true;
		}

		public bool IsClickActionAllowed(SquarePosition position) {
			return true;
		}

		public bool IsBoosterSelectionAllowed() {
			return true;
		}

		public void OnBoardSwapAction() { }

		public void OnBoardClickAction() { }

		public void OnBoardDoubleClickAction() { }

		public void OnHammerSelectionAction() { }

		public void OnRainbowHammerSelectionAction() { }

	}

}
