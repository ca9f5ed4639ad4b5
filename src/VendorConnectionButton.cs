/*
 * Shows one of four buttons for a social vendor, based on whether its API is disabled, connected,
 * needs reconnecting or can connect. Every live instance registers in a static list. A refresh
 * caused by a click is passed along the list, so all vendor buttons update after one of them
 * changes its connection.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using FluxCore;
using FluxCore.Social;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Zenject;

public class VendorConnectionButton : MonoBehaviour
{
    /// <summary>
    /// Shared by all instances. Start adds each button and OnDestroy removes it.
    /// </summary>
    private static List<VendorConnectionButton> refreshables = new List<VendorConnectionButton>();

    /// <summary>
    /// Buttons already refreshed in the current broadcast round.
    /// </summary>
    private static List<VendorConnectionButton> excludes = new List<VendorConnectionButton>();

    private enum ConnectionStates
    {
        Disabled,
        Connect,
        Connected,
        Reconnect
    }

    [Inject]
    private FluxManager _fluxManager;

    [Inject]
    private SocialApiManager _socialApiManager;

    [Inject]
    private VendorController _vendorController;

    [SerializeField]
    protected Button DisabledButton;

    [SerializeField]
    protected Button ConnectButton;

    [SerializeField]
    protected Button ConnectedButton;

    [SerializeField]
    protected Button ReconnectButton;

    public VendorType vendor;

    private ConnectionStates state;

    private void Start()
    {
        refreshables.Add(this);
        ConnectButton.onClick.AddListener(delegate
        {
            _vendorController.StartVendorConnection(vendor, false, Refresh);
        });
        ConnectedButton.onClick.AddListener(delegate
        {
            // After logout the API is marked as needing reconnect, so Refresh shows Reconnect
            // unless the API still reports itself active.
            _socialApiManager.getSocialApi(vendor).LogOut();
            _socialApiManager.getSocialApi(vendor).isReconnectNeeded = true;
            Refresh();
        });
        ReconnectButton.onClick.AddListener(delegate
        {
            _vendorController.StartVendorConnection(vendor, false, Refresh);
        });
        // The first refresh does not broadcast, so opening the popup does not chain refreshes
        // across buttons.
        Refresh(false);
    }

    private void OnDestroy()
    {
        refreshables.Remove(this);
    }

    private void GetState()
    {
        SocialApi socialApi = _socialApiManager.getSocialApi(vendor);
        // Disabled covers a missing API, an unspecified vendor type, a vendor setting named after
        // the vendor type plus "Enabled" that parses as false, or an API that is not ready.
        // bool.Parse throws on text that is not a boolean.
        if (socialApi == null || socialApi.VendorType <= VendorType.VendorNotSpecified || !bool.Parse(_fluxManager.getSettings(socialApi.VendorType + "Enabled", bool.TrueString)) || !socialApi.IsReady)
        {
            state = ConnectionStates.Disabled;
        }
        else if (_socialApiManager.getSocialApi(vendor).IsActive)
        {
            state = ConnectionStates.Connected;
        }
        else if (_socialApiManager.getSocialApi(vendor).isReconnectNeeded)
        {
            state = ConnectionStates.Reconnect;
        }
        else
        {
            state = ConnectionStates.Connect;
        }
    }

    private static void broadcastRefresh(VendorConnectionButton instant)
    {
        // With three buttons A, B and C, A adds itself and refreshes B, B adds itself and
        // refreshes C, and C's add makes the counts equal, which resets the list and ends the
        // chain.
        excludes.Add(instant);
        if (excludes.Count == refreshables.Count)
        {
            excludes = new List<VendorConnectionButton>();
            return;
        }
        foreach (VendorConnectionButton refreshable in refreshables)
        {
            if (!excludes.Contains(refreshable))
            {
                refreshable.Refresh();
                break;
            }
        }
    }

    private void Refresh()
    {
        Refresh(true);
    }

    private void Refresh(bool startBroadcast)
    {
        // Unity's overloaded equality is true for a destroyed object, so a late vendor callback
        // after destruction returns here.
        if (this == null)
        {
            return;
        }
        GetState();
        // Exactly one of the four buttons is active, matching the state GetState set.
        ConnectButton.gameObject.SetActive(state == ConnectionStates.Connect);
        ConnectedButton.gameObject.SetActive(state == ConnectionStates.Connected);
        ReconnectButton.gameObject.SetActive(state == ConnectionStates.Reconnect);
        DisabledButton.gameObject.SetActive(state == ConnectionStates.Disabled);
        if (startBroadcast)
        {
            broadcastRefresh(this);
        }
    }
}
