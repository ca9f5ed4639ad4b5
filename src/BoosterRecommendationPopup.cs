/*
 * Recommends a booster before a level. Init must set the type before Start runs; otherwise the
 * field holds the enum's default value. Start shows one of three icons and the localized info
 * text. Use goes one of two ways: if the player already owns the booster, it swaps this popup for
 * LevelEnterPopup with that booster preselected. Otherwise it opens BoosterShopPopup for the type
 * on top of this one. Closing swaps back to LevelEnterPopup without any preselection.
 */
using System.Collections.Generic;
using com.calnero.localization;
using com.calnero.managers.inventoryManager;
using Match3;
using TMPro;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;
using Zenject;

public class BoosterRecommendationPopup : BasePopup
{
    [Inject] private InventoryManager inventoryManager;
    [Inject] private LocalizationManager _localizationManager;
    [Inject] private LevelManager _levelManager;

    public GameObject bombFireworkObj;
    public GameObject doublePlaneObj;
    public GameObject rainbowObj;

    public TextMeshProUGUI popupTitle;
    public TextMeshProUGUI popupInfo;

    private BoosterType boosterType;

    public void Init(BoosterType boosterType)
    {
        this.boosterType = boosterType;
    }

    public void Start()
    {
        bombFireworkObj.gameObject.SetActive(false);
        doublePlaneObj.gameObject.SetActive(false);
        rainbowObj.gameObject.SetActive(false);

        // Only these three types have an icon here; any other type shows no icon, though the info
        // text is still looked up.
        switch (boosterType)
        {
            case BoosterType.BombAndFirework:
                bombFireworkObj.gameObject.SetActive(true);
                break;
            case BoosterType.DoublePlanes:
                doublePlaneObj.gameObject.SetActive(true);
                break;
            case BoosterType.Rainbow:
                rainbowObj.gameObject.SetActive(true);
                break;
        }

        popupInfo.text = _localizationManager.GetLocalizedString("ui.popup.boosterrecommendation.info." + boosterType.ToString());
    }

    public void CloseButtonClicked()
    {
        ClosePopup();
    }

    public void UseButtonClicked()
    {
        // The check reads the owned count from the inventory; a count of 1 or more is enough to
        // skip the shop.
        if (inventoryManager.GetValue(ExchangeType.Booster, (int)boosterType) > 0)
        {
            PopupManager.Hide<BoosterRecommendationPopup>();

            var levelEnterPopup = PopupManager.Show<LevelEnterPopup>();
            levelEnterPopup.Init(true);
            levelEnterPopup.PreSelectBoosters(new List<BoosterType>{ boosterType });
        }
        else
        {
            // This popup stays open under the shop, so after the shop closes the player is back
            // here and can press Use again.
            var boosterShopPopup = PopupManager.Show<BoosterShopPopup>();
            boosterShopPopup.Init(boosterType);
        }

    }
    
    private void ClosePopup()
    {
        PopupManager.Hide<BoosterRecommendationPopup>();

        var levelEnterPopup = PopupManager.Show<LevelEnterPopup>();
        levelEnterPopup.Init(true);
    }
    
}
