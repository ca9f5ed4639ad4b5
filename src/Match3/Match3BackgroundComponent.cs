/*
 * When the board background is clicked outside a tutorial, deselects the hammer and the rainbow
 * hammer if either is selected, and resets that booster's HUD button view.
 */
using UnityEngine;

namespace Match3
{
	public class Match3BackgroundComponent : MonoBehaviour
	{
		private void OnMouseDown()
		{
			if (BoosterManager.Instance.IsHammerSelected() && !Match3TutorialManager.Instance.HasTutorial())
			{
				BoosterManager.Instance.SetHammerSelection(false);
				BoosterManager.Instance.hammerUIitem.ResetView();
			}
			
			if (BoosterManager.Instance.IsRainbowHammerSelected() && !Match3TutorialManager.Instance.HasTutorial())
			{
				BoosterManager.Instance.SetRainbowHammerSelection(false);
				BoosterManager.Instance.rainbowHammerUIitem.ResetView();
			}
		}
	}
}
