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

    private ExchangeData _rewardData;

    public void Init(ExchangeData rewardData)
    {
        _rewardData = rewardData;
        if (RewardImage != null) RewardImage.sprite = rewardData.GetSprite();
        if (ValueLabel != null) ValueLabel.SetLocalizationTextKey(rewardData.GetValueAsLocalizedKey());
    }

    public ExchangeData GetRewardData()
    {
        return _rewardData;
    }
}
