/*
 * Supplies the callbacks a vendor connection flow calls. startLoading stores the vendor, and
 * reload and ShowInfo later read it for their popups. giveReward grants first-connect gold for
 * Facebook only. reload switches the Flux identifier, resets reconnect state and shows a restart
 * popup whose confirm quits the game. ShowInfo hides loading, maps each ConnectionResult to a
 * popup or to none, then runs the given callback and the stored completion action.
 */
using System;
using System.Collections.Generic;
using com.calnero.managers.exchangeManager;
using com.calnero.managers.inventoryManager;
using FluxCore;
using FluxCore.DataGenerator;
using FluxCore.Social;
using UnityEngine;
using Zenject;

public class VendorHandler : IVendorHandler
{
    /// <summary>
    /// The same id tags both the log entry and the inventory gold grant.
    /// </summary>
    private const int FacebookFirstConnectLogId = 200006;

    [Inject] private FluxManager _fluxManager;
    [Inject] private DataManager _dataManager;
    [Inject] private LogManager _logManager;
    [Inject] private SocialApiManager _socialApiManager;
    [Inject] private PopupManager _popupmanager;
    [Inject] private InventoryManager _inventoryManager;
    [Inject] private GameConfigurationManager _configurationManager;
    [Inject] private MockScoreManager _mockScoreManager;

    /// <summary>
    /// Holds one completion action for every later ShowInfo call, until setOnComplete replaces it.
    /// </summary>
    System.Action onComplete;
    /// <summary>
    /// Set only by startLoading; until that call it holds the enum's default value.
    /// </summary>
    VendorType vendor;

    public void startLoading(VendorType vt) {
        vendor = vt;
        LoadingPanel.Show();
    }

    public void endLoading() {
        LoadingPanel.Hide();
    }

    public void giveReward(VendorType vt) {
        if (vt == FluxCore.Social.VendorType.Vendor_Facebook)
        {
            // Falls back to 1000 gold when the configuration key is absent.
            int gold = _configurationManager.GetIntConfiguration("FacebookFirstConnectGoldAmount", 1000);
            _logManager.logAction(FacebookFirstConnectLogId, 0, null);
            _inventoryManager.Process(new ExchangeData(ExchangeType.Gold, 1, gold), FacebookFirstConnectLogId, 0, null);
        }
    }

    public void reload(string anonId) {
        _fluxManager.ChangeFluxUniqueIdentifier(anonId);
        _socialApiManager.ResetReconnectStates();
        // The replacement pair turns Vendor_Facebook into "VendorType.Vendor_Facebook" for the
        // popup text; confirming calls QuitHelper.QuitGame.
        _popupmanager.Show<ConfirmationPopup>(new ConfirmationPopupData(
            "ui.popup.confirmation.vendor.connection.restart.title",
            "ui.popup.confirmation.vendor.connection.restart.definition",
            new[] { "VendorType", ("VendorType." + vendor.ToString()) },
            QuitHelper.QuitGame,
            "ui.popup.confirmation.vendor.connection.button.ok"
        ));
    }

    /// <summary>
    /// Clears only the mock score manager's player-pref data.
    /// </summary>
    public void cleanUpClient(FluxCoreClient client) {
        _mockScoreManager.ClearPlayerPrefData();
    }

    /// <summary>
    /// Only the most recent action is kept; earlier ones are dropped.
    /// </summary>
    public void setOnComplete(System.Action oc) {
        onComplete = null;
        onComplete = oc;
    }

    public void ShowInfo(ConnectionResult cr) {
        ShowInfo(cr, null);
    }

    public void ShowInfo(ConnectionResult cr, System.Action callback) {
        // Loading is hidden first, whatever the result.
        endLoading();
        Debug.Log(cr);
        switch (cr)
        {
            case ConnectionResult.Connected:
                break;
            case ConnectionResult.ConnectFail:
                // Facebook gets its own failure popup; other vendors get the generic confirmation
                // with the vendor name filled in.
                if (vendor == FluxCore.Social.VendorType.Vendor_Facebook)
                {
                    _popupmanager.Show<ConnectionFailPopup>();
                } else {
                    _popupmanager.Show<ConfirmationPopup>(new ConfirmationPopupData(
                        "ui.popup.confirmation.vendor.connection.fail.title",
                        "ui.popup.confirmation.vendor.connection.fail.definition",
                        new[] { "VendorType", ("VendorType." + vendor.ToString()) },
                        null,
                        "ui.popup.confirmation.vendor.connection.button.ok"
                    ));
                }
                break;
            // Cancelled logins, logouts, successful connects and unknown results show nothing, but
            // they still reach doAccept.
            case ConnectionResult.LoginCancelled:
                break;
            case ConnectionResult.Logout:
                break;
            case ConnectionResult.Banned:
                _popupmanager.Show<ConfirmationPopup>(new ConfirmationPopupData(
                    "ui.popup.confirmation.vendor.connection.banned.title",
                    "ui.popup.confirmation.vendor.connection.banned.definition",
                    new[] { "VendorType", ("VendorType." + vendor.ToString()) },
                    null,
                    "ui.popup.confirmation.vendor.connection.button.ok"
                ));
                break;
            case ConnectionResult.CannotCreateUser:
                _popupmanager.Show<ConfirmationPopup>(new ConfirmationPopupData(
                    "ui.popup.confirmation.vendor.connection.cannotcreate.title",
                    "ui.popup.confirmation.vendor.connection.cannotcreate.definition",
                    new[] { "VendorType", ("VendorType." + vendor.ToString()) },
                    null,
                    "ui.popup.confirmation.vendor.connection.button.ok"
                ));
                break;
            default:
                break;
        }
        // Runs right after Show returns for every result, not when the popup is dismissed.
        doAccept(callback);
    }

    public void ShowSelectionPopUp(VendorType vt, Dictionary<string, SerializableData> dataLocal, Dictionary<string, SerializableData> dataRemote, SelectionPopUpTypes popupType, System.Action<bool> chooseFunction, System.Action cancelFunction) {
        // The choose and cancel delegates go to the popup unchanged, so the popup decides when
        // they run.
        _popupmanager.Show<UserSelectionPopup>(new UserSelectionPopupData(vt, dataLocal, dataRemote, popupType, chooseFunction, cancelFunction));
    }

    /// <summary>
    /// The per-call callback runs first and the stored onComplete runs second; onComplete is not
    /// cleared, so it fires again on each later ShowInfo.
    /// </summary>
    private void doAccept(System.Action onAccept) {
        if (onAccept != null) onAccept();
        if (onComplete != null) onComplete();
    }
}
