/*
 * Shows an area or episode completion popup, grants its rewards and then waits for a click to
 * close. Init must run before Start, because Start commits the stored rewards and applies the
 * stored text key. Clicks, outside clicks and Escape all share one close path, which is blocked
 * until the enter animation reports it has finished and runs only once. Destruction restores the
 * characters and activates the next quest.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using Zenject;

public class EpisodeCompletePopup : BasePopup, IPointerClickHandler
{
    [Inject] private com.calnero.managers.exchangeManager.ExchangeManager _exchangeManager;
    [Inject] private CharacterManager _characterManager;
    [Inject] private PopupManager _popupManager;
    [Inject] private SceneResourceHolder _sceneResourceHolder;
    [Inject] private ExtendedQuestManager _extendedQuestManager;
    [Inject] private com.calnero.sounds.SoundManager _soundManager;

    public RewardsArea rewardsArea;
    public com.calnero.localization.ui.LocalizedLabelUI completeTextLocalizedLabelUI;
    
    private List<com.calnero.managers.exchangeManager.ExchangeData> rewards;
    private string localizationKey;
    
    /// <summary>
    /// One of these two keys is what callers pass to Init to choose the area or episode wording.
    /// </summary>
    public static string AreaKey = "ui.popup.areacomplete";
    public static string EpisodeKey = "ui.popup.episodecomplete";
    
    /// <summary>
    /// isOpening stays true from Start until OnEnterAnimationFinish; isClosing guards against a
    /// second hide once closing has begun.
    /// </summary>
    private bool isOpening;
    private bool isClosing;

    public void Init(string localizationKey, List<com.calnero.managers.exchangeManager.ExchangeData> rewards) {
        this.rewards = rewards;
        this.localizationKey = localizationKey;
    }

    private void Start()
    {
        _characterManager.HideCharacters("EpisodeCompletePopup");
        _sceneResourceHolder.Hud.Hide("EpisodeCompletePopup");

        // Rewards are committed to the inventory here, when the popup starts, rather than on
        // close, so a shown popup always grants them.
        _exchangeManager.CommitExchanges(rewards, 200221, 0);
        rewardsArea.Init(rewards, 200221);

        isOpening = true;

        completeTextLocalizedLabelUI.localizationKey = localizationKey;
        _soundManager.PlaySound("13", false);
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // Ignores input during the enter animation and after the first accepted click, so Hide is
        // requested only once.
        if (isOpening || isClosing)
        {
            return;
        }

        isClosing = true;
        
        // The HUD returns after a half-second delay instead of at once, while the popup's exit
        // plays.
        DOVirtual.DelayedCall(0.5f, () =>
        {
            _sceneResourceHolder.Hud.Show("EpisodeCompletePopup");
        });

        _popupManager.Hide<EpisodeCompletePopup>();
    }

    public void OnEnterAnimationFinish()
    {
        isOpening = false;
    }

    public override void PlayShowAnimation(Action callback = null)
    {
        // The callback is stored on the state behaviour so it runs when the enter state exits;
        // Update(0f) applies the first frame of the state at once.
        Animator.GetBehaviour<PopupEnterState>().StateExit = callback;
        Animator.Play("Popup_Enter");
        Animator.Update(0f);
    }

    public override void PlayHideAnimation(Action callback = null)
    {
        Animator.GetBehaviour<PopupExitState>().StateExit = callback;
        Animator.Play("Popup_Exit");
        Animator.Update(0f);
    }

    public override void OnOutsideClick()
    {
        // Outside clicks and Escape reuse the click path, so they get the same opening and closing
        // guards; the event data is not used.
        OnPointerClick(null);
    }

    public override void OnEscapePressed()
    {
        OnPointerClick(null);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        _characterManager.ShowCharacters("EpisodeCompletePopup");
        // The next quest is activated only when the popup is destroyed, after the close has
        // finished.
        _extendedQuestManager.ActivateNextQuest();
    }
}
