/*
 * Gives VersionUpdater the installed app version, the injected version patches and the remote
 * version constraints, and opens a popup prefab from Resources when an update is forced or fails.
 * GetVersionConstraints parses the FluxManager settings string under "versionCheckGgl" with
 * JsonUtility. IsReady reports whether FluxManager is ready, which that settings read depends on.
 */
using System;
using Zenject;
using UnityEngine;
using FluxCore;
using System.Collections.Generic;
using FluxCore.DataGenerator;

public class VersionUpdaterSettings : IVersionUpdaterSettings
{
    public const string FLUX_SETTINGS_VERSION_CHECK = "versionCheckGgl";

    [Inject]
    private List<VersionPatchBase> _versionPatches;

    [Inject]
    private FluxManager _fluxManager;

    /// <summary>
    /// Parsed once at construction from Application.version; System.Version throws if that string
    /// is not a dotted numeric version such as 1.25.3.
    /// </summary>
    private readonly Version _installedVersion = new Version(Application.version);

    public Version InstalledVersion
    {
        get
        {
            return _installedVersion;
        }
    }

    public List<VersionPatchBase> VersionPatches
    {
        get
        {
            return _versionPatches;
        }
    }

    public bool IsReady()
    {
        return _fluxManager.IsReady();
    }

    public VersionConstraints GetVersionConstraints()
    {
        var settingsString = _fluxManager.getSettings(FLUX_SETTINGS_VERSION_CHECK);
        return JsonUtility.FromJson<VersionConstraints>(settingsString);
    }

    public void OnForceUpdate()
    {
        var versionUpdatePopupPrefab = Resources.Load<GameObject>("StaticPopups/VersionUpdatePopup");
        GameObject.Instantiate(versionUpdatePopupPrefab);
    }

    public void OnUpdateFail()
    {
        var versionUpdatePopupPrefab = Resources.Load<GameObject>("StaticPopups/VersionUpdaterFailedPopup");
        GameObject.Instantiate(versionUpdatePopupPrefab);
    }
}
