/*
 * Keeps one connector object per anchor square, keyed by the position's hash and created on first
 * request. Updating an existing anchor only recomputes its sprite. ClearConnectors destroys every
 * connector and empties the table, so later updates build fresh ones.
 */
using UnityEngine;
using System.Collections.Generic;
using GameObject = UnityEngine.GameObject;

namespace Match3 {
	public class WallConnectorsView : MonoBehaviour {

		public GameObject connectorPrefab;
		public Transform connectorRoot;

		Dictionary<int, WallConnectorView> connectors = new Dictionary<int, WallConnectorView>();

		public void UpdateConnectorsAt (SquarePosition position) {
			if (connectors.ContainsKey(position.hash)) {
				var connector = connectors[position.hash];
				connector.SetConnector();
				return;
			}

			var globalPosition = BoardManager.Instance.SquarePositionToRealGlobalPosition(position);
			// The connector sits half a unit along x and y from the square's global position, with
			// z left at 0.
			var connectorPosition = new Vector3(globalPosition.x + 0.5f, globalPosition.y + 0.5f);

			var instance = Instantiate(connectorPrefab, connectorPosition, Quaternion.identity, connectorRoot);
			var connectorView = instance.GetComponent<WallConnectorView>();
			connectorView.SetPos(position);
			connectorView.SetConnector();
			connectors.Add(position.hash, connectorView);
		}

		public void ClearConnectors () {
			foreach (var connector in connectors.Values ) {
				Destroy(connector.gameObject);
			}

			connectors.Clear();
		}
	}
}
