using System;
using System.Collections.Generic;

/// <summary>
/// Opens NameEnterPopup for the player's name, or with isPetName for the pet's.
/// </summary>
public class NameEnterPopupData : PopupData
{
    public bool IsPetName;

    public NameEnterPopupData(bool isPetName, Action callback = null, List<object> quickParameters = null) : base(callback, quickParameters)
    {
        IsPetName = isPetName;
    }
}
