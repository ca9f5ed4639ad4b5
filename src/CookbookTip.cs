/*
 * Fills the cookbook detail page for one food. SetFoodData sets the name, description, title and
 * image, then appends one CookbookTipItem per tip to the scroll content. OnDisable destroys those
 * appended rows again. The back button hands control back to the cookbook tab.
 */
using FluxCore;
using com.calnero.localization.ui;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class CookbookTip : MonoBehaviour
{
    [Inject]
    FoodManager _foodManager;
    [SerializeField]
    CookbookTipItem TipItemPrefab;
    [SerializeField]
    Button BackButton;
    [SerializeField]
    CookbookTab CookbookTab;
    [SerializeField]
    Image FoodImage;
    [SerializeField]
    LocalizedLabelUI FoodNameKey;
    [SerializeField]
    LocalizedLabelUI FoodDescriptionKey;
    [SerializeField]
    LocalizedLabelUI FoodTitleKey;
    [SerializeField]
    ScrollRect TipsScrollRect;

    FoodInfo _foodInfo;
    /// <summary>
    /// This is the number of leading children in the scroll content that are kept when tips are
    /// cleared.
    /// </summary>
    int _reservedItemCountInScroller = 1;

    void Start()
    {
       BackButton.onClick.AddListener(CookbookTab.OnBackClick);
    }

    void OnDisable()
    {
        // Destroy is deferred to the end of the frame, so childCount does not change while this
        // loop runs.
        for (int i = _reservedItemCountInScroller; i < TipsScrollRect.content.childCount; i++)
        {
            Destroy(TipsScrollRect.content.GetChild(i).gameObject);
        }
    }

    public void SetFoodData(FoodInfo foodInfo)
    {
        _foodInfo = foodInfo;
        FoodNameKey.SetLocalizationTextKey(_foodInfo.Name);
        FoodDescriptionKey.SetLocalizationTextKey(_foodInfo.Description);
        FoodTitleKey.SetLocalizationTextKey(_foodInfo.Title);
        FoodImage.sprite = _foodManager.GetSpriteOfFood(_foodInfo);

        // Rows are only ever appended here. Earlier rows are removed in OnDisable, so the page has
        // to be disabled between two SetFoodData calls or the rows pile up.
        for (int i = 0; i < _foodInfo.Tips.Count; i++)
        {
            var obj = GameObject.Instantiate(TipItemPrefab, TipsScrollRect.content);
            obj.SetKey(_foodInfo.Tips[i]);
        }
    }
}
