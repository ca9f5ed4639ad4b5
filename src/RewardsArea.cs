using System.Collections.Generic;
using com.calnero.managers.exchangeManager;
using UnityEngine;
using Zenject;

/// <summary>
/// Shows a popup's rewards, large for one, medium for two or three, small for more. When the
/// popup goes away, each reward flies off as a tween that hands it to the player (submits the
/// committed exchange) under the reason given to Init.
/// </summary>
public class RewardsArea : MonoBehaviour
{
    [SerializeField] private RewardsAreaItem SmallItemPrefab;
    [SerializeField] private RewardsAreaItem MediumItemPrefab;
    [SerializeField] private RewardsAreaItem LargeItemPrefab;

    [Inject] private UITweenHelper _uiTweenHelper;

    private readonly List<RewardsAreaItem> _items = new List<RewardsAreaItem>();
    private int _reasonId;

    public void Init(List<ExchangeData> rewards, int reasonId)
    {
        foreach (var item in _items)
        {
            Destroy(item.gameObject);
        }

        _items.Clear();
        _reasonId = reasonId;

        var prefab = rewards.Count == 1 ? LargeItemPrefab : rewards.Count <= 3 ? MediumItemPrefab : SmallItemPrefab;
        foreach (var reward in rewards)
        {
            var item = Instantiate(prefab, transform);
            item.type = rewards.Count == 1 ? RewardsAreaItemType.Large : rewards.Count <= 3 ? RewardsAreaItemType.Medium : RewardsAreaItemType.Small;
            item.Init(reward);
            _items.Add(item);
        }
    }

    private void OnDestroy()
    {
        if (_uiTweenHelper == null)
        {
            return;
        }

        foreach (var item in _items)
        {
            if (item != null)
            {
                _uiTweenHelper.CreateRewardTween(item, _reasonId);
            }
        }
    }
}
