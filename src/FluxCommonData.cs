using System;
using System.Collections.Generic;

/// <summary>
/// Saved section "Common": the players name, pet name and level, the device that saved last and when, and the payment total of old versions.
/// </summary>
[Serializable]
public class FluxCommonData : SerializableData
{
    public string Name = string.Empty;
    public string PetName = string.Empty;
    public int Level = 1;
    public string LastDevice = string.Empty;
    public long LastUpdateTime;
    public int TotalPayment;
    /// <summary>
    /// When each device last got an update reward, keyed by device identifier.
    /// </summary>
    public Dictionary<string, long> UpdateHistory = new Dictionary<string, long>();
}
