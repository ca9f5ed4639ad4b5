/*
 * Sells a pack of boosters for coins. Init must set the type before Start. Start shows the icon,
 * reads the price and amount from configuration and fills in the text. It also spawns a
 * BoosterShopHud and gives it its managers. Buy compares coins to the price: with enough coins it
 * deducts them, adds the boosters through two inventory calls and an important log action, closes,
 * then refreshes any open level-entry view or the match-3 booster views. Without enough coins it
 * opens BankPopup. Closing waits for the bar's slide-out before the popup is hidden.
 */
using System.Collections.Generic;
using com.calnero.localization;
using com.calnero.managers.exchangeManager;
using com.calnero.managers.inventoryManager;
using FluxCore;
using Match3;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Zenject;

public class BoosterShopPopup : BasePopup
{
	[Inject] private InventoryManager _inventoryManager;
	[Inject] private LifeManager _lifeManager;
	[Inject] private GameConfigurationManager _gameConfigurationManager;
	[Inject] private LocalizationManager _localizationManager;
	[Inject] private LevelManager _levelManager;
	[Inject] private LogManager _logManager;
	[Inject] private MockScoreManager _mockScoreManager;

	public GameObject boosterShopHudPrefab;

	public GameObject bombFireworkObj;
	public GameObject doublePlaneObj;
	public GameObject rainbowObj;
	public GameObject hammerObj;
	public GameObject rainbowHammerObj;

	public TextMeshProUGUI amountText;
	public TextMeshProUGUI popupTitle;
	public TextMeshProUGUI popupInfo;
	public TextMeshProUGUI priceText;

	private BoosterShopHud boosterShopHud;
	private BoosterType boosterType;
	
	private int price;
	private int buyAmount;

	/// <summary>
	/// Set by ClosePopup. It stops further buys during the bar's 0.1 s slide-out, so a second tap
	/// cannot charge twice.
	/// </summary>
	private bool popupClosed;

	public void Init(BoosterType boosterType)
	{
		this.boosterType = boosterType;
	}
	
	public void Start()
	{
		bombFireworkObj.gameObject.SetActive(false);
		doublePlaneObj.gameObject.SetActive(false);
		rainbowObj.gameObject.SetActive(false);
		hammerObj.gameObject.SetActive(false);
		rainbowHammerObj.gameObject.SetActive(false);

		// For a type outside these cases, price and buyAmount both stay 0.
		switch (boosterType)
		{
			case BoosterType.BombAndFirework:
				bombFireworkObj.gameObject.SetActive(true);
				// The default prices are 1900 for most types, 900 for Rainbow and 3800 for
				// RainbowHammer. The amounts read the same keys as BoosterClaimPopup.
				price = _gameConfigurationManager.GetIntConfiguration("Price.Booster.BombAndFirework", 1900);
				buyAmount = _gameConfigurationManager.GetIntConfiguration("BuyAmount.Booster.BombAndFirework", 3);
				break;
			case BoosterType.DoublePlanes:
				doublePlaneObj.gameObject.SetActive(true);
				price = _gameConfigurationManager.GetIntConfiguration("Price.Booster.DoublePlanes", 1900);
				buyAmount = _gameConfigurationManager.GetIntConfiguration("BuyAmount.Booster.DoublePlanes", 3);
				break;
			case BoosterType.Rainbow:
				rainbowObj.gameObject.SetActive(true);
				price = _gameConfigurationManager.GetIntConfiguration("Price.Booster.Rainbow", 900);
				buyAmount = _gameConfigurationManager.GetIntConfiguration("BuyAmount.Booster.Rainbow", 3);
				break;
			case BoosterType.Hammer:
				hammerObj.gameObject.SetActive(true);
				price = _gameConfigurationManager.GetIntConfiguration("Price.Booster.Hammer", 1900);
				buyAmount = _gameConfigurationManager.GetIntConfiguration("BuyAmount.Booster.Hammer", 3);
				break;
			case BoosterType.RainbowHammer:
				rainbowHammerObj.gameObject.SetActive(true);
				price = _gameConfigurationManager.GetIntConfiguration("Price.Booster.RainbowHammer", 3800);
				buyAmount = _gameConfigurationManager.GetIntConfiguration("BuyAmount.Booster.RainbowHammer", 3);
				break;
		}

		popupTitle.text = _localizationManager.GetLocalizedString("ui.popup.boostershop.title." +
		                                                           boosterType.ToString());
		popupInfo.text = _localizationManager.GetLocalizedString("ui.popup.boostershop.info." +
		                                                           boosterType.ToString());
		amountText.text = "x" + buyAmount;

		priceText.text = price.ToString();

		// The bar is created two levels above the popup in the hierarchy and moved to the last
		// sibling, so it draws after its siblings.
		boosterShopHud = Instantiate(boosterShopHudPrefab, transform.parent.parent).GetComponent<BoosterShopHud>();
		boosterShopHud.transform.SetAsLastSibling();
		// Both managers must be assigned before Init, because Init subscribes through
		// inventoryManager and reads the coin count right away.
		boosterShopHud.popupManager = PopupManager;
		boosterShopHud.inventoryManager = _inventoryManager;
		
		boosterShopHud.Init();
		boosterShopHud.Show();
	}

	public void CloseButtonClicked()
	{
		ClosePopup();
	}

	public void BuyButtonClicked()
	{
		if (popupClosed)
			return;


		// The comparison uses >=, so with a price of 1900, exactly 1900 coins passes and 1899
		// opens BankPopup.
		if (_inventoryManager.GetValue(ExchangeType.Currency, (int) CurrencyType.Coin) >= price)
		{
			// Hammer and RainbowHammer are logged as InGameBoosterPurchased with metrics extras.
			// The other types are logged as LevelBoosterPurchased with level, life and star
			// extras. Both branches debit the coins before crediting the boosters.
			if (boosterType == BoosterType.Hammer || boosterType == BoosterType.RainbowHammer)
			{
				_inventoryManager.Process(new ExchangeData(ExchangeType.Currency, (int) CurrencyType.Coin, -price),
					(int) LogActionType.InGameBoosterPurchased, (int)boosterType,
					MetricsManager.Instance.GenerateLogExtras());

				_inventoryManager.Process(new ExchangeData(ExchangeType.Booster, (int) boosterType, buyAmount),
					(int) LogActionType.InGameBoosterPurchased, (int) boosterType, MetricsManager.Instance.GenerateLogExtras());
				_logManager.logAction((int) LogActionType.InGameBoosterPurchased, (int) boosterType, MetricsManager.Instance.GenerateLogExtras(),
					null, 0, string.Empty, LogPriority.IMPORTANT);
			}
			else
			{
				// One extras dictionary is shared by both inventory calls and the log action, so
				// all three record the same values.
				var extras = new Dictionary<string, object>();
				extras.Add("level", _levelManager.currentLevelNo);
				extras.Add("life", _lifeManager.GetLife());
				extras.Add("star", _inventoryManager.GetValue(ExchangeType.Currency, ScoreType.Star));
				_inventoryManager.Process(new ExchangeData(ExchangeType.Currency, (int) CurrencyType.Coin, -price),
					(int) LogActionType.LevelBoosterPurchased, (int) boosterType, extras);

				_inventoryManager.Process(new ExchangeData(ExchangeType.Booster, (int) boosterType, buyAmount),
					(int) LogActionType.LevelBoosterPurchased, (int) boosterType, extras);
				_logManager.logAction((int) LogActionType.LevelBoosterPurchased, (int) boosterType, extras,
					null, 0, string.Empty, LogPriority.IMPORTANT);
			}

			// The actual hide waits for the bar's tween, so the refreshes below run while this
			// popup is still on screen.
			ClosePopup();

			if (PopupManager.IsOpen<LevelEnterPopup>())
			{
				var levelEnterPopup = PopupManager.GetActivePopup<LevelEnterPopup>();
				levelEnterPopup.RefreshViewsAfterBuy();
			}

			// The scene is matched by its exact name, "Match3Scene"; outside that scene the
			// in-game booster views are not touched.
			if (SceneManager.GetActiveScene().name == "Match3Scene")
			{
				BoosterManager.Instance.RefreshViewsAfterBuy();
			}
		}
		else
		{
			// BankPopup opens on top while this popup stays open, so the player can come back and
			// buy after topping up.
			PopupManager.Show<BankPopup>();
		}
	}

	private void ClosePopup()
	{
		popupClosed = true;
		// The bar is missing if Start never ran or the bar was already destroyed; in that case the
		// popup hides at once.
		if (boosterShopHud != null)
		{
			boosterShopHud.Hide(() =>
			{
				Destroy(boosterShopHud.gameObject);
				boosterShopHud = null;
				PopupManager.Hide<BoosterShopPopup>();
			});
		}
		else
		{
			PopupManager.Hide<BoosterShopPopup>();
		}
	}

	public override void OnClose()
	{
		base.OnClose();

		// User actions are unlocked only in the match-3 scene; elsewhere closing changes no input
		// state.
		if (SceneManager.GetActiveScene().name == "Match3Scene")
		{
			StateManager.Instance.UnlockUserActions();
		}
	}
}
