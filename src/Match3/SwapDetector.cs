/*
 * Turns mouse input on a board collider into click, double-click and swap calls on
 * PlayerControlManager. A drag sends at most one swap per press, from the square where the press
 * began.
 */
using UnityEngine;

namespace Match3 {
	[RequireComponent(typeof(BoxCollider))]
	public class SwapDetector : MonoBehaviour {

		private Vector3 initialDragPosition;

		private float clickTime;
		private float dragTime;
		private bool dragTerminated;
		private const float dragTerminationTime = 0.05f;
		private const float doubleClickTime = 0.5f;
		private Coroutine clickCoroutine;

		void OnMouseDown () { 
			initialDragPosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			var clicked = BoardManager.Instance.RealPositionToSquarePosition(initialDragPosition);
			PlayerControlManager.Instance.OnClick(clicked);
			// Presses less than 0.5 s apart count as a double click and keep the existing drag
			// state. Because clickTime starts at 0, a press in the first half second also takes
			// this branch.
			if (Time.time - clickTime < doubleClickTime) {
				PlayerControlManager.Instance.OnDoubleClick(clicked);
			} else {
				dragTime = 0;
				dragTerminated = false;
			}
			clickTime = Time.time;
		}

		void OnMouseDrag () {
			dragTime += Time.deltaTime;
			if (!dragTerminated && dragTime > dragTerminationTime) {
				var currentDragPosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
				var dragVector = currentDragPosition - initialDragPosition;
				if (dragVector.sqrMagnitude > 0.2) {
					var normalizedDrag = dragVector / dragVector.magnitude;
					var direction = SquarePosition.PosFromVector2(normalizedDrag);
					// Only a single-axis step is accepted: (1,0) passes, (1,1) fails because the
					// product is non-zero, and (0,0) fails the second test.
					if (direction.col * direction.row == 0 && (direction.col != 0 || direction.row != 0)) {
						dragTerminated = true;

						var item = BoardManager.Instance.RealPositionToSquarePosition(initialDragPosition);
						PlayerControlManager.Instance.OnSwap(item, direction);
					}
				}
			}
		}
	}
}
