/*
 * Popup that shows a newspaper and its reward pack. Start reads the newspaper from the popup
 * parameters, commits the pack's exchanges, removes the newspaper from its manager, fills the UI
 * and hides the HUD. Claim submits each reward and hides the popup, and OnClose shows the HUD
 * again. Escape does nothing, and both animations finish at once.
 */
using System.Collections.Generic;
using DG.Tweening;
using com.calnero.localization.ui;
using com.calnero.managers.exchangeManager;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class RelaseNewsPopup : BasePopup
{
    [Inject] private ExchangeManager _exchangeManager;

    [Inject] private SceneResourceHolder _sceneResourceHolder;
    [Inject] private NewspaperManager _newspaperManager;
    [Inject] private RewardPackManager _rewardPackManager; 
    
    [SerializeField] private Button ClaimButton; 
    [SerializeField] private TextMeshProUGUI RewardText;
    [SerializeField] private Image       RewardImage;
    [SerializeField] private Image       ContentImage;
    [SerializeField] private LocalizedLabelUI       TitleLabel;
    [SerializeField] private LocalizedLabelUI       ContentLabel;
    
    
    private Newspaper                    _newspaper;
    private List<ExchangeData>           _rewards;
    
    private void Start()
    {
        // Parameters[0] must be a Newspaper; otherwise the as cast yields null and the Sprite
        // access below throws.
        _newspaper = Data.Parameters[0] as Newspaper;
        _rewards    = _rewardPackManager.Get("Newspaper-RelaseNews").Rewards ;
        _exchangeManager.CommitExchanges(_rewards, 200020);
        
        
        _newspaperManager.RemoveNewspaper(_newspaper);

        // Only the first reward is displayed, and an empty pack makes this index throw.
        RewardText.text = _rewards[0].Value.ToString();
        RewardImage.sprite = _rewards[0].GetSprite();
        ContentImage.sprite = _newspaper.Sprite;
        TitleLabel.SetLocalizationTextKey(_newspaper.Title);
        ContentLabel.SetLocalizationTextKey(_newspaper.Text);
        
        ClaimButton.onClick.AddListener(OnClaim);
        
        
        // The same key is passed to Show in OnClose, which undoes this hide.
        _sceneResourceHolder.Hud.Hide("RelaseNewsPopup");
    }

    private void OnClaim()
    {
        _rewards.ForEach(ed => { _exchangeManager.SubmitExchange(ed, 200020); });
        PopupManager.Hide<RelaseNewsPopup>();
    }
   
    
    public override void OnClose()
    {
        base.OnClose();
        _sceneResourceHolder.Hud.Show("RelaseNewsPopup");
    }

    public override void OnEscapePressed()
    {
       
    }

    public override void PlayShowAnimation(System.Action callback = null)
    {
        callback?.Invoke();
    }

    public override void PlayHideAnimation(System.Action callback = null)
    {
        callback?.Invoke();
    }
}
