using System.Collections.Generic;
using com.calnero.localization.ui;
using com.calnero.RateApp;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Asks the player whether they like the game, or to rate it, with one of the cafe characters.
/// Yes and no close the popup and run the data's actions; leaving it any other way counts as no,
/// so the rate flow always hears an answer.
/// </summary>
public class RateAppPopup : BasePopup
{
    [SerializeField] private Button YesButton;
    [SerializeField] private Button NoButton;
    [SerializeField] private LocalizedLabelUI TitleLabel;
    [SerializeField] private LocalizedLabelUI MessageLabel;
    [SerializeField] private Image CharacterImage;
    /// <summary>
    /// One sprite per RateAppPopupData.Character, in the enum's order.
    /// </summary>
    [SerializeField] private List<Sprite> CharacterSprites = new List<Sprite>();

    private RateAppPopupData _data;
    private bool _isAnswered;

    private void Start()
    {
        _data = Data as RateAppPopupData;

        var content = _data.Type == RateAppPopupData.ContentType.Like ? "like" : "rate";
        TitleLabel.SetLocalizationTextKey("ui.popup.rateapp." + content + ".title");
        MessageLabel.SetLocalizationTextKey("ui.popup.rateapp." + content + ".message");

        var characterIndex = (int)_data.DisplayCharacter;
        if (CharacterImage != null && characterIndex < CharacterSprites.Count)
        {
            CharacterImage.sprite = CharacterSprites[characterIndex];
        }

        YesButton.onClick.AddListener(() => Answer(true));
        NoButton.onClick.AddListener(() => Answer(false));
    }

    public override void OnOutsideClick()
    {
        Answer(false);
    }

    public override void OnEscapePressed()
    {
        Answer(false);
    }

    /// <summary>
    /// Closed without an answer (hidden from outside, or gone with its scene): a no.
    /// </summary>
    public override void OnClose()
    {
        base.OnClose();
        if (_isAnswered) return;
        _isAnswered = true;
        var data = Data as RateAppPopupData;
        if (data != null && data.NoAction != null) data.NoAction();
    }

    private void Answer(bool isYes)
    {
        if (_isAnswered) return;
        _isAnswered = true;

        PopupManager.Hide<RateAppPopup>();
        var action = isYes ? _data.YesAction : _data.NoAction;
        if (action != null) action();
    }
}
