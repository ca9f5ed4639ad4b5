/*
 * Groups the item visuals that make up one interactive object and exposes its input callbacks.
 * ItemInteractionManager raycasts a collider and asks each register, through GetVisualColliders,
 * which visual owns it. It then stores the match in lastActiveVisual and invokes the delegates
 * here. InteractionEventComponent subclasses subscribe to those delegates in Awake.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class InteractionItemRegister : MonoBehaviour
{
	public System.Action<ItemVisualBase> OnPressed;
	public System.Action<ItemVisualBase> OnHoldStart;
	public System.Action<ItemVisualBase> OnHoldEnd;
	public System.Action<ItemVisualBase> OnHoldAborted;
	public System.Action<ItemVisualBase> OnHold;
	public System.Action<ItemVisualBase> OnFocusLost;
	public System.Action<ItemVisualBase> OnPressedDown;
	public ItemVisualBase lastActiveVisual;
	public MapItemVisualController mainController; // The main controller of the interactionItem

	[SerializeField]
	private List<ItemVisualBase> itemList = new List<ItemVisualBase>();

	// Add the collider to the register object.
	public void AddItem(ItemVisualBase item)
	{
		// Duplicates are ignored, so adding the same visual twice keeps one entry.
		if (!itemList.Contains(item))
		{
			itemList.Add(item);
		}
	}

    public void AddItems(List<ItemVisualBase> itemList)
    {
        // Iterates the argument, which shadows the itemList field, and each entry goes through
        // AddItem's duplicate check.
        for (int i = 0; i < itemList.Count; i++)
        {
            AddItem(itemList[i]);
        }
    }

    // Remove the collider from the register.
    public void RemoveItem(ItemVisualBase collider)
	{
		itemList.Remove(collider);
	}

    public void RemoveItems(List<ItemVisualBase> itemList)
    {
        for (int i = 0; i < itemList.Count; i++)
        {
            RemoveItem(itemList[i]);
        }
    }

    public void RemoveAllItems()
    {
        itemList.Clear();
    }

    // Returns the collider which equals to the itemList param.
    public ItemVisualBase GetVisualColliders(Collider collider)
	{
		for (int i = 0; i < itemList.Count; i++)
		{
            List<Collider> colliders = itemList[i].VisualColliders;

            // A visual matches only while the hit collider's GameObject is active in the
            // hierarchy. The first match in list order wins; otherwise the method returns null.
            if (colliders.Contains(collider) && collider.gameObject.activeInHierarchy)
			{
				return itemList[i];
			}
		}

		return null;
	}
}
