/*
 * Shows the rewards of a jackpot spin package, one item per reward, and on a click or Escape sends
 * every item flying off the popup before hiding it. Init must run before Start, because Start
 * reads the stored package to fill the items. Start also hides the spin popup and the characters,
 * and OnClose shows the characters again under the same key.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Zenject;

public class JackpotPopup : BasePopup, IPointerClickHandler
{
    [Inject]
    private com.calnero.managers.exchangeManager.ExchangeManager _exchangeManager;

    [Inject]
    private CharacterManager _characterManager;

    [Inject]
    private com.calnero.localization.LocalizationManager _localizationManager;

    [SerializeField]
    private List<SpinRewardItem> SpinRewardItems;

    private SpinPackage _package;

    /// <summary>
    /// Makes the click handler run only once, so repeated clicks or Escape presses cannot re-parent
    /// and tween the items a second time.
    /// </summary>
    private bool _closing;

    public void Init(SpinPackage package)
    {
        _package = package;
    }

    private void Start()
    {
        PopupManager.Hide<SpinPopup>();
        _characterManager.HideCharacters(nameof(SpinRewardPopup));
        for (int i = 0; i < _package.Rewards.Count; i++)
        {
            // Items are filled in reward order, so SpinRewardItems needs at least as many entries
            // as the package has rewards.
            SpinRewardItems[i].Init(_package.Rewards[i]);
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (_closing)
        {
            return;
        }

        _closing = true;
        foreach (var reward in SpinRewardItems)
        {
            // Moves each item under the popup's grandparent so it is no longer a child of this
            // popup when the popup is hidden while the item flies.
            reward.transform.parent = transform.parent.parent;
            reward.FlyTween();
        }

        PopupManager.Hide<JackpotPopup>();
    }

    public override void OnClose()
    {
        base.OnClose();
        _characterManager.ShowCharacters(nameof(SpinRewardPopup));
    }

    public override void OnEscapePressed()
    {
        OnPointerClick(null);
    }
}
