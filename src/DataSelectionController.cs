/*
 * Defers save-data popups until they can be shown. Both a data selection request and the app user
 * id conflict signal start a coroutine that waits until the popup manager is ready, the active
 * scene is in the allowed list and no locks are held. Other components add and remove string keys
 * to hold display back. On an id conflict, the stored id preference is deleted and a confirmation
 * popup offers to quit the game.
 */
using FluxCore.DataGenerator;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Zenject;

public class DataSelectionController : MonoBehaviour, IDataSelectionController, IInitializable, IDisposable
{
    // Inject
    [Inject] private PopupManager _popupManager;
    [Inject] private SignalBus _signalBus;

    private readonly List<string> _conflictAllowedScenes = new List<string>()
    {
        "Preloader",
        "MainScene"
    };

    // Properties
    private readonly List<string> _locks = new List<string>();

    public void Initialize()
    {
        _signalBus.Subscribe<AppUserIdConflictSignal>(OnAppUserIdConflict);
    }

    public void Dispose()
    {
        _signalBus.TryUnsubscribe<AppUserIdConflictSignal>(OnAppUserIdConflict);
    }

    /// <summary>
    /// Locks are counted as list entries, so locking the same key twice needs two unlocks before
    /// popups can appear.
    /// </summary>
    public void Lock(string key)
    {
        _locks.Add(key);
    }

    public void Unlock(string key)
    {
        _locks.Remove(key);
    }

    public void DataSelection(Dictionary<string, SerializableData> currentData, Dictionary<string, SerializableData> cloudData, Action<bool> result)
    {
        StartCoroutine(WaitScene(() => 
        _popupManager.Show<DataSelectionPopup>(new LoadDataSelectionPopupData(currentData, cloudData, result))));
    }

    private void OnAppUserIdConflict(AppUserIdConflictSignal signal)
    {
        LogManager.sendLogErrorEvent($"OnAppUidConflict. New Id: {signal.NewUserId}, Old Id: {signal.OldUserId}", FluxCore.LogPriority.Critical);

        StartCoroutine(WaitScene(() =>
        {
            PlayerPrefs.DeleteKey("FluxAppUserID");
            _popupManager.Show<ConfirmationPopup>(new ConfirmationPopupData(
                        "ui.popup.confirmation.appuid.conflict.restart.title", 
                        "ui.popup.confirmation.appuid.conflict.restart.definition", 
                        new string[0], QuitHelper.QuitGame,
                        "ui.popup.confirmation.appuid.conflict.button.ok"));
        }));
    }

    private IEnumerator WaitScene(Action callback)
    {
        // WaitUntil re-evaluates the condition every frame, so the callback runs on the first
        // frame where all three conditions hold.
        yield return new WaitUntil(CanShowConflict);
        callback();
    }

    private bool CanShowConflict()
    {
        return _popupManager.IsReady() && _conflictAllowedScenes.Contains(SceneManager.GetActiveScene().name) && _locks.Count == 0;
    }
}
