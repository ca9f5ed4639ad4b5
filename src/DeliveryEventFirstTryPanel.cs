/*
 * A panel that tells the player the delivery event's first-try reward and slides in from above or
 * back out. Init fills the text, choosing the seasonal text key while a seasonal event is active,
 * and Show and Hide each run a half-second vertical tween.
 */
using com.calnero.localization;
using DG.Tweening;
using TMPro;
using UnityEngine;
using Zenject;

public class DeliveryEventFirstTryPanel : MonoBehaviour
{
    [Inject] private LocalizationManager _localizationManager;
    [Inject] private WeeklyEventManager _weeklyEventManager;
    [Inject] private SeasonalEventManager _seasonalEventManager;

    public TextMeshProUGUI infoText;

    public void Init()
    {
        // The reward amount is passed as the "Amount" parameter, which the localized string is
        // expected to contain.
        infoText.text = _localizationManager.GetLocalizedString(GetKey(),
                "Amount", _weeklyEventManager.GetEventInfo(WeeklyEventType.DeliveryEvent).firstTryReward.ToString());
    }

    private string GetKey()
    {
        if (_seasonalEventManager.IsEventActive())
        {
            return "ui.popup.deliveryevent.firsttry.info.seasonal";
        }

        return "ui.popup.deliveryevent.firsttry.info";
    }

    public void Show()
    {
        var rectTransform = GetComponent<RectTransform>();
        // The start position is set before tweening, so Show always slides down from 1000 to 0 no
        // matter where the panel was left.
        rectTransform.anchoredPosition = new Vector2(0f, 1000);
        rectTransform.DOAnchorPosY(0f, 0.5f).SetEase(Ease.OutSine);
    }

    public void Hide()
    {
        var rectTransform = GetComponent<RectTransform>();
        // Hide mirrors Show: it snaps to 0 and eases up to 1000, so calling it mid-tween jumps the
        // panel back to centre first.
        rectTransform.anchoredPosition = new Vector2(0f, 0);
        rectTransform.DOAnchorPosY(1000f, 0.5f).SetEase(Ease.InSine);
    }
}
