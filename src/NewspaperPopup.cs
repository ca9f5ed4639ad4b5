using com.calnero.localization.ui;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

/// <summary>
/// Shows a newspaper (given as a Newspaper or as its NewspaperData, the first popup parameter):
/// picture, title and text. A tap or the close button closes it; closing pays the newspaper's
/// rewards (committed when it opens) and runs the data's callback.
/// </summary>
public class NewspaperPopup : BasePopup
{
    [Inject] private NewspaperManager _newspaperManager;
    [Inject] private com.calnero.managers.exchangeManager.ExchangeManager _exchangeManager;

    [SerializeField] private Image ContentImage;
    [SerializeField] private LocalizedLabelUI TitleLabel;
    [SerializeField] private LocalizedLabelUI ContentLabel;
    [SerializeField] private Button CloseButton;

    private Newspaper _newspaper;

    private void Start()
    {
        var parameter = Data.Parameters.Count > 0 ? Data.Parameters[0] : null;
        _newspaper = parameter as Newspaper;
        if (_newspaper == null && parameter is NewspaperData)
        {
            _newspaper = _newspaperManager.CreateNewspaperFromData((NewspaperData)parameter);
        }

        if (_newspaper != null)
        {
            if (ContentImage != null) ContentImage.sprite = _newspaper.Sprite;
            if (TitleLabel != null) TitleLabel.SetLocalizationTextKey(_newspaper.Title);
            if (ContentLabel != null) ContentLabel.SetLocalizationTextKey(_newspaper.Text);
            _exchangeManager.CommitExchanges(_newspaper.Rewards, 200007);
        }

        if (CloseButton != null)
        {
            CloseButton.onClick.AddListener(() => PopupManager.Hide<NewspaperPopup>());
        }
    }

    public override void OnOutsideClick()
    {
        PopupManager.Hide<NewspaperPopup>();
    }

    public override void OnClose()
    {
        base.OnClose();
        if (_newspaper != null)
        {
            _newspaper.Rewards.ForEach(r => _exchangeManager.SubmitExchange(r, 200007));
        }
        if (Data.Callback != null)
        {
            Data.Callback();
        }
    }
}
