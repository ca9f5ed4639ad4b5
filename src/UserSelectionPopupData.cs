/*
 * Carries what UserSelectionPopup needs: the vendor type, the local and remote save data, the
 * popup type and the callbacks. The choose callback receives true for the device data and false
 * for the remote data; the cancel callback runs when the popup is closed without a choice.
 */
using System;
using System.Collections.Generic;

public class UserSelectionPopupData : PopupData
{
    public VendorType vt;
    /// <summary>
    /// Read by key "Common" and "Inventory" in the popup, so both entries must be present.
    /// </summary>
    public Dictionary<string, SerializableData> dataLocal;
    public Dictionary<string, SerializableData> dataRemote;
    
    public SelectionPopUpTypes type;
    public Action<bool> chooseFunction;
    public Action cancelFunction;

    public UserSelectionPopupData(VendorType vt, Dictionary<string, SerializableData> dataLocal, Dictionary<string, SerializableData> dataRemote,
        SelectionPopUpTypes type, Action<bool> chooseFunction, Action cancelFunction, Action callback = null,
        List<object> quickParameters = null)
        : base(callback, quickParameters)
    {
        this.vt = vt;
        this.dataLocal = dataLocal;
        this.dataRemote = dataRemote;
        
        this.type = type;
        this.chooseFunction = chooseFunction;
        this.cancelFunction = cancelFunction;
    }
}
