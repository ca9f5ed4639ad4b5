/*
 * Forwards connector refresh and clear requests to WallConnectorsView.
 */
using UnityEngine;

namespace Match3 {
	public class WallConnectorsController : MonoBehaviour {

		public WallConnectorsView view;

		public void UpdateConnectorsAt (SquarePosition position) {
			view.UpdateConnectorsAt(position);

			// Each of these anchors reads the changed square among its Right, TopRight and Up
			// neighbours in SetConnector.
			view.UpdateConnectorsAt(position + SquarePosition.Down);
			view.UpdateConnectorsAt(position + SquarePosition.Left);
			view.UpdateConnectorsAt(position + SquarePosition.BottomLeft);
		}

		public void Clear () {
			view.ClearConnectors();
		}
	}
}
