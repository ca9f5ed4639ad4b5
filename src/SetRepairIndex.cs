using UnityEngine;
using Zenject;

public class SetRepairIndex : CutsceneCommand, IExecuteOnStartup
{
    [Inject]
    AreaDataManager areaDataManager;

    [Inject]
    ItemDataManager itemDataManager;

    [Inject]
    com.calnero.puzzlecafe.AreaLoader areaLoader;

    int _index;
    MapItemBase _item;

    /// <summary>
    /// As in SetBase and CompleteRepair, the second argument is the instant flag: a playing
    /// cutscene animates the repair, a skipped one applies it at once.
    /// </summary>
    public override void Execute()
    {
        _item.VisualController.SetRepairIndex(_index,false);
        Complete();
    }

    public override void ExecuteInstant()
    {
        _item.VisualController.SetRepairIndex(_index, true);
        Complete();
    }

    /// <summary>
    /// Startup replay resolves the parameters and jumps straight to the final repair state.
    /// </summary>
    public void ExecuteStartup()
    {
        ProcessCommandData();
        ExecuteInstant();
    }

    /// <summary>
    /// The Index parameter is passed through unchanged to the visual controller.
    /// </summary>
    public override void ProcessCommandData()
    {
        int itemId = commandData.GetIntParam("ItemId");
        int areaId = commandData.GetIntParam("AreaId");
        _index = commandData.GetIntParam("Index");

        AreaData areaData = areaDataManager.GetAreaByNo(areaId);
        ItemData itemData = itemDataManager.GetItemById(itemId);
        MapAreaComponent mapArea = areaLoader.GetMapArea(areaData.templateName);
        _item = mapArea.GetItem(itemData.templateName);
    }
}
