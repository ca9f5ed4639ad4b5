/*
 * OnPress plays a short squash-and-rise tween on an item unless the item handles the animation
 * itself. IsInteractable and IsAnimatable apply the same name filter to decide which objects
 * respond.
 */
using UnityEngine;
using DG.Tweening;
using com.calnero.puzzlecafe;

public static class ItemInteractionVisualHelper
{
	public static void OnPress(ItemVisualBase item)
	{		
		// A true result from OnAnimationPrepare skips the default tween.
		if (item.OnAnimationPrepare())
		{
			return;
		}
		
		Sequence tw = DOTween.Sequence();
		tw.Append(item.InteractionGameObject.transform.DOScaleY(0.98f, 0.1f)).Append(item.InteractionGameObject.transform.DOScaleY(1f, 0.1f));
		
		Sequence tw2 = DOTween.Sequence();
		tw2.Append(item.InteractionGameObject.transform.DOMoveY(item.OriginalPosition.y + 0.08f, 0.1f)).Append(item.InteractionGameObject.transform.DOMoveY(item.OriginalPosition.y, 0.1f));
		
		// Joining both sequences runs the 0.2-second squash (Y scale to 0.98 and back) together
		// with the 0.08-unit rise and return. OnAnimationComplete therefore fires once, after both
		// end.
		DOTween.Sequence().Join(tw).Join(tw2).OnComplete(item.OnAnimationComplete);
	}

	public static void EnterSkinSelectionMode(ItemVisualBase item)
	{
	}

	public static void ExitSkinSelectionMode(ItemVisualBase item)
	{
	}

	public static bool IsInteractable(string name)
	{
		// Case-sensitive substring checks on the object name. For example, "NewFloorLamp02" stays
		// interactable while "NewFloor02" does not.
		if (name.Contains("RoomFloor"))
		{
			return false;
		}
		
		if (name.Contains("NewFloor") && !name.Contains("NewFloorLamp"))
		{
			return false;
		}
		
		if (name.Contains("Wallpaper") || name.Contains("WallRight") || name.Contains("WallLeft") ||
		    name.Contains("Dirt") || name.Contains(("Stair")))
		{
			return false;
		}

		if (name.Contains("KitchenFloor"))
		{
			return false;
		}
		
		return true;
	}

	public static bool IsAnimatable(string name)
	{
		if (name.Contains("RoomFloor"))
		{
			return false;
		}
		
		if (name.Contains("NewFloor") && !name.Contains("NewFloorLamp"))
		{
			return false;
		}
		
		if (name.Contains("Wallpaper") || name.Contains("WallRight") || name.Contains("WallLeft") ||
		    name.Contains("Dirt") || name.Contains(("Stair")))
		{
			return false;
		}

		if (name.Contains("KitchenFloor"))
		{
			return false;
		}
		
		return true;
	}
}
