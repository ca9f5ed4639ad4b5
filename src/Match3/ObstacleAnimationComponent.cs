/*
 * Animation component holding two optional callbacks, change-sprite and start-fall, which
 * OnChangeSprite and OnStartFall invoke. Registering replaces the previous callback, an unset one
 * is skipped, and ClearEvents resets both along with the base events.
 */
using DG.Tweening;
using UnityEngine;
using System;

namespace Match3
{
	public class ObstacleAnimationComponent : AnimationCompleteComponent
	{
		private Action changeSpriteEvent;
		private Action startFallEvent;

		public override void ClearEvents()
		{
			base.ClearEvents();

			changeSpriteEvent = null;
			startFallEvent = null;
		}

		public void RegisterChangeSpriteEvent(Action changeSpriteEvent)
		{
			this.changeSpriteEvent = changeSpriteEvent;
		}

		public void OnChangeSprite()
		{
			if (changeSpriteEvent != null)
			{
				changeSpriteEvent ();
			}
		}
		
		public void RegisterStartFallEvent(Action startFallEvent)
		{
			this.startFallEvent = startFallEvent;
		}

		public void OnStartFall()
		{
			if (startFallEvent != null)
			{
				startFallEvent ();
			}
		}
	}
}
