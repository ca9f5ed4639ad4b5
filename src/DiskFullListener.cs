/*
 * Watches disk space through DiskUtils. When the buffer file can't be allocated, at start or on
 * any active-scene change, or when the reported block count changes, it shows a disk-full popup
 * and may turn off local data sync and JSON writes. Handlers are attached in Start and removed in
 * OnDestroy. _isPopupFired allows at most one popup per instance.
 */
using System;
using com.calnero.puzzlecafe;
using FluxCore.DataGenerator;
using UnityEngine;
using UnityEngine.SceneManagement;
using Zenject;

public class DiskFullListener : MonoBehaviour
{
    [Inject] private PopupManager _popupManager;
    [Inject] private DataManager _dataManager;

    private bool _isPopupFired;

    protected void Start()
    {
        if (!DiskUtils.AllocateBufferFile())
        {
            _dataManager.EnableLocalSync = false;
            JsonSupport.EnableWrite = false;
            ShowErrorPopup(DiskFullPopupData.Type.AllocationError);
        }
        // Subscribed after the first allocation attempt, so a start-up failure is reported only by
        // the direct call above.
        DiskUtils.OnNumberOfBlockChanged += DiskUtilsOnOnNumberOfBlockChanged;
        SceneManager.activeSceneChanged += SceneManagerOnActiveSceneChanged;
    }

    protected void OnDestroy()
    {
        DiskUtils.OnNumberOfBlockChanged -= DiskUtilsOnOnNumberOfBlockChanged;
        SceneManager.activeSceneChanged -= SceneManagerOnActiveSceneChanged;
    }

    private void DiskUtilsOnOnNumberOfBlockChanged(int numberOfBlock)
    {
        // A count of 32 returns early; any other count shows the popup.
        if (numberOfBlock == 32)
        {
            return;
        }

        // Fraction of 32 blocks. 16 gives 0.5 and turns writes off; 20 gives 0.625 and only shows
        // the popup.
        var numberOfBlockRemaining = numberOfBlock / 32f;

        if (numberOfBlockRemaining <= (1 / 2.0f))
        {
            // The two flags are set through CallEndOfFrame, not at once.
            this.CallEndOfFrame(() =>
            {
                _dataManager.EnableLocalSync = false;
                JsonSupport.EnableWrite = false;
            });
        }

        ShowErrorPopup(DiskFullPopupData.Type.BufferUsed);
    }

    private void SceneManagerOnActiveSceneChanged(Scene arg0, Scene scene)
    {
        if (DiskUtils.AllocateBufferFile())
        {
            return;
        }
        Debug.LogError("Buffer file cannot allocated on scene change");

        _dataManager.EnableLocalSync = false;
        JsonSupport.EnableWrite = false;

        ShowErrorPopup(DiskFullPopupData.Type.AllocationError);
    }

    private void ShowErrorPopup(DiskFullPopupData.Type errorType)
    {
        // The flag is never cleared, so every error after the first shows nothing.
        if (!_isPopupFired)
        {
            _isPopupFired = true;
            _popupManager.UpdatePopupCanvas(true);
            _popupManager.Show<DiskFullPopup>(new DiskFullPopupData(errorType));
        }
    }
}
