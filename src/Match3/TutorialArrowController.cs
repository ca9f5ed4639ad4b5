/*
 * Positions a tutorial arrow image on an overlay canvas by converting board cells or world points
 * into canvas coordinates. It also drives the arrow's fades and its bobbing loop with DOTween.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace Match3 {

	public class TutorialArrowController : MonoBehaviour {

		public Image image;

		public RectTransform tutorialCanvasRt;

		public void SetPosition(SquarePosition position) {
			SetPosition(BoardManager.Instance.SquarePositionToRealGlobalPosition(position));
		}

		/// <summary>
		/// Maps the world point to screen pixels, then scales it by canvas size over screen size.
		/// For example, a 1080-wide canvas on a 2160-pixel screen turns screen x 1000 into 500.
		/// </summary>
		public void SetPosition(Vector3 position) {
			Vector2 viewportPosition = Camera.main.WorldToScreenPoint(position);
			var sizeDelta = tutorialCanvasRt.sizeDelta;
			var x = sizeDelta.x / Screen.width * viewportPosition.x;
			var y = sizeDelta.y / Screen.height * viewportPosition.y;
			GetComponent<RectTransform>().anchoredPosition = new Vector2(x, y);
		}

		public void SetRotation(float angle) {
			transform.rotation = Quaternion.identity;
			transform.Rotate(0, 0, angle);
		}

		/// <summary>
		/// Tweens are killed first so repeated calls don't stack infinite loops. The bob moves 25
		/// units down and back, 0.5 s each way.
		/// </summary>
		public void ShowArrow() {
			image.DOKill();
			image.DOFade(1, 0.25f);
			image.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
			image.GetComponent<RectTransform>().DOKill();
			image.GetComponent<RectTransform>().DOAnchorPosY(-25, 0.5f).SetEase(Ease.Linear).SetRelative().SetLoops(-1, LoopType.Yoyo);
		}

		public void HideArrow() {
			image.DOKill();
			image.DOFade(0, 0.25f);
		}

		public void Clear() {
			SetRotation(0);
			image.DOKill();
			image.color = new Color(1f, 1f, 1f, 0);
		}

	}

}
