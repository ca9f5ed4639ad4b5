using System.Linq;
using UnityEngine;

/// <summary>
/// A place at a map item where a character goes: its child locators say where to stand, where to
/// wait before sitting and where to sit. A character holds the group by reserving all of them.
/// </summary>
public class MapLocatorGroupComponent : MonoBehaviour
{
    /// <summary>
    /// The item visual this group belongs to; set by the visual.
    /// </summary>
    public ItemVisualBase ItemVisual;

    public bool IsActive()
    {
        return gameObject.activeInHierarchy;
    }

    /// <summary>
    /// Shows or hides the locators' debug labels and meshes.
    /// </summary>
    public void SetVisible(bool visible)
    {
        foreach (var locator in GetComponentsInChildren<MapLocator>(true))
        {
            if (visible) locator.Show();
            else locator.Hide();
        }
    }

    public bool IsReserved()
    {
        return GetComponentsInChildren<ReservableMapLocator>(true).Any(l => l.IsReserved());
    }

    public void ReserveAll(Character character)
    {
        foreach (var locator in GetComponentsInChildren<ReservableMapLocator>(true))
        {
            if (!locator.IsReserved())
            {
                locator.Reserve(character);
            }
        }
    }

    /// <summary>
    /// Frees only the locators that this character holds.
    /// </summary>
    public void RelaseAll(Character character)
    {
        foreach (var locator in GetComponentsInChildren<ReservableMapLocator>(true))
        {
            if (locator.IsReserved() && locator.GetCharacter() == character)
            {
                locator.Relase(character);
            }
        }
    }

    public bool HasSitLocator()
    {
        return GetSitLocator() != null;
    }

    public ItemSitMapLocator GetSitLocator()
    {
        return GetComponentInChildren<ItemSitMapLocator>(true);
    }

    public ItemPreSitMapLocator GetPreSitLocator()
    {
        return GetComponentInChildren<ItemPreSitMapLocator>(true);
    }

    public bool HasStandLocator()
    {
        return GetItemStandLocator() != null;
    }

    public ItemStandMapLocator GetItemStandLocator()
    {
        return GetComponentInChildren<ItemStandMapLocator>(true);
    }

    /// <summary>
    /// Where a character walks to: the spot before the seat, else the standing spot, else the
    /// group itself.
    /// </summary>
    public Transform GetMoveLocation()
    {
        MapLocator locator = GetPreSitLocator();
        if (locator == null) locator = GetItemStandLocator();
        return locator != null ? locator.transform : transform;
    }
}
