/*
 * Plays a match-3 board automatically, picking one move per second at weighted random among the
 * available combo, power-up and plain-swap hints. StartPlay stores the callbacks and starts the
 * coroutine. The coroutine keeps calling MakeMove while moves remain and the board is Unlocked or
 * Lock. It stops early to raise onAboutToLose when one move is left, and onComplete runs two
 * seconds after the loop ends either way.
 */
using System;
using UnityEngine;
using System.Collections;

namespace Match3
{
    public class AggressiveAgent : MonoBehaviour, IAutoPlayAgent
    {
        /// <summary>
        /// Relative chances for each kind of move; only the weights of moves that exist this turn
        /// go into the draw total.
        /// </summary>
        public float swapWeight = 100;
        public float powerupWeight = 250;
        public float comboWeight = 250;
        private Action onComplete;
        private Action onAboutToLose;
        private Coroutine playCoroutine;

        public void StartPlay(Action onComplete, Action onAboutToLose = null)
        {
            this.onComplete = onComplete;
            this.onAboutToLose = onAboutToLose;
            playCoroutine = StartCoroutine(PlayCoroutine());
        }

        private IEnumerator PlayCoroutine()
        {
            while (LimitManager.Instance.GetRemainingMoves() > 0 &&
                   (StateManager.Instance.state == BoardState.Unlocked ||
                    StateManager.Instance.state == BoardState.Lock))
            {
                MakeMove();
                yield return new WaitForSeconds(1f);
                // This check runs after the one-second wait, so with an about-to-lose callback set
                // the final move is never played; without one the loop runs until moves reach
                // zero.
                if (LimitManager.Instance.GetRemainingMoves() == 1 && onAboutToLose != null)
                {
                    onAboutToLose();
                    break;
                }
            }

            yield return new WaitForSeconds(2f);
            onComplete();
        }

        private void MakeMove()
        {
            if (Match3TutorialManager.Instance.activeTutorial != null &&
                !(Match3TutorialManager.Instance.activeTutorial is NullTutorial))
            {
                Match3TutorialManager.Instance.activeTutorial.MockUserInput();
            }

            var comboHint = HintManager.Instance.FindComboHint();
            var powerupHint = HintManager.Instance.FindPowerUpHint();
            var swapHint = HintManager.Instance.FindSwapHint();

            var hasValidCombo = comboHint != null;
            var hasValidPowerUp = BoardManager.Instance.ValidatePosition(powerupHint);
            var hasValidSwap = swapHint != null;

            float totalWeight = 0f;
            if (hasValidCombo)
            {
                totalWeight += comboWeight;
            }

            if (hasValidPowerUp)
            {
                totalWeight += powerupWeight;
            }

            if (hasValidSwap)
            {
                totalWeight += swapWeight;
            }

            // The bands are combo, then power-up, then swap. With all three valid the total is
            // 600: a draw of 120 picks the combo, 380 the power-up and 550 the swap. With none
            // valid the total is 0 and no branch runs.
            float weight = UnityEngine.Random.Range(0f, totalWeight);
            if (weight < comboWeight && hasValidCombo)
            {
                // The swap starts at the secondary cell and moves by the offset toward the primary
                // cell.
                PlayerControlManager.Instance.OnSwap(comboHint.secondary, comboHint.primary - comboHint.secondary);
            }
            else if (weight < comboWeight + powerupWeight && hasValidPowerUp)
            {
                PlayerControlManager.Instance.OnDoubleClick(powerupHint);
            }
            else if (hasValidSwap)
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
