/*
 * Holds local and remote save data keyed by section name, such as Common and Inventory. It also
 * holds the callback that DataSelectionPopup calls with true for local or false for remote.
 */
using System;
using System.Collections.Generic;
using FluxCore;

public class LoadDataSelectionPopupData : PopupData
{
    public Dictionary<string,SerializableData> dataLocal;
    public Dictionary<string,SerializableData> dataRemote;
    public SelectionPopUpTypes type;
    public Action<bool> chooseFunction;

    public LoadDataSelectionPopupData(Dictionary<string,SerializableData> dataLocal, Dictionary<string,SerializableData> dataRemote, Action<bool> chooseFunction, Action callback = null, List<object> quickParameters = null) : base(callback, quickParameters)
    {
        this.dataLocal = dataLocal;
        this.dataRemote = dataRemote;
        this.chooseFunction = chooseFunction;
    }
}
