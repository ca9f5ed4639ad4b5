/*
 * Adds a single connector-update callback to the animation-complete events. Registering a callback
 * replaces the previous one, ClearEvents drops it, and one must be registered before
 * OnConnectorUpdate runs.
 */
using UnityEngine;
using System;

namespace Match3 {
	public class WallAnimationComponent : AnimationCompleteComponent {

		Action connectorUpdateEvent;

		public override void ClearEvents () {
			base.ClearEvents();
			connectorUpdateEvent = null;
		}

		public void RegisterConnectorUpdateEvent (Action connectorUpdateEvent) {
			this.connectorUpdateEvent = connectorUpdateEvent;
		}

		public void OnConnectorUpdate () {
			connectorUpdateEvent.Invoke();
		}
	}
}
