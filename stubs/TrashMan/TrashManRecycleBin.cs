// Stand-in for prime31's TrashMan pooling asset: a recycle bin, the pool of inactive copies of one
// prefab. initialize preallocates instancesToPreallocate copies; spawn hands one out (allocating
// instancesToAllocateIfEmpty more when empty, unless a hard limit is reached); clearBin empties it.
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class TrashManRecycleBin
{
    public GameObject prefab;
    public int instancesToPreallocate = 1;
    public int instancesToAllocateIfEmpty = 1;
    public bool imposeHardLimit;
    public int hardLimit = 5;
    public bool cullExcessPrefabs;
    public int instancesToMaintainInPool = 5;
    public float cullInterval = 10;

    [NonSerialized]
    private readonly Stack<GameObject> _pool = new Stack<GameObject>();

    [NonSerialized]
    private int _spawnedInstanceCount;

    public void initialize()
    {
        Allocate(instancesToPreallocate);
    }

    private void Allocate(int count)
    {
        for (int i = 0; i < count; i++)
        {
            var copy = UnityEngine.Object.Instantiate(prefab, TrashMan.Holder);
            copy.name = prefab.name;
            copy.SetActive(false);
            _pool.Push(copy);
        }
    }

    internal GameObject spawn()
    {
        while (_pool.Count > 0 && _pool.Peek() == null)
        {
            _pool.Pop();
        }
        if (_pool.Count == 0)
        {
            if (imposeHardLimit && _spawnedInstanceCount >= hardLimit)
            {
                return null;
            }
            Allocate(Math.Max(1, instancesToAllocateIfEmpty));
        }
        _spawnedInstanceCount++;
        return _pool.Pop();
    }

    internal void despawn(GameObject go)
    {
        go.SetActive(false);
        _spawnedInstanceCount--;
        _pool.Push(go);
    }

    /// <summary>Empties the bin, destroying the pooled copies if asked.</summary>
    public void clearBin(bool shouldDestroyAllManagedObjects)
    {
        while (_pool.Count > 0)
        {
            var go = _pool.Pop();
            if (shouldDestroyAllManagedObjects && go != null)
            {
                UnityEngine.Object.Destroy(go);
            }
        }
        _spawnedInstanceCount = 0;
    }
}
