using System;

/// <summary>
/// How a prefab's recycle bin is set up: instances made up front, how many to keep (0 keeps all
/// extra ones) and the seconds between cullings of the extra ones.
/// </summary>
[Serializable]
public class PoolConfig
{
    public int initialCount;
    public int maintainCount;
    public float cullDelay;
}
