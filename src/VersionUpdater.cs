using System;
using System.Collections;
using System.Linq;
using FluxCore;
using FluxCore.DataGenerator;
using UnityEngine;
using Zenject;

/// <summary>
/// At start: asks for a store update when the server no longer accepts the installed version, then
/// applies, oldest first, the data patches not yet applied up to the installed version. A failed
/// patch stops the run (it is tried again next start) and reports the failure.
/// </summary>
public class VersionUpdater : MonoBehaviour
{
    private const string PatchedVersionKey = "VersionUpdater.PatchedVersion";

    [Inject] private IVersionUpdaterSettings _settings;
    [Inject] private DataManager _dataManager;

    private IEnumerator Start()
    {
        yield return new WaitUntil(() => _settings.IsReady() && _dataManager.IsReady());

        var constraints = _settings.GetVersionConstraints();
        Version minVersion;
        if (constraints != null && Version.TryParse(constraints.minVersion, out minVersion) && _settings.InstalledVersion < minVersion)
        {
            _settings.OnForceUpdate();
            yield break;
        }

        var patched = new Version(PlayerPrefs.GetString(PatchedVersionKey, "0.0.0"));
        var patches = _settings.VersionPatches
            .Where(p => p.PatchVersion > patched && p.PatchVersion <= _settings.InstalledVersion)
            .OrderBy(p => p.PatchVersion);

        foreach (var patch in patches)
        {
            bool success = false;
            yield return StartCoroutine(patch.UpdateRoutine(() => { success = true; }));
            if (!success)
            {
                _settings.OnUpdateFail();
                yield break;
            }

            PlayerPrefs.SetString(PatchedVersionKey, patch.PatchVersion.ToString());
            PlayerPrefs.Save();
        }
    }

    public T GetData<T>(string key) where T : SerializableData
    {
        return _dataManager.GetData<T>(key);
    }

    /// <summary>
    /// Stores a patched section and sends it to the cloud.
    /// </summary>
    public void SyncData(string key, SerializableData data)
    {
        _dataManager.SetData(key, data);
        _dataManager.SyncData(true);
    }
}
