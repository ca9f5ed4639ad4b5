/*
 * Shows one starter pack or regular pack row. It extends the base setup by setting a localized
 * title from the app data and filling item slots with the package's non-coin exchanges. A starter
 * pack also gets its background sprites swapped from the atlas.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.calnero.managers.exchangeManager;
using com.calnero.localization.ui;
using UnityEngine;
using Core.Model;
using FluxCore;
using UnityEngine.U2D;
using UnityEngine.UI;

public class BankSpecialPackage : BankPackageBase
{
	[SerializeField] protected LocalizedLabelUI NameLabel = null;
	[SerializeField] protected List<BankPackageItem> PackageItems = null;

	// starter pack specific objects
	[SerializeField] private Image BackgroundImage = null;
	[SerializeField] private Image InnerBackgroundImage = null;

	[SerializeField] private SpriteAtlas BankPopupAtlas = null;

	public override void Init(Package data, FluxPaymentManager paymentManager, BankPopup bankPopup)
	{
		base.Init(data, paymentManager, bankPopup);

		if (data.category == "starter_pack")
		{
			ChangeAppearance();
		}
	}

	protected override void InitAppData(PackageAppData appData)
	{
		base.InitAppData(appData);

		NameLabel.SetLocalizationTextKey(appData.Title);
	}

	protected override void InitExchangeData(List<ExchangeData> exchanges) 
	{
		base.InitExchangeData(exchanges);

		// Drops coin currency exchanges. The remaining exchanges fill PackageItems in order,
		// starting from slot 0.
		var filteredExchanges = exchanges.Where(e => !(e.Type == ExchangeType.Currency && e.SubType == (int) CurrencyExchangeType.Coin)).ToList();

		for (int i = 0; i < filteredExchanges.Count; i++)
		{
			PackageItems[i].gameObject.SetActive(true);
			PackageItems[i].SetData(filteredExchanges[i]);
		}
	}

	public void ChangeAppearance()
	{
		// starter pack sprite change
		BackgroundImage.sprite = BankPopupAtlas.GetSprite("UI_payment_icon_bgPackStarter");
		InnerBackgroundImage.sprite = BankPopupAtlas.GetSprite("UI_payment_icon_bgPackInnerStarter");
	}
}
