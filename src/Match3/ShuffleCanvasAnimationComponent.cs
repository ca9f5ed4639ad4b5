/*
 * Keeps one callback for the collect moment and one for the spread moment of a shuffle animation,
 * fired by OnStartCollect and OnSpread. Registering replaces the stored callback, and ClearEvents
 * drops both along with the base class events.
 */
using System;
using UnityEngine;

namespace Match3
{
	public class ShuffleCanvasAnimationComponent : AnimationCompleteComponent
	{
		private Action startCollectEvent;
		private Action spreadEvent;

		public override void ClearEvents()
		{
			base.ClearEvents();

			startCollectEvent = null;
			spreadEvent = null;
		}

		public void RegisterStartCollectEvent(Action startCollectEvent)
		{
			this.startCollectEvent = startCollectEvent;
		}

		public void OnStartCollect()
		{
			startCollectEvent();
		}

		public void RegisterSpreadEvent(Action spreadEvent)
		{
			this.spreadEvent = spreadEvent;
		}

		public void OnSpread()
		{
			spreadEvent();
		}
	}
}
