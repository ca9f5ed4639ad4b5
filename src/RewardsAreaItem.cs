using System;
using com.calnero.localization.ui;
using com.calnero.managers.exchangeManager;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One reward shown in a RewardsArea: its picture and amount. The size type picks the matching
/// tween when the reward flies off.
/// </summary>
public class RewardsAreaItem : MonoBehaviour
{
    public RewardsAreaItemType type;

    [SerializeField] private Image RewardImage;
    [SerializeField] private LocalizedLabelUI ValueLabel;
    [SerializeField] private TimeSpanUI ValueTimeSpan;

    private ExchangeData _rewardData;

    public void Init(ExchangeData rewardData)
    {
        _rewardData = rewardData;
        if (RewardImage != null) RewardImage.sprite = rewardData.GetSprite();
        if (ValueLabel != null) ValueLabel.SetLocalizationTextKey(rewardData.GetValueAsLocalizedKey());
        if (ValueTimeSpan != null && rewardData.IsTimeSpanValue()) ValueTimeSpan.SetTimeSpan(TimeSpan.FromSeconds(rewardData.Value));
    }

    public ExchangeData GetRewardData()
    {
        return _rewardData;
    }
}
