/*
 * Drives the tutorial speech bubble: its text, an optional continue icon, a click callback and a
 * 0.25 s canvas-group fade in or out.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;
using System;

namespace Match3 {

	public class TutorialBubbleController : MonoBehaviour {

		public CanvasGroup canvasGroup;

		public Image image;
		public TextMeshProUGUI infoText;
		public Button button;
		public Image continueIcon;

		/// <summary>
		/// Removes earlier listeners so that only the latest callback fires on a click.
		/// </summary>
		public void RegisterClick(Action onClick) {
			button.onClick.RemoveAllListeners();
			button.onClick.AddListener(() => { onClick(); });
		}

		public void SetText(string text) {
			infoText.text = text;
		}

		public void SetImage() {
		}

		public void EnableContinueIcon() {
			continueIcon.gameObject.SetActive(true);
		}

		public void SetPosition(SquarePosition position) {
			SetPosition(BoardManager.Instance.SquarePositionToRealGlobalPosition(position));
		}

		/// <summary>
		/// The vector is used directly as the anchored position, without the camera mapping that
		/// the arrow uses.
		/// </summary>
		public void SetPosition(Vector3 position) {
			GetComponent<RectTransform>().anchoredPosition = position;
		}

		public void ShowBubble() {
			canvasGroup.DOKill();
			canvasGroup.DOFade(1, 0.25f);
		}

		public void HideBubble() {
			canvasGroup.DOKill();
			canvasGroup.DOFade(0, 0.25f);
		}

		/// <summary>
		/// Readies the bubble for the next step by hiding the icon, dropping the callback and
		/// fading out.
		/// </summary>
		public void Clear() {
			continueIcon.gameObject.SetActive(false);
			button.onClick.RemoveAllListeners();
			HideBubble();
		}

	}

}
