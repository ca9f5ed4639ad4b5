/*
 * A coin bar that slides in above BoosterShopPopup. The caller assigns inventoryManager and
 * popupManager, then calls Init. Init subscribes to inventory changes, so the coin count refreshes
 * after each purchase. Show and Hide animate the anchored Y between 150 (off screen) and 0 over
 * 0.1 s. OnDestroy removes the subscription.
 */
using System;
using Match3;
using UnityEngine;

using com.calnero.managers.exchangeManager;
using com.calnero.managers.inventoryManager;
using DG.Tweening;
using TMPro;

using UnityEngine.UI;

public class BoosterShopHud : MonoBehaviour
{
    public InventoryManager inventoryManager;
    public PopupManager popupManager;
    public RectTransform rectTransform;
    
    public Text Coin;
    
    public void Init()
    {
        inventoryManager.OnInventoryProcess += UpdateInventoryProcess;
        UpdateInventoryProcess();
        rectTransform.anchoredPosition = new Vector2(0, 150);
    }

    /// <summary>
    /// The null default lets Init call this directly and also lets it match the inventory event's
    /// signature.
    /// </summary>
    private void UpdateInventoryProcess(ExchangeData exchange = null)
    {
        Coin.text = inventoryManager.GetValue(ExchangeType.Currency, ScoreType.Coin).ToString();
    }
    
    public void CoinButtonClick()
    {
        popupManager.Show<BankPopup>();
    }
    
    public void Show()
    {
        // The bar snaps to Y 150 before sliding down, so Show always animates from off screen.
        rectTransform.anchoredPosition = new Vector2(0, 150);
        
        DOTween
            .Sequence()
            .Append(rectTransform.DOAnchorPosY(0, .1f));
    }
    
    /// <summary>
    /// onComplete runs after the bar has slid out; BoosterShopPopup uses it to destroy the bar and
    /// then hide itself.
    /// </summary>
    public void Hide(Action onComplete = null)
    {
        rectTransform.anchoredPosition = new Vector2(0, 0);
        
        DOTween.Sequence()
            .Append(rectTransform.DOAnchorPosY(150, .1f))
            .OnComplete(() =>
            {
                if (onComplete != null)
                {
                    onComplete();
                }
            });
    }

    private void OnDestroy()
    {
        inventoryManager.OnInventoryProcess -= UpdateInventoryProcess;
    }
}
