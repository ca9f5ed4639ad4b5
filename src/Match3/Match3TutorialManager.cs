/*
 * Runs a level's scripted tutorials in sequence. Init builds one ITutorial per tutorial model
 * through TutorialFactory and gives each the shared UI controllers and OnTutorialComplete as its
 * completion callback. StartTutorials runs the head of the queue. Each completion removes the
 * active tutorial and starts the next once board animations finish; after the last one it restores
 * a NullTutorial, re-enables hints, hides the controllers and may activate selected boosters.
 * Board input code asks the Is…Allowed methods and reports actions through the Send… methods, and
 * both forward to activeTutorial. In random mode HasTutorial is false, so nothing starts.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Zenject;

namespace Match3
{
    public class Match3TutorialManager : MonoBehaviour
    {
        /// <summary>
        /// Supplied by Zenject injection and passed on to TutorialFactory for every tutorial
        /// created.
        /// </summary>
        [Inject] TutorialManager tutorialManager;
        public static Match3TutorialManager Instance;

        public Transform tutorialUIRoot;
        public TutorialFadeController tutorialFadeController;
        public TutorialArrowController tutorialArrowController;
        public TutorialBubbleController tutorialBubbleController;
        public TutorialSwapHandController tutorialSwapHandController;
        public TutorialDoubleClickHandController tutorialDoubleClickHandController;

        /// <summary>
        /// Acts as a queue: index 0 is always the next tutorial to start, and the active one is
        /// removed when it completes.
        /// </summary>
        List<ITutorial> tutorials = new List<ITutorial>();
        /// <summary>
        /// Starts as a NullTutorial, so the forwarding methods need no null checks before a
        /// tutorial starts or after the last one ends.
        /// </summary>
        public ITutorial activeTutorial = new NullTutorial();

        void Awake()
        {
            Instance = this;
        }

        public void Init(LevelModel levelModel)
        {
            // Resets the controllers left over from any previous level before the list is rebuilt.
            Clear();

            tutorials.Clear();
            foreach (var tutorialModel in levelModel.tutorials)
            {
                var tutorial = TutorialFactory.Create(tutorialModel, tutorialManager);

                tutorial.Prepare(
                        tutorialFadeController,
                        tutorialArrowController,
                        tutorialBubbleController,
                        tutorialSwapHandController,
                        tutorialDoubleClickHandController,
                        OnTutorialComplete);
                tutorials.Add(tutorial);
            }

            // These must follow the loop because HasTutorial reads the freshly filled list; the
            // controllers stay hidden for levels without tutorials.
            tutorialFadeController.gameObject.SetActive(HasTutorial());
            tutorialArrowController.gameObject.SetActive(HasTutorial());
            tutorialBubbleController.gameObject.SetActive(HasTutorial());
            tutorialSwapHandController.gameObject.SetActive(HasTutorial());
            tutorialDoubleClickHandController.gameObject.SetActive(HasTutorial());
        }

        public bool HasTutorial()
        {
            return !ServiceProvider.Instance.LevelManager.IsRandomMode() && tutorials.Count > 0;
        }

        public bool IsDoubleClickActionAllowed(SquarePosition position)
        {
            return activeTutorial.IsDoubleClickActionAllowed(position);
        }

        public bool IsSwapActionAllowed(SquarePosition positionA, SquarePosition positionB)
        {
            return activeTutorial.IsSwapActionAllowed(positionA, positionB);
        }

        public bool IsBoosterSelectionAllowed()
        {
            return activeTutorial.IsBoosterSelectionAllowed();
        }

        public bool IsClickActionAllowed(SquarePosition position)
        {
            return activeTutorial.IsClickActionAllowed(position);
        }

        public void StartTutorials()
        {
            if (HasTutorial())
            {
                tutorialFadeController.gameObject.SetActive(true);
                tutorialArrowController.gameObject.SetActive(true);
                tutorialBubbleController.gameObject.SetActive(true);
                tutorialSwapHandController.gameObject.SetActive(true);
                tutorialDoubleClickHandController.gameObject.SetActive(true);

                HintManager.Instance.DisableHints();
                // Relies on Init having run; only the first queued tutorial starts here and the
                // rest follow through OnTutorialComplete.
                StartTutorial(tutorials[0]);
            }
        }

        void StartTutorial(ITutorial tutorial)
        {
            activeTutorial = tutorial;
            activeTutorial.Start();
        }

        public void OnTutorialComplete()
        {
            // Removes the instance that reported completion, then resets the controllers before
            // anything else is shown.
            tutorials.Remove(activeTutorial);
            Clear();

            if (tutorials.Count > 0)
            {
                // The next tutorial waits for running board animations to drain before it starts.
                StartCoroutine(WaitAndShowTutorial(tutorials[0]));
            }
            else
            {
                activeTutorial = new NullTutorial();
                HintManager.Instance.EnableHints();
                // The controllers are hidden after a 0.15 s delay rather than at once.
                StartCoroutine(ClearTutorialControllers());

                // Boosters are activated now only when one is selected and
                // GetBoosterActivationMove returns 0.
                if(BoosterManager.Instance.IsAnyBoosterSelected() && BoosterManager.Instance.GetBoosterActivationMove() == 0)
                {
                    StartCoroutine(WaitAndActivateBoosters());
                }
            }
        }

        IEnumerator ClearTutorialControllers()
        {
            yield return new WaitForSeconds(0.15f);
            tutorialFadeController.gameObject.SetActive(false);
            tutorialArrowController.gameObject.SetActive(false);
            tutorialBubbleController.gameObject.SetActive(false);
            tutorialSwapHandController.gameObject.SetActive(false);
            tutorialDoubleClickHandController.gameObject.SetActive(false);
        }

        IEnumerator WaitAndActivateBoosters()
        {
            // User input stays locked from here until ActivateBoosters invokes its callback,
            // covering both the animation wait and the extra 0.5 s pause.
            StateManager.Instance.LockUserActions();
            while(AnimationTracker.Instance.GetRegisteredAnimaitonCount() != 0)
            {
                yield return new WaitForSeconds(0.25f);
            }
            yield return new WaitForSeconds(0.5f);
            BoosterManager.Instance.ActivateBoosters(()=> 
            {
                StateManager.Instance.UnlockUserActions();
            });
        }

        IEnumerator WaitAndShowTutorial(ITutorial tutorial)
        {
            // Polls every 0.25 s until AnimationTracker reports no registered animations.
            while (AnimationTracker.Instance.GetRegisteredAnimaitonCount() > 0)
            {
                yield return new WaitForSeconds(0.25f);
            }
            StartTutorial(tutorial);
        }

        public void SendBoardSwapAction()
        {
            activeTutorial.OnBoardSwapAction();
        }

        public void SendBoardClickAction()
        {
            activeTutorial.OnBoardClickAction();
        }

        public void SendBoardDoubleClickAction()
        {
            activeTutorial.OnBoardDoubleClickAction();
        }

        public void SendHammerSelectionAction()
        {
            activeTutorial.OnHammerSelectionAction();
        }

        public void SendRainbowHammerSelectionAction()
        {
            activeTutorial.OnRainbowHammerSelectionAction();
        }

        public void Clear()
        {
            // Called between tutorials and on Init; it resets each controller but does not hide
            // its GameObject.
            tutorialFadeController.Clear();
            tutorialArrowController.Clear();
            tutorialBubbleController.Clear();
            tutorialSwapHandController.Clear();
            tutorialDoubleClickHandController.Clear();
        }
    }
}
