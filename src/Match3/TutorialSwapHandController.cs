using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Match3
{
	/// <summary>
	/// Places a tutorial hand image on a canvas over board squares and loops a move from a start
	/// point to a target point. World positions are turned into screen points, which are then
	/// scaled to the canvas size. SetPosition and SetSwapToPosition must both be called before
	/// ShowSwapHand, which reads targetPosition.
	/// </summary>
	public class TutorialSwapHandController : MonoBehaviour
	{
		public RectTransform rectTransform;
		public Image image;
		public RectTransform tutorialCanvasRt;
		public Animator animator;

		[Header("Tween parameters")] public Ease easeType = Ease.Linear;
		public float tweenTime = .5f;
		public float waitTime = .25f;

		private Sequence sequence;

		private Vector2 startPosition;
		private Vector2 targetPosition;

		public void SetPosition(SquarePosition position)
		{
			SetPosition(BoardManager.Instance.SquarePositionToRealGlobalPosition(position));
		}

		public void SetPosition(Vector3 position)
		{
			var screenPosition = Camera.main.WorldToScreenPoint(position);
			// Screen pixels are scaled to canvas units: a canvas 1080 wide on a 540-pixel screen
			// turns screen x 100 into 200.
			var x = tutorialCanvasRt.sizeDelta.x / Screen.width * screenPosition.x;
			var y = tutorialCanvasRt.sizeDelta.y / Screen.height * screenPosition.y;
			startPosition = new Vector2(x, y);
			rectTransform.anchoredPosition = startPosition;
		}

		public void SetSwapToPosition(SquarePosition position)
		{
			SetSwapToPosition(BoardManager.Instance.SquarePositionToRealGlobalPosition(position));
		}

		public void SetSwapToPosition(Vector3 position)
		{
			var screenPosition = Camera.main.WorldToScreenPoint(position);
			var x = tutorialCanvasRt.sizeDelta.x / Screen.width * screenPosition.x;
			var y = tutorialCanvasRt.sizeDelta.y / Screen.height * screenPosition.y;
			// Only stored, not applied. The hand moves here once ShowSwapHand runs.
			targetPosition = new Vector2(x, y);
		}
		
		public void SetRotation(float angle)
		{
			// Resetting to identity first makes the angle absolute, not added to the previous
			// rotation.
			transform.rotation = Quaternion.identity;
			transform.Rotate(0, 0, angle);
		}
		
		public void ShowSwapHand()
		{
			image.gameObject.SetActive(true);
			sequence = DOTween.Sequence()
				.Append(rectTransform.DOAnchorPos(targetPosition, tweenTime).SetEase(easeType))
				.AppendInterval(waitTime)
				.SetLoops(-1);
            
			animator.Play("SwapAnimation", -1, 0);
		}
		
		public void HideSwapHand()
		{
			if (sequence != null)
			{
				sequence.Kill();
			}
			image.gameObject.SetActive(false);
		}
		
		/// <summary>
		/// Resets the rotation and hides the hand, stopping its loop.
		/// </summary>
		public void Clear()
		{
			SetRotation(0);
			HideSwapHand();
		}
	}
}
