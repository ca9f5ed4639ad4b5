/*
 * Fills one offer reward slot with a localized label built from the reward value, a time span when
 * that value is a duration in seconds, and the reward's sprite.
 */
using System;
using com.calnero.localization.ui;
using UnityEngine;
using UnityEngine.UI;

public class SpecialOfferItem : MonoBehaviour
{
    [SerializeField]
    protected Image Image;

    [SerializeField]
    protected LocalizedLabelUI Label;

    [SerializeField]
    protected TimeSpanUI TimeSpanUI;

    public void SetData(com.calnero.managers.exchangeManager.ExchangeData exchange)
    {
        Label.SetLocalizationTextKey(exchange.GetValueAsLocalizedKey());
        if (exchange.IsTimeSpanValue())
        {
            // The time span is only set for duration values; otherwise the TimeSpanUI keeps
            // whatever it showed before.
            TimeSpanUI.SetTimeSpan(TimeSpan.FromSeconds(exchange.Value));
        }
        Image.sprite = exchange.GetSprite();
    }
}
