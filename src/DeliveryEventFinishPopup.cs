/*
 * Shows the end-of-event result for the delivery event by comparing the player's event score with
 * the bronze, silver and gold thresholds. Each tier's success or fail icon is chosen on its own,
 * but the background, character, info texts and title all follow the gold threshold alone.
 * Characters named by the popup data are hidden on start and shown again on close.
 */
using com.calnero.localization;
using com.calnero.managers.inventoryManager;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class DeliveryEventFinishPopup : BasePopup
{
    [Inject] private WeeklyEventManager _weeklyEventManager;
    [Inject] private InventoryManager _inventoryManager;
    [Inject] private CharacterManager _characterManager;

    public Sprite successBgSprite;
    public Sprite failBgSprite;
    public Image bg;

    public GameObject successTitle;
    public GameObject failTitle;

    public GameObject successBruno;
    public GameObject failBruno;

    public GameObject bronzeGiftSuccessIcon;
    public GameObject bronzeGiftFailIcon;

    public GameObject silverGiftSuccessIcon;
    public GameObject silverGiftFailIcon;

    public GameObject goldGiftSuccessIcon;
    public GameObject goldGiftFailIcon;

    public GameObject successInfo;
    public GameObject failInfo;

    public GameObject successInfoSub;
    public GameObject failInfoSub;

    protected void Start()
    {
        var eventInfo = _weeklyEventManager.GetEventInfo(WeeklyEventType.DeliveryEvent);
        // The score is read from the inventory under the event's own score type, so each event's
        // thresholds are compared against that event's currency.
        var score = _inventoryManager.GetValue(ExchangeType.Score, eventInfo.scoreType);

        bronzeGiftSuccessIcon.SetActive(eventInfo.bronzeRewardAt <= score);
        // Each fail icon copies the opposite of its success icon's activeSelf, so the success icon
        // must be set first. Example: bronze 100, silver 200, gold 300, score 250 turns on the
        // bronze and silver success icons and the gold fail icon.
        bronzeGiftFailIcon.SetActive(!bronzeGiftSuccessIcon.activeSelf);

        silverGiftSuccessIcon.SetActive(eventInfo.silverRewardAt <= score);
        silverGiftFailIcon.SetActive(!silverGiftSuccessIcon.activeSelf);

        goldGiftSuccessIcon.SetActive(eventInfo.goldRewardAt <= score);
        goldGiftFailIcon.SetActive(!goldGiftSuccessIcon.activeSelf);

        // Reaching gold is the only success case for the overall layout; in the 250-point example
        // the fail background is used even though two gifts were earned.
        if (eventInfo.goldRewardAt <= score)
        {
            bg.sprite = successBgSprite;
        }
        else
        {
            bg.sprite = failBgSprite;
        }

        successBruno.SetActive(eventInfo.goldRewardAt <= score);
        failBruno.SetActive(!successBruno.activeSelf);

        successInfo.SetActive(eventInfo.goldRewardAt <= score);
        successInfoSub.SetActive(successInfo.activeSelf);

        failInfo.SetActive(!successInfo.activeSelf);
        failInfoSub.SetActive(!successInfo.activeSelf);

        successTitle.SetActive(eventInfo.goldRewardAt <= score);
        failTitle.SetActive(!successTitle.activeSelf);
        
        // Paired with ShowCharacters in OnClose using the same name, so both calls must keep using
        // Data.Name.
        _characterManager.HideCharacters(Data.Name);
    }

    public void OnContinueButtonClick()
    {
        OnCloseButtonClick();
    }

    public void OnCloseButtonClick()
    {
        PopupManager.Hide<DeliveryEventFinishPopup>();
    }

    public override void OnClose()
    {
        base.OnClose();

        // Restores the characters hidden in Start after the base close logic runs.
        _characterManager.ShowCharacters(Data.Name);
    }
}
