/*
 * Snapshots the center and size of every BoxCollider in the hierarchy, keyed by object name, and
 * reapplies such a list to matching children by name, adding a BoxCollider where one is missing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using NaughtyAttributes;

public class CharacterAttachCollider : MonoBehaviour
{
    [SerializeField] private List<TransformColliderData> List;

    [Button(null)]
    public List<TransformColliderData> GetCurrentData()
    {
        // Replaces the stored list on every call.
        List = new List<TransformColliderData>();

        foreach (BoxCollider boxCollider in GetComponentsInChildren<BoxCollider>())
        {
            List.Add(new TransformColliderData(boxCollider.name, new Bounds(boxCollider.center, boxCollider.size)));
        }
        return List;
    }

    [Button(null)]
    public void UpdateData()
    {
        foreach (TransformColliderData transformColliderData in List)
        {
            // Entries map to children by name, not by reference, so renamed children are not
            // matched.
            Transform child = transform.FindDeepChild(transformColliderData.ChildName);
            BoxCollider boxCollider = child.GetComponent<BoxCollider>();
            if (boxCollider == null)
                boxCollider = child.gameObject.AddComponent<BoxCollider>();

            boxCollider.center = transformColliderData.Bounds.center;
            boxCollider.size = transformColliderData.Bounds.size;
        }
    }

    public void UpdateData(List<TransformColliderData> list)
    {
        // Copies the list so later changes to the caller's list do not reach this one.
        List = new List<TransformColliderData>(list);
        UpdateData();
    }
}

[Serializable]
public class TransformColliderData
{
    public string ChildName;
    public Bounds Bounds;
    public TransformColliderData(string childName, Bounds bounds)
    {
        ChildName = childName;
        Bounds = bounds;
    }
}
