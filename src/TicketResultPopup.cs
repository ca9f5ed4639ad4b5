/*
 * Shows the localized result of a help-center ticket, picking the success or failure text from the
 * flag passed to Init.
 */
using UnityEngine;
using UnityEngine.UI;
using com.calnero.localization;
using Zenject;

public class TicketResultPopup : BasePopup
{
    [Inject]
    private LocalizationManager _localizationManager;
    
    [Inject]
    private LogManager _logManager;

    [SerializeField]
    private Text Message;

    private const string SuccessMessage = "ui.popup.helpcenter.ticket.success";
    private const string FailMessage = "ui.popup.helpcenter.ticket.fail";

    public void Init(bool isSuccess)
    {
        if (isSuccess)
        {
            Message.text = _localizationManager.GetLocalizedString(SuccessMessage);
        }
        else
        {
            Message.text = _localizationManager.GetLocalizedString(FailMessage);
            // Only a failed submission records a log action, while success just shows its message.
            _logManager.logAction(200411,0);
        }
    }
}
