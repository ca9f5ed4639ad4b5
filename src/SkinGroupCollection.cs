/*
 * Asset that stores skin groups and finds the first group for an item id, returning null when
 * there is none. The serialization callbacks do nothing.
 */
using System.Collections.Generic;
using UnityEngine;

public class SkinGroupCollection : ScriptableObject, ISerializationCallbackReceiver
{
    public List<SkinGroup> skinGroups = new List<SkinGroup>();

    public SkinGroup GetSkinGroup(int itemId)
    {
        return skinGroups.Find(skinGroup => skinGroup.itemId == itemId);
    }

    public void OnAfterDeserialize()
    {
    }

    public void OnBeforeSerialize()
    {
    }
}
