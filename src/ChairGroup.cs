using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The chairs of a table, one locator group each; filled from the children when not set.
/// </summary>
public class ChairGroup : MonoBehaviour
{
    public List<MapLocatorGroupComponent> LocatorGroups = new List<MapLocatorGroupComponent>();

    private void Awake()
    {
        if (LocatorGroups.Count == 0)
        {
            LocatorGroups.AddRange(GetComponentsInChildren<MapLocatorGroupComponent>(true));
        }
    }
}
