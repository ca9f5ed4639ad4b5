using System;
using System.Collections;

/// <summary>
/// A fix of saved data made once, by the first start of the version PatchVersion or later.
/// UpdateRoutine calls success only when the fix went through.
/// </summary>
public abstract class VersionPatchBase
{
    public abstract Version PatchVersion { get; }

    public abstract IEnumerator UpdateRoutine(Action success);
}
