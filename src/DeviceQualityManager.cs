/*
 * Estimates a device's release year from RAM, core count and CPU frequency, and marks devices
 * estimated at 2012 or earlier as low quality. It also counts the application's low-memory events.
 * The count is saved to player prefs on every event, and one detailed warning log is sent on the
 * second event.
 */
using System;
using UnityEngine;
using Zenject;

public class DeviceQualityManager : IInitializable, IDisposable
{
    private const string PrefKey = "LowMemoryEventCount";
    private const int LowQualityThreshold = 2012; // year

    private int _deviceYear;
    private int _lowMemoryEventCount;

    public bool IsLowQuality { get; private set; }

    public void Initialize()
    {
        _deviceYear = GetDeviceYear();
        IsLowQuality = _deviceYear <= LowQualityThreshold;
        Application.lowMemory += OnLowMemory;
    }

    public void Dispose()
    {
        Application.lowMemory -= OnLowMemory;
    }

    private void OnLowMemory()
    {
        ++_lowMemoryEventCount;

        // The equality check sends the warning only once per manager instance, because the count
        // starts at zero and is never read back from prefs.
        if (_lowMemoryEventCount == 2)
        {
            // log dispatch
            var extra = new System.Collections.Generic.Dictionary<string, object>();
            extra["deviceYear"] = _deviceYear;
            extra["cpuCore"] = SystemInfo.processorCount;
            extra["cpuFreq"] = SystemInfo.processorFrequency;
            extra["systemMemorySize"] = SystemInfo.systemMemorySize;
            extra["graphicsMemorySize"] = SystemInfo.graphicsMemorySize;
            extra["graphicsShaderLevel"] = SystemInfo.graphicsShaderLevel;
            extra["supports_etc2"] = SystemInfo.SupportsTextureFormat(TextureFormat.ETC2_RGB);
            // Dividing the managed heap bytes by 1048576 gives whole megabytes, with any remainder
            // truncated by integer division.
            extra["totalManagedMemoryMb"] = GC.GetTotalMemory(false) / 1048576;
            LogManager.sendLogWarningEvent("Low Memory Event", FluxCore.LogPriority.Critical, "DeviceQualityManager", "OnLowMemory", extra);
        }

        PlayerPrefs.SetInt(PrefKey, _lowMemoryEventCount);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Buckets by RAM in megabytes first, then refines within the lower buckets by core count or
    /// frequency. For example, 1024 MB at 1200 MHz gives 2011 and counts as low quality, while 1536
    /// MB at 2000 MHz gives 2013.
    /// </summary>
    private int GetDeviceYear()
    {
        var ramSize = SystemInfo.systemMemorySize;
        var cpuCore = SystemInfo.processorCount;
        var cpuFreq = SystemInfo.processorFrequency;

        if (ramSize <= 768)
        {
            return (cpuCore <= 1) ? 2009 : 2010;
        }
        else if (ramSize <= 1024)
        {
            return cpuFreq < 1300 ? 2011 : 2012;
        }
        else if (ramSize <= 1536)
        {
            return cpuFreq < 1800 ? 2012 : 2013;
        }
        else if (ramSize <= 2048)
        {
            return 2013;
        }
        else if (ramSize <= 3072)
        {
            return 2014;
        }
        else if (ramSize <= 5120)
        {
            return 2015;
        }

        return 2016;  // 2016(S7, S7+ tarzı cihazlar) ve üzeri
    }
}
