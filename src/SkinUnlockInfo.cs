/*
 * Plain record of which skin orders each item has unlocked and which one it has selected, keyed by
 * the item id as a decimal string. Unlocking checks for duplicates, selection accepts only
 * unlocked skins, and the static copy helpers let SkinInfoManager move state to and from stored
 * data without sharing objects.
 */
using FluxCore.DataGenerator;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using UnityEngine;

public class SkinUnlockInfo
{
    /// <summary>
    /// Item id string to its unlocked orders; UnlockSkin adds a key only together with its first
    /// order.
    /// </summary>
    public Dictionary<string, List<int>> unlockInfo = new Dictionary<string, List<int>>();
    public Dictionary<string, int> selectionInfo = new Dictionary<string, int>();

    public bool IsSkinUnlocked(int itemId, int skinIndex)
    {
        if (unlockInfo.ContainsKey(itemId.ToString()) && unlockInfo[itemId.ToString()].Contains(skinIndex))
        {
            return true;
        }

        return false;
    }

    public bool IsItemHasUnlockedSkin(int itemId)
    {
        return unlockInfo.ContainsKey(itemId.ToString());
    }

    public void UnlockSkin(int itemId, int skinIndex)
    {
        // A repeated unlock only logs an error and leaves the list unchanged.
        if(!IsSkinUnlocked(itemId, skinIndex))
        {
            if (unlockInfo.ContainsKey(itemId.ToString()))
            {
                unlockInfo[itemId.ToString()].Add(skinIndex);
            }
            else
            {
                unlockInfo[itemId.ToString()] = new List<int>() { skinIndex };
            }
        }
        else
        {
            Debug.LogError(itemId + " Skin already unlocked " + skinIndex);
        }
    }

    public void SetSkinSelected(int itemId, int skinIndex)
    {
        // Selecting a locked skin is ignored without any message.
        if (IsSkinUnlocked(itemId, skinIndex))
        {
            selectionInfo[itemId.ToString()] = skinIndex;
        }
    }

    public int GetSkinSelected(int itemId)
    {
        if (selectionInfo.ContainsKey(itemId.ToString()))
        {
            return selectionInfo[itemId.ToString()];
        }

        // -1 means the item has no recorded selection.
        return -1;
    }

    static public Dictionary<string, int> CreateCopyOfSelectionInfo(Dictionary<string, int> data)
    {
        if (data != null)
        {
            var newData = new Dictionary<string, int>();
            foreach (var item in data)
            {
                newData.Add(item.Key, item.Value);
            }

            return newData;
        }

        return data;
    }

    /// <summary>
    /// Each list is copied too, so the result shares no list with the input; null comes back as
    /// null.
    /// </summary>
    static public Dictionary<string, List<int>> CreateCopyOfUnlockInfo(Dictionary<string, List<int>> data)
    {
        if (data != null)
        {
            var newData = new Dictionary<string, List<int>>();
            foreach (var item in data)
            {
                var _list = new List<int>();
                foreach (var itemData in item.Value)
                {
                    _list.Add(itemData);
                }
                newData.Add(item.Key, _list);
            }

            return newData;
        }

        return data;
    }
}
