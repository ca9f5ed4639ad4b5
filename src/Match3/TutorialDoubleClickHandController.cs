/*
 * Shows a hand with two wave images and an animator-driven double-click animation on the tutorial
 * canvas. The hand is positioned from a board cell or world point in the same way as the tutorial
 * arrow.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace Match3 {

	public class TutorialDoubleClickHandController : MonoBehaviour {

		public RectTransform rectTransform;
		public Image image;
		public Image wave1;
		public Image wave2;
		public RectTransform tutorialCanvasRt;
		public Animator animator;
		Sequence sequence;

		public void SetPosition(SquarePosition position) {
			SetPosition(BoardManager.Instance.SquarePositionToRealGlobalPosition(position));
		}

		/// <summary>
		/// Screen pixels are scaled by canvas size over screen size; for example, a 1080-high
		/// canvas on a 2160-pixel screen halves y.
		/// </summary>
		public void SetPosition(Vector3 position) {
			Vector2 viewportPosition = Camera.main.WorldToScreenPoint(position);
			var sizeDelta = tutorialCanvasRt.sizeDelta;
			var x = sizeDelta.x / Screen.width * viewportPosition.x;
			var y = sizeDelta.y / Screen.height * viewportPosition.y;
			rectTransform.anchoredPosition = new Vector2(x, y);
		}

		public void SetRotation(float angle) {
			transform.rotation = Quaternion.identity;
			transform.Rotate(0, 0, angle);
		}

		public void ShowDoubleClickHand() {
			image.gameObject.SetActive(true);
			wave1.gameObject.SetActive(true);
			wave2.gameObject.SetActive(true);
			// Restarting at normalized time 0 replays the animation from its beginning each time
			// the hand is shown.
			animator.Play("DoubleClickAnimation", -1, 0f);
		}

		public void HideDoubleClickHand() {
			image.gameObject.SetActive(false);
			wave1.gameObject.SetActive(false);
			wave2.gameObject.SetActive(false);
		}

		public void Clear() {
			SetRotation(0);
			HideDoubleClickHand();
		}

	}

}
