/*
 * Requests a data sync every 15 seconds and on each active scene change, but only once the data
 * manager reports ready. A counter cycles through four values so that every fourth sync is flagged
 * for the cloud.
 */
using System;
using System.Collections;
using Zenject;
using FluxCore.DataGenerator;
using UnityEngine.SceneManagement;
using UnityEngine;
using UnityEngine.Events;

public class DataSyncChecker : MonoBehaviour, IInitializable, IDisposable
{
    // Inject
    [Inject] private DataManager _dataManager;

    // Properties
    private float _syncPeriod = 15;
    private int _syncCloudCount = 4;
    private int _syncCount = 0;
    YieldInstruction checkPeriod;

    public void Initialize()
    {
        StartCoroutine(SyncCheckRoutine());
        SceneManager.activeSceneChanged += OnActiveSceneChanged;
    }

    public void Dispose()
    {
        SceneManager.activeSceneChanged -= OnActiveSceneChanged;
    }

    private void OnActiveSceneChanged(Scene arg0, Scene arg1)
    {
        SyncCheck();
    }

    private IEnumerator SyncCheckRoutine()
    {
        checkPeriod = new WaitForSeconds(_syncPeriod);
        while (true)
        {
            SyncCheck();
            yield return checkPeriod;
        }
    }

    private void SyncCheck()
    {
        if (_dataManager.IsReady())
        {
            // With a cycle length of 4 the counter runs 1, 2, 3, 0, so the cloud flag is true on
            // the fourth, eighth and so on ready check; checks made before the manager is ready do
            // not advance it.
            _syncCount = (_syncCount + 1) % _syncCloudCount;
            _dataManager.SyncData(_syncCount == 0);
        }
    }
}
