// Stand-in for prime31's TrashMan pooling asset: spawn takes an object from its prefab's recycle
// bin (instantiating more when the bin is empty) and despawn deactivates it back into the bin under
// the TrashMan object. Bins are made by manageRecycleBin, from a scene's TrashMan component, or on
// the first spawn of a prefab; an object of no bin is destroyed on despawn.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Nothing here ever culls a bin, so cullExcessPrefabs and cullInterval have no effect in this
/// stub. prime31's TrashMan periodically destroys pooled copies beyond instancesToMaintainInPool.
/// </summary>
public class TrashMan : MonoBehaviour
{
    public static TrashMan instance;

    public List<TrashManRecycleBin> recycleBinCollection = new List<TrashManRecycleBin>();

    private static readonly Dictionary<GameObject, TrashManRecycleBin> _binByPrefab = new Dictionary<GameObject, TrashManRecycleBin>();
    private static readonly Dictionary<string, TrashManRecycleBin> _binByName = new Dictionary<string, TrashManRecycleBin>();
    private static readonly Dictionary<GameObject, TrashManRecycleBin> _binBySpawned = new Dictionary<GameObject, TrashManRecycleBin>();

    private void Awake()
    {
        if (instance != null && instance != this)
        {
            Destroy(gameObject);
            return;
        }
        instance = this;
        foreach (var bin in recycleBinCollection.ToArray())
        {
            Register(bin);
        }
    }

    private void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
            _binByPrefab.Clear();
            _binByName.Clear();
            _binBySpawned.Clear();
        }
    }

    internal static Transform Holder
    {
        get
        {
            if (instance == null)
            {
                instance = new GameObject("TrashMan").AddComponent<TrashMan>();
            }
            return instance.transform;
        }
    }

    private static void Register(TrashManRecycleBin bin)
    {
        _binByPrefab[bin.prefab] = bin;
        _binByName[bin.prefab.name] = bin;
        bin.initialize();
    }

    public static void manageRecycleBin(TrashManRecycleBin recycleBin)
    {
        if (_binByName.ContainsKey(recycleBin.prefab.name))
        {
            Debug.LogError("TrashMan: a recycle bin for " + recycleBin.prefab.name + " already exists");
            return;
        }
        Holder.GetComponent<TrashMan>().recycleBinCollection.Add(recycleBin);
        Register(recycleBin);
    }

    public static GameObject spawn(GameObject go, Vector3 position = default(Vector3), Quaternion rotation = default(Quaternion))
    {
        TrashManRecycleBin bin;
        if (!_binByPrefab.TryGetValue(go, out bin))
        {
            bin = new TrashManRecycleBin { prefab = go, instancesToPreallocate = 0 };
            manageRecycleBin(bin);
        }
        var spawned = bin.spawn();
        if (spawned == null)
        {
            return null;
        }
        spawned.transform.SetParent(null, false);
        spawned.transform.position = position;
        spawned.transform.rotation = rotation;
        spawned.SetActive(true);
        _binBySpawned[spawned] = bin;
        return spawned;
    }

    public static void despawn(GameObject go)
    {
        if (go == null)
        {
            return;
        }
        TrashManRecycleBin bin;
        if (_binBySpawned.TryGetValue(go, out bin))
        {
            _binBySpawned.Remove(go);
            bin.despawn(go);
            go.transform.SetParent(Holder, false);
        }
        else
        {
            Destroy(go);
        }
    }

    public static TrashManRecycleBin recycleBinForGameObjectName(string gameObjectName)
    {
        TrashManRecycleBin bin;
        return _binByName.TryGetValue(gameObjectName, out bin) ? bin : null;
    }

    public static TrashManRecycleBin recycleBinForGameObject(GameObject go)
    {
        TrashManRecycleBin bin;
        return go != null && _binByPrefab.TryGetValue(go, out bin) ? bin : null;
    }
}
