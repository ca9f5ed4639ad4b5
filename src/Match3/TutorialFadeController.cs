/*
 * Owns the tutorial dimming: a board fade sprite, three left-panel fade images, sprite-mask
 * cutouts over highlighted cells, and the reparenting of hammer HUD buttons into the tutorial
 * canvas. Shows and hides are DOTween fades of 0.15 s to alpha 0.5 or 0. Clear undoes the masks
 * and the reparenting, then fades everything out.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections.Generic;

namespace Match3 {

	public class TutorialFadeController : MonoBehaviour {

		public SpriteRenderer tutorialFade;
		public Canvas tutorialCanvas;
		public RectTransform movesAreaRef;
		public GameObject maskItemPrefab;
		public Sprite boardSquareMask;
		public Image leftPanelFullFade;
		public Image leftPanelMovesFade;
		public Image leftPanelTargetsFade;
		public RectTransform hudHammerOriginalParent;
		public RectTransform hudHammerTransform;
		public RectTransform hudRainbowHammerOriginalParent;
		public RectTransform hudRainbowHammerTransform;
		/// <summary>
		/// Every instantiated mask is kept here so that Clear can destroy it.
		/// </summary>
		List<GameObject> maskItems = new List<GameObject>();

		float alpha = 0.5f;
		float time = 0.15f;

		public void ShowFade(bool moveMask = false, bool targetMask = false) {
			tutorialFade.DOKill();
			tutorialFade.DOFade(alpha, time);
			// Highlighting moves takes precedence over targets; with neither flag set, the whole
			// left panel is dimmed.
			if (moveMask) {
				ShowImageFade(leftPanelMovesFade);
			} else if (targetMask) {
				ShowImageFade(leftPanelTargetsFade);
			} else {
				ShowImageFade(leftPanelFullFade);
			}
		}

		public void HideFade() {
			tutorialFade.DOKill();
			tutorialFade.DOFade(0, time);
			HideImageFade(leftPanelFullFade);
			HideImageFade(leftPanelMovesFade);
			HideImageFade(leftPanelTargetsFade);
		}

		public void MaskBoard(HashSet<SquarePosition> positions) {
			foreach (var position in positions) {
				AddMaskItem(boardSquareMask, position);
			}
		}

		public void MaskHammer() {
			// Moves the HUD button out of the HUD into the tutorial canvas as its first child;
			// Clear returns it to its original parent.
			hudHammerTransform.SetParent(tutorialCanvas.transform);
			hudHammerTransform.SetAsFirstSibling();
		}

		public void MaskRainbowHammer() {
			hudRainbowHammerTransform.SetParent(tutorialCanvas.transform);
			hudRainbowHammerTransform.SetAsFirstSibling();
		}

		public void AddMaskItem(Sprite sprite, SquarePosition position) {
			AddMaskItem(sprite, BoardManager.Instance.SquarePositionToRealGlobalPosition(position));
		}

		public void AddMaskItem(Sprite sprite, Vector3 position) {
			var maskItem = Instantiate(maskItemPrefab, position, Quaternion.identity, transform);
			var maskSquare = maskItem.GetComponent<SpriteMask>();
			maskSquare.sprite = sprite;
			maskItems.Add(maskItem);
		}

		void ShowImageFade(Image image) {
			// Killing tweens first also cancels a pending fade-out, so that fade's completion
			// callback cannot deactivate the image after this shows it.
			image.DOKill();
			image.gameObject.SetActive(true);
			image.DOFade(alpha, time);
		}

		void HideImageFade(Image image) {
			image.DOKill();
			// Inactive images are skipped, since they have nothing to fade out.
			if (image.gameObject.activeSelf) {
				image.DOFade(0, time).OnComplete(() => image.gameObject.SetActive(false));
			}
		}

		public void Clear() {
			hudHammerTransform.SetParent(hudHammerOriginalParent);
			hudRainbowHammerTransform.SetParent(hudRainbowHammerOriginalParent);
			foreach (var item in maskItems) {
				Destroy(item);
			}
			maskItems.Clear();
			HideFade();
		}
	}

}
