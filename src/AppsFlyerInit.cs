using System;
using AppsFlyerSDK;
using UnityEngine;

/// <summary>
/// Starts AppsFlyer install attribution at launch. The developer key comes from the
/// APPSFLYER_DEV_KEY environment variable; without one, attribution stays off.
/// </summary>
public class AppsFlyerInit : MonoBehaviour
{
    public const string DevKeyVariable = "APPSFLYER_DEV_KEY";

    private void Start()
    {
        var devKey = Environment.GetEnvironmentVariable(DevKeyVariable);
        if (string.IsNullOrEmpty(devKey))
        {
            Debug.Log("AppsFlyer is off: no " + DevKeyVariable + " set.");
            return;
        }

        AppsFlyer.initSDK(devKey, Application.identifier);
        AppsFlyer.startSDK();
    }
}
