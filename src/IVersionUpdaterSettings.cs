using System;
using System.Collections.Generic;

/// <summary>
/// What VersionUpdater needs: the installed version, the data patches, the versions the server
/// still accepts, and what to do on a forced update or a failed patch.
/// </summary>
public interface IVersionUpdaterSettings
{
    Version InstalledVersion { get; }

    List<VersionPatchBase> VersionPatches { get; }

    bool IsReady();

    VersionConstraints GetVersionConstraints();

    void OnForceUpdate();

    void OnUpdateFail();
}
