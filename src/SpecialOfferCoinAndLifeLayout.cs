/*
 * Displays an offer's main reward, either a coin card or an unlimited-life reward, with a
 * localized label, an optional time span, and two images whose roles depend on the reward type.
 * Any other reward type throws ArgumentException. Start then rebuilds the text's layout.
 */
using System;
using com.calnero.localization.ui;
using UnityEngine;
using UnityEngine.UI;

public class SpecialOfferCoinAndLifeLayout : MonoBehaviour
{
    [SerializeField]
    private Sprite LifeClockSprite;

    [SerializeField]
    private Material CoinTextOutline;

    [SerializeField]
    private Color CoinTextColor;

    [SerializeField]
    private Image BigImage;

    [SerializeField]
    private Image SmallImage;

    [SerializeField]
    private TMPro.TextMeshProUGUI Text;

    [SerializeField]
    private LocalizedLabelUI Label;

    [SerializeField]
    private TimeSpanUI TimeSpanUI;

    public void SetData(Sprite packageSprite, com.calnero.managers.exchangeManager.ExchangeData exchange)
    {
        // The label and time span are set before the type check, so they are already updated when
        // the method throws.
        Label.SetLocalizationTextKey(exchange.GetValueAsLocalizedKey());
        if (exchange.IsTimeSpanValue())
        {
            TimeSpanUI.SetTimeSpan(TimeSpan.FromSeconds(exchange.Value));
        }

        if (exchange.Type == ExchangeType.card && exchange.SubType == (int)CardType.coin)
        {
            Text.color = CoinTextColor;
            Text.fontSharedMaterial = CoinTextOutline;

            SmallImage.sprite = exchange.GetSprite();
            BigImage.sprite = packageSprite;
        }
        else if (exchange.Type == ExchangeType.unlimited && exchange.SubType == (int)UnlimitedType.life)
        {
            SmallImage.sprite = LifeClockSprite;
            BigImage.sprite = exchange.GetSprite();
        }
        else
        {
            throw new ArgumentException();
        }
    }

    private void Start()
    {
        // Forces an immediate layout pass on the text so its size matches content set before
        // Start.
        UnityEngine.UI.LayoutRebuilder.ForceRebuildLayoutImmediate(Text.rectTransform);
    }
}
