/*
 * Runs the reward wheel. After RotateDelay it picks a package, commits that package's rewards, and
 * spins the wheel to its slice; the stop button can end the spin early. When the win animation
 * ends, OnWinAnimationFinish opens the jackpot or the ordinary reward popup for the chosen
 * package. Slices are indexed by package Order, and Escape is ignored.
 */
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class SpinPopup : BasePopup
{
    [Inject]
    private SpinManager _spinManager;

    [Inject]
    private com.calnero.managers.exchangeManager.ExchangeManager _exchangeManager;

    [Inject]
    private CharacterManager _characterManager;

    [Inject]
    private LogManager _logManager;

    [Inject]
    private UnlockManager _unlockManager;
    
    [SerializeField]
    private List<SpinSliceItem> SliceItems;

    [SerializeField]
    private Vector2Int MinMaxFullSpeedTurnCount = new Vector2Int(4, 7);
    
    [SerializeField]
    private float RotateDelay = 1.0F;

    [SerializeField]
    private Button StopButton;

    [SerializeField]
    private Text StopText;
    
    [SerializeField]
    private Animator StopButtonAnimator;

    [SerializeField]
    private SpinWheel Wheel;

    [SerializeField]
    private Button DebugCloseButton;
    
    private SpinPackage _selectedPackage;

    private void OnValidate()
    {
        // Refreshes the slice list from the children in hierarchy order whenever the component is
        // validated in the editor.
        SliceItems = new List<SpinSliceItem>(GetComponentsInChildren<SpinSliceItem>());
    }

    private void Start()
    {
        StopButton.gameObject.SetActive(false);
        
        DebugCloseButton.onClick.AddListener(() => { PopupManager.Hide(this); });

        foreach (var package in _spinManager.SpinPackageCollection.Packages)
        {
            // Each package's Order picks its slice, so every Order must be a valid index into
            // SliceItems.
            SliceItems[package.Order].Init(package);
        }

        StopButton.onClick.AddListener(Stop);
        _characterManager.HideCharacters(nameof(SpinPopup));

        // Waits RotateDelay seconds, then starts the spin through a DOTween sequence.
        DOTween.Sequence().AppendInterval(RotateDelay).AppendCallback(Spin);
    }

    private void Spin()
    {
        StopButton.gameObject.SetActive(true);
        SetStopButtonInteraction(true);
        StopButtonAnimator.Play("Popup_Enter");
        _spinManager.OnSpin();
        // Integer Random.Range excludes the upper bound, so the default (4, 7) yields 4, 5 or 6.
        int turnCount = Random.Range(MinMaxFullSpeedTurnCount.x, MinMaxFullSpeedTurnCount.y);
        int offset = Random.Range(-5, 5);

        // Only packages whose booster rewards are all unlocked are candidates, and rewards of
        // other types never exclude a package; one candidate is then chosen by weight.
        _selectedPackage = _spinManager.SpinPackageCollection.Packages
            .Where((package) => package.Rewards.All((e) => e.Type != ExchangeType.booster || _unlockManager.IsUnlocked(UnlockType.Booster, e.SubType)))
            .ToList().GetWeightedRandom();
        
        _logManager.logAction((int)LogAction.SpinReward, _selectedPackage.Order, null, null, 0, string.Empty, FluxCore.LogPriority.normal);
        // The rewards are committed here, before the wheel stops and before any reward popup
        // opens.
        _exchangeManager.CommitExchanges(_selectedPackage.Rewards, (int)LogAction.SpinReward, 0);

        // Slice size uses integer division, so 8 packages give 45° and Order 3 targets −135°.
        Wheel.Spin(-_selectedPackage.Order * (360 / _spinManager.SpinPackageCollection.Packages.Count));
    }

    public void OnWinAnimationFinish()
    {
        if (_selectedPackage.IsJackpot())
        {
            PopupManager.Show<JackpotPopup>().Init(_selectedPackage);
        }
        else
        {
            PopupManager.Show<SpinRewardPopup>().Init(_selectedPackage);
        }
    }

    private void Stop()
    {
        SetStopButtonInteraction(false);
        Wheel.Stop();
    }

    private void SetStopButtonInteraction(bool value)
    {
        StopButton.interactable = value;
        // A disabled button greys its label with the button's own disabled colour.
        StopText.color = value ? Color.white : StopButton.colors.disabledColor;
    }
    
    public override void OnEscapePressed() { }

    public override void OnClose()
    {
        base.OnClose();
        _characterManager.ShowCharacters(nameof(SpinPopup));
    }
}
