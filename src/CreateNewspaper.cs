/*
 * Adds a cutscene newspaper, taken from data by id. Execute also opens the newspaper popup, while
 * ExecuteInstant and the startup path add the newspaper without it.
 */
using UnityEngine;
using Zenject;

public class CreateNewspaper : CutsceneCommand, IExecuteOnStartup, INotSkipableCommand
{
    [Inject] NewspaperManager _newspaperManager;
    [Inject] PopupManager _popupManager;

    public int _newspaperId;

    public override void Execute()
    {
        NewspaperData data = _newspaperManager.GetNewspaperData(_newspaperId);
        _newspaperManager.AddCutsceneNewspaperFromData(data);
        // Complete is passed as the popup's callback, so the step waits for the popup to call it.
        _popupManager.Show<NewspaperPopup>(Complete, data);
    }

    public override void ExecuteInstant()
    {
        NewspaperData data = _newspaperManager.GetNewspaperData(_newspaperId);
        _newspaperManager.AddCutsceneNewspaperFromData(data);
        Complete();
    }

    public void ExecuteStartup()
    {
        ProcessCommandData();
        ExecuteInstant();
    }

    public override void ProcessCommandData()
    {
        _newspaperId = commandData.GetIntParam("Id");
    }
}
