/*
 * Clears queued popups, asks the loading manager for the match-3 scene and hides the HUD under the
 * "StartMatch3" key. Complete is called right away, without waiting for the scene to load, and the
 * instant path does the same.
 */
using UnityEngine;
using Zenject;

public class StartMatch3 : CutsceneCommand
{
    [Inject] private LoadingManager _loadingManager;
    [Inject] private SceneResourceHolder _sceneResourceHolder;
    [Inject] private PopupManager _popupManager;

    public override void Execute()
    {
        _popupManager.ClearQueue();
        _loadingManager.LoadMatch3Scene();
        _sceneResourceHolder.Hud.Hide("StartMatch3");
        
        Complete();
    }

    public override void ExecuteInstant()
    {
        Execute();
    }
}
