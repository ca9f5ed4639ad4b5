/*
 * Unlocks a food for the player. Execute opens the tasks popup on its asset tab for that food and
 * unlocks it when the popup's callback runs. ExecuteInstant and ExecuteStartup unlock directly,
 * passing true and false respectively to AddTaskUnlockedFood.
 */
using UnityEngine;
using Zenject;

public class FoodUnlock : CutsceneCommand, IExecuteOnStartup, INotSkipableCommand
{
    [Inject] private PopupManager _popupManager;
    [Inject] private FoodManager _foodManager;
    public int _foodId;

    public override void Execute()
    {
        _popupManager.Show<TasksPopup>(new TasksPopupData("AssetTab",_foodId, () => { ExecuteInstant(); },null));
    }

    public override void ExecuteInstant()
    {
        // The IsUnlocked guard stops a repeated run from adding the same food twice.
        if (!_foodManager.IsUnlocked(_foodId))
        {
            _foodManager.AddTaskUnlockedFood(_foodId, true);
        }

        Complete();
    }

    public void ExecuteStartup()
    {
        ProcessCommandData();
        if (!_foodManager.IsUnlocked(_foodId))
        {
            _foodManager.AddTaskUnlockedFood(_foodId, false);
        }
        Complete();
    }

    public override void ProcessCommandData()
    {
        _foodId = commandData.GetIntParam("FoodId");
    }
}
