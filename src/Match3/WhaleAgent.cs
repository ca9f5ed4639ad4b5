/*
 * Plays a level on its own. StartPlay stores the callbacks and starts a coroutine that loops while
 * moves remain and the board state is Unlocked or Lock. Each pass polls every 0.5 s until no
 * tracked animations remain, makes one move, then waits 3 s. When the loop ends, it waits 2 s more
 * and calls onComplete. Terminate stops the coroutine without calling onComplete.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace Match3
{
    public class WhaleAgent : MonoBehaviour, IAutoPlayAgent
    {
        Action onComplete;
        Action onAboutToLose;

        Coroutine playCoroutine;

        public float swapWeight = 100f;
        public float powerupWeight = 50f;
        public float comboWeight = 25f;

        public void StartPlay(Action onComplete, Action onAboutToLose = null)
        {
            this.onComplete = onComplete;
            this.onAboutToLose = onAboutToLose;
            playCoroutine = StartCoroutine(this.PlayCoroutine());
        }

        IEnumerator PlayCoroutine()
        {
            while (LimitManager.Instance.GetRemainingMoves() > 0 && (StateManager.Instance.state == BoardState.Unlocked || StateManager.Instance.state == BoardState.Lock))
            {
                while (AnimationTracker.Instance.GetRegisteredAnimaitonCount() > 0)
                {
                    yield return new WaitForSeconds(0.5f);
                }

                MakeMove();

                yield return new WaitForSeconds(3f);  //wait for drag down animaiton
            }

            yield return new WaitForSeconds(2f);
            onComplete();
        }
        void MakeMove()
        {
            // An active tutorial other than NullTutorial is fed mock input first; a hint-based
            // move is still chosen afterwards.
            if (Match3TutorialManager.Instance.activeTutorial != null && !(Match3TutorialManager.Instance.activeTutorial is NullTutorial))
            {
                Match3TutorialManager.Instance.activeTutorial.MockUserInput();
            }

            HintManager.ComboHint comboHint = HintManager.Instance.FindComboHint();
            SquarePosition powerUpHint = HintManager.Instance.FindPowerUpHint();
            HintManager.HintPositions swapHint = HintManager.Instance.FindSwapHint();

            bool comboExists = comboHint != null;
            // The power-up hint is a position, not a reference, so its existence is checked by
            // validating it on the board.
            bool powerupExists = BoardManager.Instance.ValidatePosition(powerUpHint);
            bool swapExists = swapHint != null;

            float totalWeight = 0f;
            if (comboExists)
                totalWeight += comboWeight;

            if (powerupExists)
                totalWeight += powerupWeight;

            if (swapExists)
                totalWeight += swapWeight;                

            // When no hint exists, the total is 0 and none of the branches below can run, so no
            // move is made on this pass.
            float randomValue = UnityEngine.Random.Range(0f, totalWeight);

            // The thresholds are fixed at comboWeight and comboWeight + powerupWeight whatever
            // exists. With all three hints: total 175, below 25 is a combo, 25 to 75 a power-up,
            // the rest a swap. With only a power-up and a swap: total 150, and any value below 75
            // picks the power-up, half the time.
            if (randomValue < comboWeight && comboExists)
            {
                // The swap starts at the secondary square and moves in the direction of primary
                // minus secondary.
                PlayerControlManager.Instance.OnSwap(comboHint.secondary, comboHint.primary - comboHint.secondary);
            }
            else if (randomValue < (comboWeight + powerupWeight) && powerupExists)
            {
                PlayerControlManager.Instance.OnDoubleClick(powerUpHint);
            }
            else if (swapExists)
            {
                PlayerControlManager.Instance.OnSwap(swapHint.targetPosition, swapHint.primaryPosition - swapHint.targetPosition);
            }   
        }

        public void Terminate()
        {
            StopCoroutine(playCoroutine);
        }
    }
}
