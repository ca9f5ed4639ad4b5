/*
 * A cutscene command that turns an area item's base visual on or off. ProcessCommandData resolves
 * the item from the area number and item id through their template names. The visual controller is
 * then called with the instant flag false when the cutscene plays and true when it is executed
 * instantly. ExecuteStartup runs the same resolution followed by the instant path.
 */
using UnityEngine;
using Zenject;

public class SetBase : CutsceneCommand, IExecuteOnStartup
{
    [Inject]
    AreaDataManager areaDataManager;
    [Inject]
    ItemDataManager itemDataManager;
    [Inject]
    com.calnero.puzzlecafe.AreaLoader areaLoader;

    bool _visible;
    MapItemBase _item;

    public override void Execute()
    {
        _item.VisualController.SetBase(_visible, false);
        Complete();
    }
    public override void ExecuteInstant()
    {
        _item.VisualController.SetBase(_visible, true);
        Complete();
    }

    /// <summary>
    /// Order matters: _item and _visible are only filled by ProcessCommandData, so ExecuteInstant
    /// must come after it.
    /// </summary>
    public void ExecuteStartup()
    {
        ProcessCommandData();
        ExecuteInstant();
    }

    public override void ProcessCommandData()
    {
        int itemId = commandData.GetIntParam("ItemId");
        int areaId = commandData.GetIntParam("AreaId");
        _visible = commandData.GetBoolParam("Visible");

        AreaData areaData = areaDataManager.GetAreaByNo(areaId);
        ItemData itemData = itemDataManager.GetItemById(itemId);
        MapAreaComponent mapArea = areaLoader.GetMapArea(areaData.templateName);
        _item = mapArea.GetItem(itemData.templateName);
    }
}
