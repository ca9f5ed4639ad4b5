/*
 * Describes one area record and loads its room prefab and locator prefab from Resources, both
 * named from templateName plus a shared suffix. GetTemplate and GetLocator load synchronously on
 * first use and cache the result. LazyLoadTemplate starts both loads asynchronously and fills the
 * same caches, so later Get calls return without loading.
 */
using System;
using System.Collections;
using UnityEngine;
using Object = UnityEngine.Object;

[Serializable]
public class AreaData
{
    private const string AreaPostFix = "_processed";
    
    public int areaNo;
    public string name;
    public string templateName;
    
    /// <summary>
    /// A null cache, including one left by a failed load, makes the next Get call try
    /// Resources.Load again.
    /// </summary>
    private GameObject _cachedTemplate;
    private GameObject _cachedLocator;

    public GameObject GetTemplate()
    {
        if (_cachedTemplate != null)
        {
            return _cachedTemplate;
        }
        
        _cachedTemplate = Resources.Load<GameObject>(GetTemplatePath());
        
        return _cachedTemplate;
    }
    
    public GameObject GetLocator()
    {
        if (_cachedLocator != null)
        {
            return _cachedLocator;
        }
        
        _cachedLocator = Resources.Load<GameObject>(GetLocatorPath());
        
        return _cachedLocator;
    }

    public IEnumerator LazyLoadTemplate(Action callback = null)
    {
        ResourceRequest templateRequest = Resources.LoadAsync<GameObject>(GetTemplatePath());
        ResourceRequest locatorRequest = Resources.LoadAsync<GameObject>(GetLocatorPath());
        // Both requests are started before either yield, so the two loads run at the same time,
        // and the callback fires only after both have finished.
        yield return templateRequest;
        yield return locatorRequest;

        _cachedTemplate = templateRequest.asset as GameObject;
        _cachedLocator = locatorRequest.asset as GameObject;

        callback?.Invoke();
    }

    private string GetTemplatePath()
    {
        return "Prefabs/Rooms/" + templateName + AreaPostFix;
    }
    
    private string GetLocatorPath()
    {
        // For a templateName of "Hall" this gives
        // "Prefabs/Rooms/Locators/Hall_processed_Locators".
        return "Prefabs/Rooms/Locators/" + templateName + AreaPostFix + "_Locators";
    }
}
