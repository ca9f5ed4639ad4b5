using UnityEngine;
using UnityEngine.UI;
using Zenject;

/// <summary>
/// Shows another game of the studio; the go button opens its page, set in the configuration as
/// CrossPromotion.Url.
/// </summary>
public class CrossPromotionPopup : BasePopup
{
    [Inject] private GameConfigurationManager _configurationManager;

    [SerializeField] private Button GoButton;
    [SerializeField] private Button CloseButton;

    private void Start()
    {
        if (GoButton != null) GoButton.onClick.AddListener(OnGo);
        if (CloseButton != null) CloseButton.onClick.AddListener(() => PopupManager.Hide<CrossPromotionPopup>());
    }

    private void OnGo()
    {
        var url = _configurationManager.GetStringConfiguration("CrossPromotion.Url", string.Empty);
        if (!string.IsNullOrEmpty(url))
        {
            Application.OpenURL(url);
        }

        PopupManager.Hide<CrossPromotionPopup>();
    }

    public override void OnOutsideClick()
    {
        PopupManager.Hide<CrossPromotionPopup>();
    }
}
