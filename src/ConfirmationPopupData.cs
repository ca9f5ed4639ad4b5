/*
 * Carries the localization keys, message replacements and button callbacks that ConfirmationPopup
 * reads in Start.
 */
using System;
using System.Collections.Generic;

public class ConfirmationPopupData : PopupData
{
    public System.Action AcceptCallback;
    public string AcceptText;
    public System.Action DeclineCallback;
    public string DeclineText;
    public string Message;
    public string[] MessageReplacementList;
    public string Title;

    public bool ShowCrossButton = true;

    /// <summary>
    /// Leaving declineCallback null or declineText empty gives the one-button layout.
    /// showCrossButton is false unless it is passed, and it decides whether the cross is shown.
    /// </summary>
    public ConfirmationPopupData(string title, string message, string[] messageReplacementList, Action acceptCallback,
        string acceptText, Action declineCallback = null, string declineText = "", bool showCrossButton = false,
        Action callback = null, List<object> quickParameters = null) : base(callback, quickParameters)
    {
        Message = message;
        MessageReplacementList = messageReplacementList;

        Title = title;
        AcceptCallback = acceptCallback;
        DeclineCallback = declineCallback;
        AcceptText = acceptText;
        DeclineText = declineText;

        ShowCrossButton = showCrossButton;
    }
}
