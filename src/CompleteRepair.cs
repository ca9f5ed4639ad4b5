/*
 * Finishes the repair of a map item, animated in Execute and instant in ExecuteInstant, and both
 * complete right after. ExecuteStartup lets the command run during startup by processing its own
 * data first and then taking the instant path.
 */
using UnityEngine;
using Zenject;
using com.calnero.puzzlecafe;

public class CompleteRepair : CutsceneCommand, IExecuteOnStartup
{
    [Inject] private AreaDataManager areaDataManager;
    [Inject] private ItemDataManager itemDataManager;

    [Inject] private AreaLoader areaLoader;

    private MapItemBase _item;

    public override void Execute()
    {
        _item.VisualController.CompleteRepair(false);

        Complete();
    }

    public override void ExecuteInstant()
    {
        _item.VisualController.CompleteRepair(true);

        Complete();
    }

    public void ExecuteStartup()
    {
        ProcessCommandData();
        ExecuteInstant();
    }

    public override void ProcessCommandData()
    {
        int itemId = commandData.GetIntParam("ItemId");

        int areaId = commandData.GetIntParam("AreaId");

        // The area number and item id are looked up to get template names, and the area's template
        // selects the map area that holds the item.
        AreaData areaData = areaDataManager.GetAreaByNo(areaId);
        ItemData item = itemDataManager.GetItemById(itemId);

        var mapAreaComponent = areaLoader.GetMapArea(areaData.templateName);
        _item = mapAreaComponent.GetItem(item.templateName);
    }
}
