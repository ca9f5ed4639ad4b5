/*
 * Shows the remaining move count in one text field and sets its animator state. "Warning" plays at
 * 5 or fewer moves unless the board state is Complete, "Idle" plays otherwise, and "Shake" plays
 * on request.
 */
using UnityEngine;
using TMPro;

namespace Match3
{
    public class MoveLimitDigitView : MonoBehaviour
    {
        public TextMeshProUGUI text;
        public Animator animator;

        public void UpdateMoveLimitView()
        {
            text.text = LimitManager.Instance.GetRemainingMoves().ToString();
            
            if (LimitManager.Instance.GetRemainingMoves() <= 5 && StateManager.Instance.state != BoardState.Complete)
            {
                animator.Play("Warning");
            }
            else
            {
                animator.Play("Idle");
            }
        }

        public void Shake()
        {
            animator.Play("Shake");
        }
    }
}
