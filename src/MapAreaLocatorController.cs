/*
 * Indexes an instantiated area locator hierarchy in Awake. For each group type it stores the
 * MapLocatorGroupComponents under the child named after that type. It also stores, by name, every
 * MapLocator under the CutsceneLocators child. LocatorLoader serves its queries from these two
 * dictionaries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class MapAreaLocatorController : MonoBehaviour
{

    public Dictionary<LocatorTypeDefinitions.LocatorGroupTypes, List<MapLocatorGroupComponent>> mapLocatorGroupDict = new Dictionary<LocatorTypeDefinitions.LocatorGroupTypes, List<MapLocatorGroupComponent>>();
    public Dictionary<string, MapLocator> locators = new Dictionary<string, MapLocator>();

    void Awake()
    {
        IndexLocatorGroups();
        IndexLocators();
    }

    void IndexLocatorGroups()
    {
        var values = Enum.GetValues(typeof(LocatorTypeDefinitions.LocatorGroupTypes));
        // None is included, so each enum value gets an entry, which is empty when no matching
        // child exists.
        foreach (LocatorTypeDefinitions.LocatorGroupTypes type in values)
        {
            List<MapLocatorGroupComponent> temp = new List<MapLocatorGroupComponent>();
            Transform locatorGroupTransform = gameObject.transform.FindDeepChild(type.ToString());
            if (locatorGroupTransform != null)
            {
                temp.AddRange(locatorGroupTransform.GetComponentsInChildren<MapLocatorGroupComponent>());
            }
            mapLocatorGroupDict.Add(type, temp);
        }

    }

    void IndexLocators()
    {
        Transform cutsceneLocatorsGroup = transform.Find("CutsceneLocators");
        // Inactive locators are included; a missing CutsceneLocators child throws
        // NullReferenceException in Awake.
        MapLocator[] mapLocatorItems = cutsceneLocatorsGroup.GetComponentsInChildren<MapLocator>(true);

        foreach (var item in mapLocatorItems)
        {
            // Add throws on duplicate names, so locator names under CutsceneLocators must be
            // unique.
            locators.Add(item.name, item);
        }
    }

    public List<MapLocatorGroupComponent> GetLocatorGroupList(
            LocatorTypeDefinitions.LocatorGroupTypes type)
    {
        if (mapLocatorGroupDict.ContainsKey(type))
        {
            return mapLocatorGroupDict[type];
        }

        return new List<MapLocatorGroupComponent>();
    }

    public MapLocator GetLocator(string locatorName)
    {
        // Unknown names throw KeyNotFoundException rather than returning null.
        return locators[locatorName];
    }

    public List<MapLocator> GetLocators()
    {
        return locators.Values.ToList();
    }
}
