/*
 * Tutorial contract in three parts. Prepare receives five UI helper controllers and a completion
 * callback, and Start begins the tutorial. The On...Action methods report swaps, clicks, double
 * clicks and hammer selections. The Is...Allowed methods say whether a given swap, click, double
 * click or booster selection may go ahead, so one tutorial can limit which board input works.
 */
using UnityEngine;
using System;

namespace Match3 {
    public interface ITutorial {
        void Prepare(TutorialFadeController tutorialFadeController, TutorialArrowController tutorialArrowController, TutorialBubbleController tutorialBubbleController, TutorialSwapHandController tutorialSwapHandController, TutorialDoubleClickHandController tutorialDoubleClickHandController, Action onComplete);
        void Start();
        void MockUserInput();
        void OnBoardSwapAction();
        void OnBoardClickAction();
        void OnBoardDoubleClickAction();
        void OnHammerSelectionAction();
        void OnRainbowHammerSelectionAction();
        bool IsDoubleClickActionAllowed(SquarePosition position);
        bool IsSwapActionAllowed(SquarePosition positionA, SquarePosition positionB);
        bool IsClickActionAllowed(SquarePosition position);
        bool IsBoosterSelectionAllowed();
    }
}
