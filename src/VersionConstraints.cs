using System;

/// <summary>
/// The server's version check: installs older than minVersion must update from the store.
/// </summary>
[Serializable]
public class VersionConstraints
{
    public string minVersion;
}
