using System.Collections.Generic;
using System.Linq;
using FluxCore.Social;
using UnityEngine;
using Zenject;

/// <summary>
/// Hands out the sign-in API of each vendor.
/// </summary>
public class SocialApiManager : MonoBehaviour
{
    [Inject] private List<SocialApi> _socialApis;

    /// <summary>
    /// The API of the vendor, or null when none is installed.
    /// </summary>
    public SocialApi getSocialApi(VendorType vendor)
    {
        return _socialApis == null ? null : _socialApis.FirstOrDefault(api => api.VendorType == vendor);
    }

    /// <summary>
    /// Clears every vendor's reconnect flag (after switching accounts).
    /// </summary>
    public void ResetReconnectStates()
    {
        if (_socialApis == null)
        {
            return;
        }
        foreach (var api in _socialApis)
        {
            api.isReconnectNeeded = false;
        }
    }
}
