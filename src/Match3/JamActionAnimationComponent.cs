/*
 * Animation component holding two optional callbacks, hide-drop and check-borders, which
 * OnHideDrop and OnCheckBorders invoke. Registering replaces the previous callback, an unset one
 * is skipped, and ClearEvents resets both along with the base events.
 */
using DG.Tweening;
using UnityEngine;
using System;

namespace Match3
{
	public class JamActionAnimationComponent : AnimationCompleteComponent
	{
		private Action hideDropEvent;
		private Action checkBordersEvent;
		public Transform coverTransform;

		public override void ClearEvents()
		{
			base.ClearEvents();

			hideDropEvent = null;
			checkBordersEvent = null;
		}

		public void RegisterHideDropEvent(Action hideDropEvent)
		{
			this.hideDropEvent = hideDropEvent;
		}

		public void OnHideDrop()
		{
			if (hideDropEvent != null)
			{
				hideDropEvent();
			}
		}
		
		public void RegisterCheckBordersEvent(Action checkBordersEvent)
		{
			this.checkBordersEvent = checkBordersEvent;
		}

		public void OnCheckBorders()
		{
			if (checkBordersEvent != null)
			{
				checkBordersEvent ();
			}
		}
	}
}
