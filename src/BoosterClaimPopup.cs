/*
 * Shows a free booster grant. Start reads the booster type from the popup's first data parameter
 * and shows only that booster's icon. It also reads the grant amount from configuration and fills
 * in the localized title, info and amount text. Both buttons only hide the popup. The actual grant
 * runs in OnClose: it completes that booster's claim tutorial, adds the boosters to the inventory,
 * starts a fly tween and hides every icon. Start must run before OnClose, because OnClose relies
 * on the boosterType and buyAmount that Start sets.
 */
using com.calnero.localization;
using com.calnero.managers.exchangeManager;
using com.calnero.managers.inventoryManager;
using DG.Tweening;
using Match3;
using TMPro;
using UnityEngine;
using Zenject;

public class BoosterClaimPopup : BasePopup
{
	[Inject] private InventoryManager _inventoryManager;
	[Inject] private UITweenHelper _uiTweenHelper;
	[Inject] private TutorialManager _tutorialManager;
	[Inject] private LocalizationManager _localizationManager;
	[Inject] private GameConfigurationManager _gameConfigurationManager;

	public GameObject bombFireworkObj;
	public GameObject doublePlaneObj;
	public GameObject rainbowObj;
	public GameObject hammerObj;
	public GameObject rainbowHammerObj;

	public TextMeshProUGUI popupTitle;
	public TextMeshProUGUI popupInfo;
	public TextMeshProUGUI amountText;

	private BoosterType boosterType;
	
	private int buyAmount;

	public void Start()
	{
		bombFireworkObj.gameObject.SetActive(false);
		doublePlaneObj.gameObject.SetActive(false);
		rainbowObj.gameObject.SetActive(false);
		hammerObj.gameObject.SetActive(false);
		rainbowHammerObj.gameObject.SetActive(false);

		// The opener must pass the booster type as the first popup parameter, and the cast relies
		// on that value converting to BoosterType.
		boosterType = (BoosterType) Data.Parameters[0];
		
		// A type outside these five cases leaves every icon hidden and buyAmount at 0, so OnClose
		// would grant nothing.
		switch (boosterType)
		{
			case BoosterType.BombAndFirework:
				bombFireworkObj.gameObject.SetActive(true);
				// The keys follow "BuyAmount.Booster.<type>" with a fallback of 3.
				// BoosterShopPopup reads the same keys, so a claim grants as many boosters as a
				// purchase would.
				buyAmount = _gameConfigurationManager.GetIntConfiguration("BuyAmount.Booster.BombAndFirework", 3);
				break;
			case BoosterType.DoublePlanes:
				doublePlaneObj.gameObject.SetActive(true);
				buyAmount = _gameConfigurationManager.GetIntConfiguration("BuyAmount.Booster.DoublePlanes", 3);
				break;
			case BoosterType.Rainbow:
				rainbowObj.gameObject.SetActive(true);
				buyAmount = _gameConfigurationManager.GetIntConfiguration("BuyAmount.Booster.Rainbow", 3);
				break;
			case BoosterType.Hammer:
				hammerObj.gameObject.SetActive(true);
				buyAmount = _gameConfigurationManager.GetIntConfiguration("BuyAmount.Booster.Hammer", 3);
				break;
			case BoosterType.RainbowHammer:
				rainbowHammerObj.gameObject.SetActive(true);
				buyAmount = _gameConfigurationManager.GetIntConfiguration("BuyAmount.Booster.RainbowHammer", 3);
				break;
		}

		// The keys are built from the enum name, so Hammer reads
		// "ui.popup.boostershop.title.Hammer". These are the same strings the shop popup uses.
		popupTitle.text = _localizationManager.GetLocalizedString("ui.popup.boostershop.title." +
		                                                           boosterType.ToString());
		popupInfo.text = _localizationManager.GetLocalizedString("ui.popup.boostershop.info." +
		                                                           boosterType.ToString());
		// With buyAmount 3 the label reads "x3".
		amountText.text = "x" + buyAmount;
	}

	public void CloseButtonClicked()
	{
		// Closing counts as claiming: both paths end in a hide, and the reward is handed out in
		// OnClose.
		ClaimButtonClick();
	}

	public void ClaimButtonClick()
	{
		ClosePopup();
	}

	
	private void ClosePopup()
	{
		PopupManager.Hide<BoosterClaimPopup>();
	}

	public override void OnClose()
	{
		base.OnClose();

		switch (boosterType)
		{
			case BoosterType.Hammer:
				_tutorialManager.CompleteTutorial(TutorialDataType.BoosterHammerClaim);
				break;
			case BoosterType.Rainbow:
				_tutorialManager.CompleteTutorial(TutorialDataType.BoosterRainbowClaim);
				break;
			case BoosterType.RainbowHammer:
				_tutorialManager.CompleteTutorial(TutorialDataType.BoosterRainbowHammerClaim);
				break;
			case BoosterType.BombAndFirework:
				_tutorialManager.CompleteTutorial(TutorialDataType.BoosterBombFireworkClaim);
				break;
			case BoosterType.DoublePlanes:
				_tutorialManager.CompleteTutorial(TutorialDataType.BoosterDoublePlaneClaim);
				break;
		}
		
		// Adds buyAmount boosters of this type with a positive amount, logged as BoosterClaimed
		// with no extras.
		_inventoryManager.Process(new ExchangeData(ExchangeType.Booster, (int)boosterType, buyAmount),
			(int)LogActionType.BoosterClaimed, (int)boosterType, null);

		// The tween starts from bombFireworkObj's position for every booster type and carries
		// buyAmount as its count.
		_uiTweenHelper.CreateBoosterTween(boosterType, bombFireworkObj.transform.position, buyAmount);

		bombFireworkObj.gameObject.SetActive(false);
		doublePlaneObj.gameObject.SetActive(false);
		rainbowObj.gameObject.SetActive(false);
		hammerObj.gameObject.SetActive(false);
		rainbowHammerObj.gameObject.SetActive(false);
	}
}
