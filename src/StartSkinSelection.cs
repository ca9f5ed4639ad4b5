/*
 * Picks the skin of one map item. When the item's reference item already has an unlocked skin,
 * that skin is copied over and applied instantly. Otherwise the item is shown with skin 0, the
 * selection UI opens, and the command completes on the first SkinSelectionSignal. The instant and
 * startup paths apply the stored selection, falling back to skin 0 when none is stored.
 */
using System;
using com.calnero.puzzlecafe;
using FluxCore;
using UnityEngine;
using Zenject;

public class StartSkinSelection : CutsceneCommand, IExecuteOnStartup, INotSkipableCommand
{
    [Inject] private SkinSelectionUIHelper _skinSelectionUiHelper;
    [Inject] private SignalBus _signalBus;
    [Inject] private SkinInfoManager _skinInfoManager;
    [Inject] private AreaLoader _areaLoader;
    [Inject] private ItemDataManager _itemDataManager;
    [Inject] private AreaDataManager _areaDataManager;

    private ItemData _itemData;
    private MapItemSkinController _skinController;
    private MapItemVisualController _visualController;

    public override void Execute()
    {
        // The copied index is unlocked and selected for this item. ExecuteInstant then reads it
        // back as the selected skin and applies it.
        if (TryGetReferenceItemSkinIndex(_itemData.referenceItemId, out int referenceItemSkinIndex))
        {
            _skinInfoManager.UnlockSkin(_itemData.id,referenceItemSkinIndex);
            _skinInfoManager.SetSkinSelected(_itemData.id,referenceItemSkinIndex);
            _visualController.SetSkinData(referenceItemSkinIndex);
            
            ExecuteInstant();
            return;
        }
        
        _visualController.SetSkinData(0);
        _skinController.AppearDisappear(true);
        _skinSelectionUiHelper.StartSkinSelection(_skinController);
        _signalBus.Subscribe<SkinSelectionSignal>(OnSkinSelectionSignal);
    }

    /// <summary>
    /// Completes on the first signal and then unsubscribes, so later selections do not complete
    /// this command again.
    /// </summary>
    private void OnSkinSelectionSignal(SkinSelectionSignal skinSelectionSignal)
    {
        Complete();
        _signalBus.Unsubscribe<SkinSelectionSignal>(OnSkinSelectionSignal);
    }

    /// <summary>
    /// Resolves the map item through the area loader and caches both controllers. Execute and
    /// ExecuteInstant rely on them being set first.
    /// </summary>
    public override void ProcessCommandData()
    {
        int itemId = commandData.GetIntParam("ItemId");
        _itemData = _itemDataManager.GetItemById(itemId);
        
        MapItemBase item = _areaLoader.GetItem(_itemData);
        _visualController = item.VisualController;
        _skinController = item.VisualController.SkinController;
    }

    public override void ExecuteInstant()
    {
        int skinIndex =_skinInfoManager.GetSelectedSkin(_itemData.id);
        // A negative index means no selection is stored. Skin 0 is then unlocked and selected so
        // the saved state matches what is shown.
        if (skinIndex < 0)
        {
            LogManager.sendLogWarningEvent("Selected skin not found for item, fixing for itemId : " + _itemData.id, LogPriority.Low, "AreaLoader", "ProcessSkinSelectionsForItemList");
            skinIndex = 0;
            _skinInfoManager.UnlockSkin(_itemData.id,skinIndex);
            _skinInfoManager.SetSkinSelected(_itemData.id,skinIndex);
        }
        
        _visualController.SetSkin(skinIndex,true);
        ReportSkinSelectionMismatches(_itemData.id, skinIndex);
        
        Complete();
    }
    
    public void ExecuteStartup()
    {
        ProcessCommandData();
        ExecuteInstant();
    }
    
    /// <summary>
    /// After the skin is applied, an item still reported as having no unlocked skin is logged at
    /// high priority, and the given skin is unlocked for it.
    /// </summary>
    private void ReportSkinSelectionMismatches(int skinnedItemId, int skinId)
    {
        if (!_skinInfoManager.IsItemHasUnlockedSkin(skinnedItemId))
        {
            LogManager.sendLogErrorEvent("SkinnedItem (in skin data) not exists in task info anymore , itemId : " +
                                         skinnedItemId, LogPriority.High, "AreaLoader", "ReportSkinSelectionMismatches");
            _skinInfoManager.UnlockSkin(skinnedItemId, skinId);
        }
    }

    /// <summary>
    /// A referenceItemId of 0 or less means there is no reference item; the method returns false
    /// and skinIndex stays -1. It returns true only when the reference item has an unlocked skin,
    /// with that item's selected skin as the index.
    /// </summary>
    private bool TryGetReferenceItemSkinIndex(int referenceItemId, out int skinIndex)
    {
        skinIndex = -1;
        
        if (referenceItemId > 0)
        {
            ItemData referenceItemData = _itemDataManager.GetItemById(referenceItemId);
            
            if (_skinInfoManager.IsItemHasUnlockedSkin(referenceItemId))
            {
                skinIndex = _skinInfoManager.GetSelectedSkin(referenceItemData.id);
                return true;
            }
        }
        
        return false;
    }
}
