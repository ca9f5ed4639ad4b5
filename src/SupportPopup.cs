/*
 * Shows the rewards of a support newspaper passed as the popup's first parameter. On Start the
 * rewards are committed through ExchangeManager and the newspaper is removed at once, then up to
 * six rewards are shown, each with a shine. Claiming submits every reward, including any beyond
 * the sixth, with the same code and hides the popup.
 */
using com.calnero.localization;
using com.calnero.localization.ui;
using com.calnero.managers.exchangeManager;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class SupportPopup : BasePopup
{
    [Inject] private ExchangeManager _exchangeManager;
    [Inject] private NewspaperManager _newspaperManager;
    [Inject] private LocalizationManager _localizationManager;

    [SerializeField] private GameObject ShinePrefab;
    [SerializeField] private SupportRewardItem SupportRewardItemPrefab;
    [SerializeField] private Transform RewardRoot;
    [SerializeField] private Transform ShineRoot;
    [SerializeField] private Button ClaimButton;
    [SerializeField] private float BigVersionSize;

    private Newspaper _newspaper;
    private List<ExchangeData> _rewards;
    private void Start()
    {
        // Parameters[0] must be a Newspaper; anything else gives null and _newspaper.Rewards then
        // throws.
        _newspaper = Data.Parameters[0] as Newspaper;
        _rewards = _newspaper.Rewards;
        _exchangeManager.CommitExchanges(_rewards, 200007);
        _newspaperManager.RemoveNewspaper(_newspaper);

        ClaimButton.onClick.AddListener(OnClaim);

        int iterate = Mathf.Min(_rewards.Count, 6);

        // Built from the last shown reward down to the first, so the child order in RewardRoot is
        // the reverse of _rewards.
        for (int i = iterate - 1; i >= 0; i--)
        {
            Instantiate(ShinePrefab, ShineRoot);
            Instantiate(SupportRewardItemPrefab, RewardRoot).Init(_rewards[i]);
        }

        //This is hardcoded. [args.Count>3] remove or change depending on your game.

        if(iterate > 3)
        {
            RectTransform rt = transform as RectTransform;
            rt.sizeDelta = new Vector2(rt.sizeDelta.x, BigVersionSize);
        }
    }

	private void OnClaim()
	{
		// Uses the same code as the commit in Start.
		_rewards.ForEach(r => _exchangeManager.SubmitExchange(r, 200007));
        PopupManager.Hide<SupportPopup>();
    }
}
