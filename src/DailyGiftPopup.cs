/*
 * Opens the daily gift. On start it claims the day's pack, commits its rewards and fills the
 * rewards area. Meanwhile the gift box flies in from the HUD gift button, and the HUD and
 * characters are hidden. Clicks, outside clicks and Escape share one handler that is ignored while
 * entering or closing. The first click opens the box, and a click after the one-second reveal
 * closes the popup.
 */
using System;
using DG.Tweening;
using Calnero.AssetBundles.ConditionalLoader;
using com.calnero.managers.exchangeManager;
using UnityEngine;
using UnityEngine.EventSystems;
using Zenject;

public class DailyGiftPopup : BasePopup, IPointerClickHandler
{
    [Inject]
    private DailyGiftManager _dailyGiftManager;
    [Inject]
    private ExchangeManager _exchangeManager;

    [Inject]
    private CharacterManager _characterManager;
    
    [Inject]
    private PopupManager _popupManager;

    [Inject]
    private LogManager _logManager;

    [Inject]
    private SceneResourceHolder _sceneResourceHolder;
    
    public RewardsArea rewardsArea;
    public Animator giftBoxAnimator;

    private RewardPack claimedPack;

    private bool isGiftOpened;
    private bool isGiftShown;
    private bool isOpening;
    private bool isClosing;
    
    private void Start()
    {
        RectTransform giftBoxRectTransform = giftBoxAnimator.GetComponent<RectTransform>();
        RectTransform moveRectTransform = _sceneResourceHolder.Hud.Hud.DailyGiftReadyButton.GetComponent<RectTransform>();

        Vector3 originalPosition = giftBoxRectTransform.transform.position;

        giftBoxRectTransform.transform.position = moveRectTransform.transform.position;
        giftBoxRectTransform.DOMove(originalPosition, 0.5f);
        
        _sceneResourceHolder.Hud.Hide("DailyGiftPopup");

        _characterManager.HideCharacters("DailyGiftPopup");

        // Rewards are committed here at start, before any click. When OnClaim returns null,
        // nothing is committed and the area stays empty.
        claimedPack = _dailyGiftManager.OnClaim();

        if (claimedPack != null)
        {
            _exchangeManager.CommitExchanges(claimedPack.Rewards, 200009, 0);
            rewardsArea.Init(claimedPack.Rewards, 200009);
        }

        // Clicks stay blocked until OnEnterAnimationFinish clears this flag.
        isOpening = true;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (isOpening || isClosing)
        {
            return;
        }

        if (isGiftOpened)
        {
            if (isGiftShown)
            {
                isClosing = true;
                // The HUD reappears half a second later, and the true argument makes that delay
                // ignore Time.timeScale.
                DOVirtual.DelayedCall(0.5f, (() => _sceneResourceHolder.Hud.Show("DailyGiftPopup")), true);
                _popupManager.Hide<DailyGiftPopup>();
            }
        }
        else
        {
            isGiftOpened = true;

            giftBoxAnimator.Play("GiftExit", -1, 0f);
            Animator.Play("GiftExit", -1, 0f);

            // The box animates for one second before a click can close the popup; this flag marks
            // that point.
            DOVirtual.DelayedCall(1, (() => isGiftShown = true), true);
        }
    }

    public void OnEnterAnimationFinish()
    {
        isOpening = false;
    }

    public override void PlayShowAnimation(Action callback = null)
    {
        // The callback runs when the animator leaves the enter state, and Update(0) applies the
        // state change in the same frame.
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
        OnPointerClick(null);
    }

    public override void OnEscapePressed()
    {
       OnPointerClick(null);
    }

    public override void OnClose()
    {
        base.OnClose();

        _characterManager.ShowCharacters("DailyGiftPopup");
    }
}
