/*
 * Keeps the player's skin unlock and selection state and serves skin catalog lookups and thumbnail
 * sprites. Startup waits for the base checks and a ready data manager, then preloads the skin
 * group and skin set collections. InitializeManager copies the stored "Skin" record into a private
 * SkinUnlockInfo before marking the manager ready. UnlockSkin and SetSkinSelected change that
 * private state and then call Save. SaveData writes copies back into the record.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Zenject;
using FluxCore;
using com.calnero.managers;
using Newtonsoft.Json;
using System;
using UnityEngine.UI;


public sealed class SkinInfoManager : ZenjectBaseManager<SkinInfoManager>
{
    /// <summary>
    /// Root of every thumbnail path built by GetSkinSprite and GetSkinSetSprite.
    /// </summary>
    const string SpriteBasePath = "Assets/_Sources/Textures/ItemThumbnails/";

    [Inject]
    private FluxCore.DataGenerator.DataManager _dataManager;

    private SkinSetCollection _skinSetCollection;
    private SkinGroupCollection _skinGroupCollection;
    private SkinUnlockInfo skinUnlockInfo;

    protected override bool CanInitialize()
    {
        if (!base.CanInitialize())
            return false;

        if (!_dataManager.IsReady())
            return false;

        return true;
    }

    protected override IEnumerator PreloadAssets()
    {
        // Both reads start before the single wait, so the collections load side by side; the
        // callbacks fill the fields that the lookup methods read later.
        ReadCollection<SkinGroupCollection>("SkinGroups", collection =>
        {
            _skinGroupCollection = collection;
        });
        ReadCollection<SkinSetCollection>("Skins", collection =>
        {
            _skinSetCollection = collection;
        });

        yield return WaitForAssets();
    }

    protected override IEnumerator InitializeManager()
    {
        LoadData();

        SetManagerReady();

        yield break;
    }

    protected override void LoadData()
    {
        // A fresh object is made on each load, so with no stored record the state starts with
        // empty unlock and selection maps.
        skinUnlockInfo = new SkinUnlockInfo();
        var data = _dataManager.GetData<FluxSkinData>("Skin");
        if (data != null)
        {
            // Copies are kept, so later unlocks reach the stored record only when SaveData writes
            // them back.
            skinUnlockInfo.unlockInfo = SkinUnlockInfo.CreateCopyOfUnlockInfo(data.unlockInfo);
            skinUnlockInfo.selectionInfo = SkinUnlockInfo.CreateCopyOfSelectionInfo(data.selectionInfo);
        }
    }

    protected override void SaveData(bool isImmediate)
    {
        var data = _dataManager.GetData<FluxSkinData>("Skin");
        if (data != null)
        {
            // Copied again on the way out so the stored record and the live state do not share
            // dictionaries or lists.
            data.unlockInfo = SkinUnlockInfo.CreateCopyOfUnlockInfo(skinUnlockInfo.unlockInfo);
            data.selectionInfo = SkinUnlockInfo.CreateCopyOfSelectionInfo(skinUnlockInfo.selectionInfo);

            _dataManager.SetData("Skin", data);
        }
    }

    public void UnlockSkin(int itemId, int skinIndex)
    {
        skinUnlockInfo.UnlockSkin(itemId, skinIndex);
        Save();
    }

    public void SetSkinSelected(int itemId, int skinIndex)
    {
        skinUnlockInfo.SetSkinSelected(itemId, skinIndex);
        Save();
    }

    public int GetSelectedSkin(int itemId)
    {
        return skinUnlockInfo.GetSkinSelected(itemId);
    }

    public SkinGroup GetSkinGroup(int itemId)
    {
        return _skinGroupCollection.GetSkinGroup(itemId);
    }

    /// <summary>
    /// Returns null when the item has no skin group; otherwise the group decides the result for the
    /// index.
    /// </summary>
    public SkinInfo GetSkinInfo(int itemId, int index)
    {
        SkinInfo skinInfo = null;
        var skinGroup = _skinGroupCollection.GetSkinGroup(itemId);
        if (skinGroup != null)
        {
            skinInfo = skinGroup.GetSkinInfo(index);
        }

        return skinInfo;
    }

    public SkinSetData GetSkinSetData(int setId)
    {
        return _skinSetCollection.GetSkinSet(setId); 
    }

    public bool IsSkinUnlocked(int itemId, int skinIndex)
    {
        return skinUnlockInfo.IsSkinUnlocked(itemId, skinIndex);
    }

    public bool IsItemHasUnlockedSkin(int itemId)
    {
        return skinUnlockInfo.IsItemHasUnlockedSkin(itemId);
    }

    /// <summary>
    /// Unlock keys are item ids held as strings, so each is parsed back to an int; the list has
    /// every item with at least one unlocked skin.
    /// </summary>
    public List<int> GetSkinUnlockedItemList()
    {
        var list = new List<int>();
        foreach (var item in skinUnlockInfo.unlockInfo)
        {
            list.Add(int.Parse(item.Key));
        }

        return list;
    }

    /// <summary>
    /// True once any item has an unlocked skin; the selection UI shows its tutorial arrows only
    /// while this is false.
    /// </summary>
    public bool IsFirstSkinUnlocked()
    {
        return skinUnlockInfo.unlockInfo.Count > 0;
    }

    /// <summary>
    /// The sprite is applied in the load callback, not returned. Example: area template "Farm",
    /// item template "Barn", order 0 gives .../SkinThumbnails/Farm/Barn_Skin_1.png under the name
    /// map_farm_items, since the file suffix is one-based.
    /// </summary>
    public void GetSkinSprite(Image uiImage, AreaData areaData, ItemData itemData, int order)
    {
        var path = FluxUtils.stringArrayToString
        (
            SpriteBasePath,
            "SkinThumbnails/",
            areaData.templateName,
            "/",
            itemData.templateName,
            "_Skin_",
            (order + 1).ToString(),
            ".png"
        );

        LoadAsset<Sprite>("map_" + areaData.templateName.ToLowerInvariant() + "_items", path, delegate(Sprite sprite)
        {
            // The image may be destroyed before the load finishes (a destroyed Unity object
            // compares equal to null), so the sprite is dropped.
            if (uiImage == null)
                return;

            uiImage.sprite = sprite;
        });
    }

    /// <summary>
    /// Same scheme as GetSkinSprite, but under SkinSetThumbnails and named after the set's template
    /// rather than an item's.
    /// </summary>
    public void GetSkinSetSprite(Image uiImage, AreaData areaData, SkinSetData ssd, int order)
    {
        var path = FluxUtils.stringArrayToString
        (
            SpriteBasePath,
            "SkinSetThumbnails/",
            areaData.templateName,
            "/",
            ssd.templateName,
            "_Skin_",
            (order + 1).ToString(),
            ".png"
        );

        LoadAsset<Sprite>("map_" + areaData.templateName.ToLowerInvariant() + "_items", path, delegate (Sprite sprite)
        {
            if (uiImage == null)
                return;

            uiImage.sprite = sprite;
        });
    }
}
