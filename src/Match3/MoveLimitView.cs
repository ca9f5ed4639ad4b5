/*
 * Picks one of four digit views by how many digits the remaining move count has and forwards
 * updates and shakes to it. All four are hidden first, so only one is active after an update.
 * Shake uses the same thresholds, so it reaches the view that the last update showed while the
 * count has not crossed a threshold since.
 */
using UnityEngine;

namespace Match3
{
    public class MoveLimitView : MonoBehaviour
    {
        public MoveLimitDigitView oneDigitView;
        public MoveLimitDigitView twoDigitView;
        public MoveLimitDigitView threeDigitView;
        public MoveLimitDigitView fourDigitView;

        public void UpdateMoveLimitView()
        {
            int remainingMoves = LimitManager.Instance.GetRemainingMoves();

            oneDigitView.gameObject.SetActive(false);
            twoDigitView.gameObject.SetActive(false);
            threeDigitView.gameObject.SetActive(false);
            fourDigitView.gameObject.SetActive(false);

            // E.g. 7 moves use the one-digit view, 42 the two-digit view and 1000 or more the
            // four-digit view; negative counts also fall to the one-digit view.
            if (remainingMoves < 10)
            {
                oneDigitView.gameObject.SetActive(true);
                oneDigitView.UpdateMoveLimitView();
            }
            else if (remainingMoves < 100)
            {
                twoDigitView.gameObject.SetActive(true);
                twoDigitView.UpdateMoveLimitView();
            }
            else if (remainingMoves < 1000)
            {
                threeDigitView.gameObject.SetActive(true);
                threeDigitView.UpdateMoveLimitView();
            }
            else
            {
                fourDigitView.gameObject.SetActive(true);
                fourDigitView.UpdateMoveLimitView();
            }
        }

        public void Shake()
        {
            // Reads the count again rather than storing which view is active.
            int remainingMoves = LimitManager.Instance.GetRemainingMoves();

            if (remainingMoves < 10)
            {
                oneDigitView.Shake();
            }
            else if (remainingMoves < 100)
            {
                twoDigitView.Shake();
            }
            else if (remainingMoves < 1000)
            {
                threeDigitView.Shake();
            }
            else
            {
                fourDigitView.Shake();
            }
        }
    }
}
