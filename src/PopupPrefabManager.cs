using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Hands out popup prefabs by name, loaded once from Resources/Prefabs/Popups and kept.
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
            prefab = Resources.Load<GameObject>(PrefabFolder + popupName);
            if (prefab == null)
            {
                Debug.LogError("Popup prefab not found: " + popupName);
                return null;
            }

            _prefabs[popupName] = prefab;
        }

        return prefab;
    }

    public bool IsLoaded(string popupName)
    {
        return _prefabs.ContainsKey(popupName);
    }
}
