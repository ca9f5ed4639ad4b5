/*
 * Serializable list of the skins for one item id. GetSkinInfo matches each skin's index field, not
 * its list position, and logs an error and returns null when none matches.
 */
using System;
using System.Collections.Generic;
using com.calnero.managers.exchangeManager;
using UnityEngine;

[Serializable]
public class SkinGroup
{
    public int itemId;
    public List<SkinInfo> skinList = new List<SkinInfo>();

    public SkinInfo GetSkinInfo(int index)
    {
        var skinInfo = skinList.Find(info => info.index == index);
        if (skinInfo == null)
        {
            Debug.LogError("Skin Info not found for item : " + itemId + " , index : " + index);
        }
        return skinInfo;
    }
}
