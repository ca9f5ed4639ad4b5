/*
 * The skin-set version of skin selection: every item in the set is handled together.
 * ProcessCommandData fills two controller arrays that run parallel to the set's itemIdList, so
 * index i always refers to the same item. Execute shows all items at skin 0 and opens the set
 * selection UI, then completes on the first SkinSelectionSignal. ExecuteInstant applies each
 * item's stored skin, falling back to 0.
 */
using System.Collections.Generic;
using com.calnero.puzzlecafe;
using FluxCore;
using Zenject;

public class StartSkinSetSelection : CutsceneCommand,IExecuteOnStartup, INotSkipableCommand
{
    [Inject] private SignalBus _signalBus;
    [Inject] private SkinSelectionUIHelper skinSelectionUIHelper;
    [Inject] private AreaLoader _areaLoader;
    [Inject] private ItemDataManager _itemDataManager;
    [Inject] private AreaDataManager _areaDataManager;
    [Inject] private SkinInfoManager _skinInfoManager;

    private SkinSetData _skinSetData;
    private MapItemSkinController[] _skinControllers;
    private MapItemVisualController[] _visualControllers;

    /// <summary>
    /// Iterates itemIdList's count, which equals the array lengths because both arrays were sized
    /// from it in ProcessCommandData.
    /// </summary>
    public override void Execute()
    {
        for (int i = 0; i < _skinSetData.itemIdList.Count; i++)
        {
            _visualControllers[i].SetSkinData(0);
            _skinControllers[i].AppearDisappear(true);
        }
        
        // The UI receives a new list built from the array, not the array itself.
        skinSelectionUIHelper.StartSkinSetSelection(new List<MapItemSkinController>(_skinControllers),_skinSetData);
        _signalBus.Subscribe<SkinSelectionSignal>(OnSkinSelectionSignal);
    }

    public override void ExecuteInstant()
    {
        for (int i = 0; i < _skinSetData.itemIdList.Count; i++)
        {
            // A negative value means no stored selection. Skin 0 is then unlocked and selected for
            // that item before it is applied.
            int skinId = _skinInfoManager.GetSelectedSkin(_skinSetData.itemIdList[i]);
            if (skinId < 0)
            {
                LogManager.sendLogWarningEvent("Selected skin not found for item, fixing for itemId : " + _skinSetData.itemIdList[i], LogPriority.Low, "AreaLoader", "ProcessSkinSelectionsForItemList");
                skinId = 0;
                _skinInfoManager.UnlockSkin(_skinSetData.itemIdList[i],skinId);
                _skinInfoManager.SetSkinSelected(_skinSetData.itemIdList[i],skinId);
            }
            
            _visualControllers[i].SetSkin(skinId,true);
            ReportSkinSelectionMismatches(_skinSetData.itemIdList[i], skinId);
        }
        
        Complete();
    }

    public void ExecuteStartup()
    {
        ProcessCommandData();
        ExecuteInstant();
    }
    
    /// <summary>
    /// Unsubscribes after completing so only the first selection signal counts.
    /// </summary>
    private void OnSkinSelectionSignal(SkinSelectionSignal skinSelectionSignal)
    {
        Complete();
        _signalBus.Unsubscribe<SkinSelectionSignal>(OnSkinSelectionSignal);
    }

    /// <summary>
    /// Must run before Execute or ExecuteInstant; both read the arrays and _skinSetData built here.
    /// </summary>
    public override void ProcessCommandData()
    {
        int skinSetId = commandData.GetIntParam("SkinSetId");
        _skinSetData = _skinInfoManager.GetSkinSetData(skinSetId);
        _skinControllers = new MapItemSkinController[_skinSetData.itemIdList.Count];
        _visualControllers = new MapItemVisualController[_skinSetData.itemIdList.Count];
        for (int i = 0; i < _skinSetData.itemIdList.Count; i++)
        {
            ItemData itemData = _itemDataManager.GetItemById(_skinSetData.itemIdList[i]);
            MapItemBase item = _areaLoader.GetItem(itemData);
            _visualControllers[i] = item.VisualController;
            _skinControllers[i] = item.VisualController.SkinController;
        }
    }
    
    /// <summary>
    /// Checks the item's unlocked state after the skin is applied. If none is unlocked, it logs an
    /// error and unlocks skinId.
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
}
