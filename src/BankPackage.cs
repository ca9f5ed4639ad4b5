/*
 * Fills one shop package entry from a Package. Init converts the package into exchanges and hides
 * the entry if that fails. Otherwise it wires the buy button, shows the store's localized price,
 * and then applies the app data (icon prefab, badges) and the exchange data (coin amount). Those
 * last two steps are virtual so subclasses can override them; BankPackage itself adds nothing to
 * the base. BlockButton and EnableButton switch the buy button's enabled state.
 */
using System.Collections.Generic;
using Core.Model;
using FluxCore;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using System;
using com.calnero.localization.ui;
using com.calnero.managers.exchangeManager;


public class BankPackage : BankPackageBase
{

}


public class BankPackageAppData
{
    public string Title;
    public string SpriteName;
    public bool MostPopular;
    public bool BestPrice;
}

public class BankPackageBase : MonoBehaviour
{
    [SerializeField] protected Button BuyButton;
    [SerializeField] protected TextMeshProUGUI CoinAmountLabel;
    [SerializeField] protected TextMeshProUGUI PriceLabel;
    [SerializeField] protected Transform IconContainer;
    [SerializeField] protected GameObject BadgeSale;
    [SerializeField] protected GameObject BadgeMostPopular;
    [SerializeField] protected GameObject BadgeBestPrice;
    public virtual void Init(Package data, FluxPaymentManager paymentManager, BankPopup bankPopup)
    {
        List<ExchangeData> exchanges;
        // If the conversion fails, the entry is hidden and the method returns before any listener,
        // price or badge is set.
        if (!PaymentHandler.PackageToExchange(data, out exchanges))
        {
            gameObject.SetActive(false);
            return;
        }

        // Each Init call adds one more listener, so Init should run only once per entry. If in-app
        // payment is not ready, a click shows NoConnectionPopup instead of starting a purchase.
        BuyButton.onClick.AddListener(() => { 
           if( paymentManager.IsInAppPaymentReady )
           {
               // The popup's buttons are blocked before BuyPackage is called, so they are already
               // disabled while the purchase request goes out.
               bankPopup.BlockButtons();
               paymentManager.BuyPackage(data); 
           }
           else
           {
               bankPopup.PopupManager.Show<NoConnectionPopup>();
           }
        });

        PriceLabel.text = paymentManager.GetProductInfo(data).localizedPriceString;
        
        var appData = data.GetAppData();
        InitAppData(appData);
        InitExchangeData(exchanges);
    }

    protected virtual void InitAppData(PackageAppData appData)
    {
        if (!string.IsNullOrEmpty(appData.SpriteName))
        {
            // For a SpriteName of "Gold", this loads Prefabs/MainUI/BankPackageIcons/Gold from
            // Resources; if that prefab is missing, the icon container stays empty.
            var spritePrefab = Resources.Load<GameObject>("Prefabs/MainUI/BankPackageIcons/" + appData.SpriteName);
            if (spritePrefab != null)
            {
                Instantiate(spritePrefab, IconContainer, false);
            }
        }

        BadgeBestPrice.SetActive(appData.BestPrice);
        BadgeMostPopular.SetActive(appData.MostPopular);
        BadgeSale.SetActive(appData.IsSale);
    }

    protected virtual void InitExchangeData(List<ExchangeData> exchanges)
    {
        // The first soft-currency exchange with subtype 1 provides the coin amount shown.
        var coin = exchanges.Find(r => r.Type == ExchangeType.SoftCurrency && r.SubType == 1);
        CoinAmountLabel.text = coin.Value.ToString();
    }

    public void BlockButton()
    {
        BuyButton.enabled = false;
    }

    public void EnableButton()
    {
        BuyButton.enabled = true;
    }
}
