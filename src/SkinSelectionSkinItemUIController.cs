/*
 * Drives one skin tile in the selection bar: its name, either an owned label or a price, a
 * selected highlight and an info box. Clicking the tile raises OnSelect with itself, and the
 * parent controller then calls SetSelectionMode on every tile. Set fills the tile for one item's
 * skin at a given order; the overload without a skin group fills a blank tile for set mode.
 */
using UnityEngine;
using com.calnero.localization.ui;
using Zenject;
using com.calnero.managers.inventoryManager;
using com.calnero.managers.exchangeManager;
using com.calnero.sounds;
using UnityEngine.UI;
using System;

public class SkinSelectionSkinItemUIController : MonoBehaviour
{
    [Inject]
    private SkinInfoManager _skinInfoManager;

    public GameObject infoboxBase;
    public LocalizedLabelUI itemName;
    public LocalizedLabelUI alreadyHave;
    public GameObject cost;
    public Text Price;
    public Button baseButton;
    public GameObject selectedBg;
    public Image thumbnail;
    public SkinSelectionTutorialArrowController tutorialArrow;

    public Action<SkinSelectionSkinItemUIController> OnSelect;

    /// <summary>
    /// While true the info box stays hidden even when the tile is selected; both Set overloads
    /// overwrite it.
    /// </summary>
    bool _isFirstSelection = true;

    private void Awake()
    {
        selectedBg.SetActive(false);
        infoboxBase.SetActive(false);
        baseButton.onClick.AddListener(OnBaseButtonClick);
    }

    private void OnBaseButtonClick()
    {
        if (OnSelect != null)
            OnSelect(this);
    }

    /// <summary>
    /// Selection shows the highlight, and shows the info box only outside first-selection mode;
    /// deselection hides both.
    /// </summary>
    public void SetSelectionMode(bool isSelected)
    {
        if (isSelected)
        {
            selectedBg.SetActive(true);
            if (!_isFirstSelection)
                infoboxBase.SetActive(true);
        }
        else
        {
            selectedBg.SetActive(false);
            infoboxBase.SetActive(false);
        }
    }

    public void SetSprite(Sprite sprite)
    {
        if (thumbnail != null)
            thumbnail.sprite = sprite;
    }

    internal void Set(SkinGroup skinGroup, int order, bool isFirstSelection)
    {
        itemName.SetLocalizationTextKey(skinGroup.skinList[order].name);
        _isFirstSelection = isFirstSelection;

        if(isFirstSelection)
            infoboxBase.SetActive(false);

        if (_skinInfoManager.IsSkinUnlocked(skinGroup.itemId, order))
        {
            alreadyHave.SetLocalizationTextKey("ui.skinSelection.alreadyPurchased");
            alreadyHave.gameObject.SetActive(true);
            cost.SetActive(false);
        }
        else
        {
            alreadyHave.gameObject.SetActive(false);
            cost.SetActive(true);
            // The price is shown without its sign, so a value of -50 displays as 50.
            Price.text = Math.Abs(skinGroup.skinList[order].price.Value).ToString();
        }
    }

    internal void Set(bool isFirstSelection)
    {
        // Set mode has no single skin name, so the label gets an empty key; the cost object is
        // left as it was.
        itemName.SetLocalizationTextKey(string.Empty);
        _isFirstSelection = isFirstSelection;

        if (isFirstSelection)
            infoboxBase.SetActive(false);

        alreadyHave.gameObject.SetActive(false);
    }

    public void Clear()
    {
        selectedBg.SetActive(false);
        infoboxBase.SetActive(false);
    }
}
