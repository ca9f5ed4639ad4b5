/*
 * A reward popup in which a gift box flies in from the progress marker's position, and the rewards
 * are committed as soon as it starts. Init must run before Start, which uses the position and
 * rewards it sets. Clicks pass through three stages: they are ignored until the enter animation
 * ends, then the first click opens the gift, and once the gift has been shown for 1 s the next
 * click closes the popup. Outside clicks and Escape take the same path, passing null event data.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using DG.Tweening;
using Zenject;
using com.calnero.managers.exchangeManager;
using FluxCore.Adaptors;

public class TaskProgressRewardPopup : BasePopup, IPointerClickHandler
{
    [Inject] ExchangeManager _exchangeManager;
    [Inject] CharacterManager _characterManager;
    [Inject] PopupManager _popupManager;
    [Inject] LogManager _logManager;
    [Inject] SceneResourceHolder _sceneResourceHolder;

    public RewardsArea rewardsArea;
    public Animator giftBoxAnimator;

    private RewardPack claimedPack;
    private bool isGiftOpened;
    private bool isGiftShown;
    private bool isOpening;
    private bool isClosing;

    private List<ExchangeData> _rewards;
    private int _logReason;
    private Vector3 _giftPosition;

    public void Init(List<ExchangeData> rewards, int logReason, Vector3 giftPosition)
    {
        _rewards = rewards;
        _logReason = logReason;
        _giftPosition = giftPosition;
        rewardsArea.Init(_rewards, _logReason);
    }

    private void Start()
    {
        var giftBoxRect = giftBoxAnimator.GetComponent<RectTransform>();
        var target = giftBoxRect.transform.position;
        giftBoxRect.transform.position = _giftPosition;
        // The box starts at the marker's position and moves to its laid-out position over 0.5 s.
        giftBoxRect.DOMove(target, 0.5f);

        _sceneResourceHolder.Hud.Hide("TaskProgressRewardPopup");
        _characterManager.HideCharacters("TaskProgressRewardPopup");

        // The rewards are granted here, before the player opens the gift.
        _exchangeManager.CommitExchanges(_rewards, _logReason);
        rewardsArea.Init(_rewards, _logReason);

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
                // The HUD comes back 0.5 s after closing begins; the characters come back in
                // OnClose.
                DOVirtual.DelayedCall(0.5f, () => { _sceneResourceHolder.Hud.Show("TaskProgressRewardPopup"); });
                _popupManager.Hide<TaskProgressRewardPopup>();
            }
        }
        else
        {
            isGiftOpened = true;
            giftBoxAnimator.Play("GiftExit", -1, 0);
            Animator.Play("GiftExit", -1, 0);
            // Another click closes the popup only after this 1 s delay.
            DOVirtual.DelayedCall(1f, () => { isGiftShown = true; });
        }
    }

    /// <summary>
    /// Clears isOpening, so clicks are ignored until this runs.
    /// </summary>
    public void OnEnterAnimationFinish()
    {
        isOpening = false;
    }

    public override void PlayShowAnimation(Action callback = null)
    {
        // The callback runs when the enter state exits; Update(0) applies the new state at once.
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
        _characterManager.ShowCharacters("TaskProgressRewardPopup");
    }
}
