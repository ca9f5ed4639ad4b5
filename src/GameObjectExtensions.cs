/*
 * Adds hierarchy helpers that reorder descendants by world z and search a hierarchy by name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class GameObjectExtensions
{
    public static void SortChildren(this GameObject o)
    {
        var childObjects = o.GetComponentsInChildren<Transform>(true).ToList();
        childObjects.Remove(o.transform);
        // Ascending world z, so lower z gets a lower sibling index; inactive children count too.
        childObjects.Sort((c1,c2) => c1.position.z.CompareTo(c2.position.z));

        for (int i = 0; i < childObjects.Count; i++)
            childObjects[i].SetSiblingIndex(i);
    }

    public static Transform FindDeepChild(this Transform aParent, string aName)
    {
        // Checks this level directly, then recurses depth-first through children in order; null if
        // nothing matches.
        Transform result = aParent.Find(aName);
        if (result != null)
            return result;
        foreach(Transform child in aParent)
        {
            result = child.FindDeepChild(aName);
            if (result != null)
                return result;
        }
        return null;       
    }

}
