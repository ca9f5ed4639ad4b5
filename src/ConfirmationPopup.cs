/*
 * Builds a generic confirm dialog from the ConfirmationPopupData it was shown with. It sets the
 * title and message keys, shows either a close cross or the corner object, and switches between a
 * one-button and a two-button layout. Every button hides the popup first and then runs its
 * callback, if any. Escape is ignored, so the dialog closes only through its buttons.
 */
using com.calnero.localization.ui;
using UnityEngine;
using UnityEngine.UI;

public class ConfirmationPopup : BasePopup
{
    public GameObject UpRightCorner;
    public GameObject OneButtonModeRoot;
    public GameObject TwoButtonModeRoot;
    public Button CloseButton;
    public Button OneButtonModeAccept;
    public Button TwoButtonModeAccept;
    public Button TwoButtonModeDecline;
    public LocalizedLabelUI OneButtonModeAcceptLabel;
    public LocalizedLabelUI TwoButtonModeAcceptLabel;
    public LocalizedLabelUI TwoButtonModeDeclineLabel;
    public LocalizedLabelUI InformationLabel;
    public LocalizedLabelUI TitleLabel;

    private ConfirmationPopupData Data;

    private void Start()
    {
        // Start expects ConfirmationPopupData, and the cast gives null for any other data type.
        Data = base.Data as ConfirmationPopupData;

        TitleLabel.SetLocalizationTextKey(Data.Title);
        InformationLabel.SetLocalizationTextKey(Data.Message, Data.MessageReplacementList);

        // The cross button and the corner object are alternatives and are never shown together.
        if (Data.ShowCrossButton)
        {
            UpRightCorner.SetActive(false);
            CloseButton.gameObject.SetActive(true);

            CloseButton.onClick.AddListener(() => { Close(); });
        }
        else
        {
            UpRightCorner.SetActive(true);
            CloseButton.gameObject.SetActive(false);
        }

        // Two-button mode needs both a decline label and a decline callback; if either is missing,
        // only the accept button is shown.
        if (string.IsNullOrEmpty(Data.DeclineText) || Data.DeclineCallback == null)
        {
            OneButtonModeRoot.SetActive(true);
            TwoButtonModeRoot.SetActive(false);
            OneButtonModeAcceptLabel.SetLocalizationTextKey(Data.AcceptText);

            OneButtonModeAccept.onClick.AddListener(() =>
            {
                Close();

                if (Data.AcceptCallback != null)
                    Data.AcceptCallback();
            });
        }
        else
        {
            OneButtonModeRoot.SetActive(false);
            TwoButtonModeRoot.SetActive(true);
            TwoButtonModeAcceptLabel.SetLocalizationTextKey(Data.AcceptText);
            
            TwoButtonModeAccept.onClick.AddListener(() =>
            {
                Close();
                
                if (Data.AcceptCallback != null)
                    Data.AcceptCallback();
            });

            TwoButtonModeDeclineLabel.SetLocalizationTextKey(Data.DeclineText);
            
            TwoButtonModeDecline.onClick.AddListener(() =>
            {
                Close();

                // No null check is needed here, because this branch is reached only when
                // DeclineCallback is non-null.
                Data.DeclineCallback();
            });
        }
    }

    public override void OnEscapePressed()
    {
    }

    private void Close()
    {
        PopupManager.Hide<ConfirmationPopup>();
    }
}
