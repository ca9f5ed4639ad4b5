using System;
using UnityEngine;

/// <summary>
/// Opens the game's page in the app store (to rate or update the game). The store address is read
/// from the STORE_URL environment variable; without it, a page on this machine.
/// </summary>
public static class StoreHelper
{
    public const string StoreUrlVariable = "STORE_URL";

    public static void OpenStoreLink()
    {
        Application.OpenURL(GetStoreLink());
    }

    private static string GetStoreLink()
    {
        var storeUrl = Environment.GetEnvironmentVariable(StoreUrlVariable);
        if (string.IsNullOrEmpty(storeUrl))
        {
            storeUrl = "http://127.0.0.1/store/";
        }

        return storeUrl + Application.identifier;
    }
}
