/*
 * Popup data telling LifeRequestPopup whether to send lives (true) or ask for them (false).
 */
using System;
using System.Collections.Generic;

public class LifeRequestPopupData : PopupData
{
    public bool IsSend;

    public LifeRequestPopupData(bool isSend, Action callback = null, List<object> quickParameters = null) : base(callback, quickParameters)
    {
        IsSend = isSend;
    }
}
