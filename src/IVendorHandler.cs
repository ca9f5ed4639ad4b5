using System;
using System.Collections.Generic;
using FluxCore;

/// <summary>
/// The game's side of linking a sign-in vendor: loading display, link reward, results, the
/// progress choice and the restart after switching accounts.
/// </summary>
public interface IVendorHandler
{
    void startLoading(VendorType vt);

    void endLoading();

    void giveReward(VendorType vt);

    void reload(string anonId);

    void cleanUpClient(FluxCoreClient client);

    void setOnComplete(Action oc);

    void ShowInfo(ConnectionResult cr);

    void ShowInfo(ConnectionResult cr, Action callback);

    void ShowSelectionPopUp(VendorType vt, Dictionary<string, SerializableData> dataLocal, Dictionary<string, SerializableData> dataRemote, SelectionPopUpTypes popupType, Action<bool> chooseFunction, Action cancelFunction);
}
