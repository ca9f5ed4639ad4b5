/*
 * Starts a vendor sign-in and then ties the vendor account to a backend player.
 * StartVendorConnection checks that an API exists and logs in through it. It hands over to Link
 * only when both the vendor login and the backend client are connected. Link asks the server which
 * player owns the vendor id. It then either links the id directly, or loads that other player's
 * saved sections and lets the player choose between the two progress copies. Results are reported
 * through ShowInfo, or, when the player switches, by reloading as the other player.
 */
using System;
using System.Collections.Generic;
using FluxCore;
using FluxCore.DataGenerator;
using FluxCore.Social;
using Newtonsoft.Json;
using Zenject;

/// <summary>
/// Links a sign-in vendor account to the player's backend account. A vendor account that is new
/// to the backend is linked to this player (with the link reward). One that belongs to another
/// player lets the player choose: keep this device's progress (the vendor moves to this account)
/// or switch to the other account's progress (restart as that player).
/// </summary>
public class VendorController
{
    [Inject] private IVendorHandler _vendorHandler;
    [Inject] private SocialApiManager _socialApiManager;
    [Inject] private FluxManager _fluxManager;
    [Inject] private DataManager _dataManager;
    [Inject(Id = "OnlyLocalMergeIsOK")] private bool _onlyLocalMergeIsOK;

    public void StartVendorConnection(VendorType vendor, bool silent, Action onComplete)
    {
        var api = _socialApiManager.getSocialApi(vendor);
        // Set before any result is reported, including the missing-API failure just below.
        _vendorHandler.setOnComplete(onComplete);
        if (api == null)
        {
            _vendorHandler.ShowInfo(ConnectionResult.ConnectFail);
            return;
        }
        // A silent connection skips startLoading; the path for a vendor id owned by another player
        // calls endLoading either way.
        if (!silent)
        {
            _vendorHandler.startLoading(vendor);
        }
        api.Login(result =>
        {
            if (result != ConnectionResult.Connected)
            {
                _vendorHandler.ShowInfo(result);
                return;
            }
            // The vendor login worked but the backend client is not connected, so the vendor
            // session is logged out again.
            if (!_fluxManager.client.IsConnected)
            {
                api.LogOut();
                _vendorHandler.ShowInfo(ConnectionResult.ConnectFail);
                return;
            }
            Link(api);
        });
    }

    private void Link(SocialApi api)
    {
        var client = _fluxManager.client;
        string appuid = client.appuid;
        string vendorName = api.VendorType.ToString();
        string vendorUserId = api.VendorUserId;
        // The answer is compared with this player's appuid; null means no player owns this vendor
        // id yet.
        client.Send(server => server.FindUserByVendor(vendorName, vendorUserId), owner =>
        {
            if (owner == null || owner == appuid)
            {
                client.Send(server => { server.LinkVendor(appuid, vendorName, vendorUserId); return true; }, done =>
                {
                    // The link reward goes only to a vendor account new to the backend; relinking
                    // one this player already owns just reports Connected.
                    if (owner == null)
                    {
                        _vendorHandler.giveReward(api.VendorType);
                    }
                    _vendorHandler.ShowInfo(ConnectionResult.Connected);
                }, error => _vendorHandler.ShowInfo(ConnectionResult.CannotCreateUser));
                return;
            }
            // One request returns the other owner's device id as Key and its saved sections as
            // Value (section name to JSON); reload uses that device id if the player switches.
            client.Send(server => new KeyValuePair<string, Dictionary<string, string>>(server.GetUser(owner).DeviceId, server.GetAllData(owner)), other =>
            {
                _vendorHandler.endLoading();
                var remote = new Dictionary<string, SerializableData>();
                foreach (var document in other.Value)
                {
                    // Sections without a matching class are dropped, e.g. a key "Foo" with no
                    // FluxFooData class.
                    var type = SerializableData.TypeOfKey(document.Key);
                    if (type != null)
                    {
                        remote[document.Key] = (SerializableData) JsonConvert.DeserializeObject(document.Value, type);
                    }
                }
                var local = new Dictionary<string, SerializableData>
                {
                    { "Common", _dataManager.GetData<FluxCommonData>("Common") },
                    { "Inventory", _dataManager.GetData<FluxInventoryData>("Inventory") }
                };
                // When the other account has no Common or Inventory section, a newly constructed
                // one stands in, so the popup has both sides for each local section.
                foreach (var key in local.Keys)
                {
                    if (!remote.ContainsKey(key))
                    {
                        remote[key] = (SerializableData) Activator.CreateInstance(SerializableData.TypeOfKey(key));
                    }
                }
                // With the OnlyLocalMergeIsOK binding set, the popup is shown as MergeSplit,
                // keeping the copies apart; otherwise as Merge.
                var popupType = _onlyLocalMergeIsOK ? SelectionPopUpTypes.MergeSplit : SelectionPopUpTypes.Merge;
                _vendorHandler.ShowSelectionPopUp(api.VendorType, local, remote, popupType, keepLocal =>
                {
                    if (keepLocal)
                    {
                        // Keeping local progress moves the vendor id to this appuid on the server;
                        // the other account's data is not changed here.
                        client.Send(server => { server.LinkVendor(appuid, vendorName, vendorUserId); return true; },
                            done => _vendorHandler.ShowInfo(ConnectionResult.Connected),
                            error => _vendorHandler.ShowInfo(ConnectionResult.ConnectFail));
                    }
                    else
                    {
                        // Local sections are replaced first, then the client is cleaned up and the
                        // game is reloaded with the other owner's device id.
                        _dataManager.ReplaceWith(remote);
                        _vendorHandler.cleanUpClient(client);
                        _vendorHandler.reload(other.Key);
                    }
                }, () =>
                {
                    // Cancelling the popup also logs out of the vendor.
                    api.LogOut();
                    _vendorHandler.ShowInfo(ConnectionResult.LoginCancelled);
                });
            }, error => _vendorHandler.ShowInfo(ConnectionResult.ConnectFail));
        }, error => _vendorHandler.ShowInfo(ConnectionResult.ConnectFail));
    }
}
