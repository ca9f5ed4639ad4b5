/*
 * Displays one reward: its sprite and a value label set from a localization key. Rewards whose
 * value is a time span also get a TimeSpanUI fed from the value read as seconds, e.g. 10800 shows
 * as three hours.
 */
using com.calnero.managers.exchangeManager;
using com.calnero.localization.ui;
using System;
using UnityEngine;
using UnityEngine.UI;

public class SupportRewardItem : MonoBehaviour
{
    [SerializeField] private Image RewardImage;
    [SerializeField] private LocalizedLabelUI ValueLabel;
	[SerializeField] private TimeSpanUI ValueTimeSpan;

	public void Init(ExchangeData exchangeData)
    {
        RewardImage.sprite = exchangeData.GetSprite();
        ValueLabel.SetLocalizationTextKey(exchangeData.GetValueAsLocalizedKey());

		if (exchangeData.IsTimeSpanValue())
		{
			ValueTimeSpan.SetTimeSpan(TimeSpan.FromSeconds(exchangeData.Value));
		}
    }
}
