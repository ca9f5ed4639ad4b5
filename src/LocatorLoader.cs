/*
 * Instantiates each area's locator prefab, renames the copy and caches its
 * MapAreaLocatorController under the area's template name. Queries take an area number, resolve it
 * through AreaDataManager, then read that cache, so LoadLocators must have run for the area first.
 */
using System.Collections.Generic;
using UnityEngine;
using Zenject;

public class LocatorLoader
{
    public const string postFix = "_Locators";

    [Inject] AreaDataManager areaDataManager;
    private Dictionary<string, MapAreaLocatorController> mapLocatorGroupDict = new Dictionary<string, MapAreaLocatorController>();

    public void LoadLocators(AreaData area)
    {
        // For example, template name Forest gives the instance name Forest_Locators.
        string name = area.templateName + postFix;
        GameObject sourceAreaObject = area.GetLocator();
        // No prefab means nothing is cached, so later queries for this area find no controller.
        if (sourceAreaObject == null) return;

        GameObject areaObject = GameObject.Instantiate(sourceAreaObject);
        areaObject.name = name;

        // Loading the same area again overwrites the entry, while the earlier instance stays in
        // the scene.
        mapLocatorGroupDict[area.templateName] = areaObject.GetComponent<MapAreaLocatorController>();
    }

    public MapAreaLocatorController GetLocatorGroup(AreaData area)
    {
        if (this.mapLocatorGroupDict != null && this.mapLocatorGroupDict.ContainsKey(area.templateName))
        {
            return this.mapLocatorGroupDict[area.templateName];
        }

        return null;
    }

    public List<MapLocatorGroupComponent> GetLocatorGroupList(int areaNo, LocatorTypeDefinitions.LocatorGroupTypes type)
    {
        AreaData area = areaDataManager.GetAreaByNo(areaNo);
        MapAreaLocatorController areaController = GetLocatorGroup(area);
        if (areaController != null)
        {
            return areaController.GetLocatorGroupList(type);
        }

        return new List<MapLocatorGroupComponent>();
    }

    public MapLocator GetLocator(int areaId, string locatorName)
    {
        AreaData area = areaDataManager.GetAreaByNo(areaId);
        MapAreaLocatorController areaController = GetLocatorGroup(area);
        // Unlike the list queries, an area that was never loaded throws NullReferenceException
        // here, and an unknown name throws KeyNotFoundException.
        MapLocator mapLocator = areaController.GetLocator(locatorName);
        return mapLocator;
    }

    public List<MapLocator> GetLocators(int areaNo)
    {
        AreaData area = areaDataManager.GetAreaByNo(areaNo);
        MapAreaLocatorController areaController = GetLocatorGroup(area);
        if (areaController != null)
        {
            return areaController.GetLocators();
        }

        Debug.LogError("Cannot find MapAreaLocatorController for area:" + areaNo);

        return new List<MapLocator>();
    }
}
