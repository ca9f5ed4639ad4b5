using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Hands out popup prefabs by name, loaded once from Resources/Prefabs/Popups and kept. A prefab
/// named after a component class of the game (a popup, the background blocker) is loaded as that
/// component, so the prefab is known to carry it.
/// </summary>
public class PopupPrefabManager : MonoBehaviour
{
    public const string PrefabFolder = "Prefabs/Popups/";

    private readonly Dictionary<string, GameObject> _prefabs = new Dictionary<string, GameObject>();

    public GameObject GetPrefab(string popupName)
    {
        GameObject prefab;
        if (!_prefabs.TryGetValue(popupName, out prefab) || prefab == null)
        {
            var componentType = typeof(PopupPrefabManager).Assembly.GetType(popupName);
            UnityEngine.Object asset = componentType != null && typeof(Component).IsAssignableFrom(componentType)
                ? Resources.Load(PrefabFolder + popupName, componentType)
                : Resources.Load<GameObject>(PrefabFolder + popupName);

            var component = asset as Component;
            prefab = component != null ? component.gameObject : asset as GameObject;
            if (prefab == null)
            {
                Debug.LogError("Popup prefab not found: " + popupName);
                return null;
            }

            _prefabs[popupName] = prefab;
        }

        return prefab;
    }
}
