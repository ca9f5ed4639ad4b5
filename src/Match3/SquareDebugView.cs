/*
 * Each frame, shows or hides debug overlays on one square according to DebugManager flags. Square
 * debug shows the lock, container, drop, instability and merge-lock markers. Plane-target debug
 * shows only the score that a PlaneConsumer computes for the square, and square debug wins when
 * both flags are on. When neither flag is on, when no model is set, or when the component is
 * disabled, the canvas and every marker are turned off.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Match3
{
    public class SquareDebugView : MonoBehaviour
    {
        public Canvas debugCanvas;
        public Image lockImage;
        public Image dropImage;
        public Image containerImage;
        public Image stabilityImage;
        public Image mergeLockImage;
        public Text planeTargetScoreText;

        private PlaneConsumer planeConsumer;
        private SquareModel model;

        public void SetSquare(SquareModel model)
        {
            this.model = model;
            // Creates a fresh PlaneConsumer on each call; it is used only for the plane-target
            // score.
            planeConsumer = new PlaneConsumer();
        }

        void Update()
        {
            if (DebugManager.Instance.enableSquareDebug && model != null)
            {
                // Returns before touching the canvas, so a square that is not Base keeps whatever
                // overlay state it already had.
                if (model.type != SquareType.Base)
                {
                    return;
                }

                debugCanvas.enabled = true;

                lockImage.gameObject.SetActive(BoardManager.Instance.IsLocked(model.pos));
                containerImage.gameObject.SetActive(!model.IsEmpty());
                dropImage.gameObject.SetActive(model.HasDrop());
                // The marker shows while GravityManager reports the position as not stable.
                stabilityImage.gameObject.SetActive(!GravityManager.Instance.IsStable(model.pos));
                planeTargetScoreText.gameObject.SetActive(false);
                mergeLockImage.gameObject.SetActive(PowerUpManager.Instance.HasMergeLock(model.pos));
            }
            else if (DebugManager.Instance.enablePlaneTargetDebug && model != null)
            {
                if (model.type != SquareType.Base)
                {
                    return;
                }

                debugCanvas.enabled = true;

                lockImage.gameObject.SetActive(false);
                containerImage.gameObject.SetActive(false);
                dropImage.gameObject.SetActive(false);
                stabilityImage.gameObject.SetActive(false);
                planeTargetScoreText.gameObject.SetActive(true);

                // Looks the square up through BoardManager by position instead of using the stored
                // model, then shows the score as plain text.
                planeTargetScoreText.text = planeConsumer.GetTargetScoreForSquare(BoardManager.Instance.GetSquare(model.pos), false).ToString();

                mergeLockImage.gameObject.SetActive(false);
            }
            else
            {
                // This branch also runs while SetSquare has not yet supplied a model.
                debugCanvas.enabled = false;

                lockImage.gameObject.SetActive(false);
                containerImage.gameObject.SetActive(false);
                dropImage.gameObject.SetActive(false);
                stabilityImage.gameObject.SetActive(false);
                planeTargetScoreText.gameObject.SetActive(false);
                mergeLockImage.gameObject.SetActive(false);
            }
        }

        private void OnDisable()
        {
            // Hides everything on disable, because Update stops running and would otherwise leave
            // the last overlay visible.
            debugCanvas.enabled = false;

            lockImage.gameObject.SetActive(false);
            containerImage.gameObject.SetActive(false);
            dropImage.gameObject.SetActive(false);
            stabilityImage.gameObject.SetActive(false);
            planeTargetScoreText.gameObject.SetActive(false);
            mergeLockImage.gameObject.SetActive(false);
        }
    }
}
