/*
 * Presents a tournament reward as a gift box that the player taps open and then taps away. Init
 * must run before Start and supplies the rank, the on-screen gift the box flies from, and the
 * rewards. Start picks and animates the box, hides the HUD and characters, and grants the rewards
 * at once. Clicks, outside clicks and Escape then step through opening and closing. The isOpening
 * and isClosing flags drop input during the enter animation and after closing has begun.
 */
using System;
using com.calnero.managers.exchangeManager;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using Zenject;

public class TournamentRewardPopup : BasePopup, IPointerClickHandler
{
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

    [Inject]
    private SignalBus _signalBus;

    public RewardsArea rewardsArea;

    public Animator normalGiftBoxAnimator;
    public Animator bronzeGiftBoxAnimator;
    public Animator silverGiftBoxAnimator;
    public Animator goldGiftBoxAnimator;

    /// <summary>
    /// isGiftOpened marks the first tap. isGiftShown becomes true one second later, and only then
    /// can a tap close the popup.
    /// </summary>
    private bool isGiftOpened;
    private bool isGiftShown;

    private bool isOpening;
    private bool isClosing;

    private int rank;
    private Animator selectedGiftBoxAnimator;
    private RectTransform originalGiftObjectRT;
    private RewardPack rewardPack;

    public void Init(int rank, RectTransform giftObject, RewardPack rewardPack)
    {
        this.rank = rank;
        originalGiftObjectRT = giftObject;
        this.rewardPack = rewardPack;
    }

    void Start()
    {
        // For any rank from 1 upward exactly one box is active: 1 gold, 2 silver, 3 bronze, above
        // 3 normal.
        goldGiftBoxAnimator.gameObject.SetActive(rank == 1);
        silverGiftBoxAnimator.gameObject.SetActive(rank == 2);
        bronzeGiftBoxAnimator.gameObject.SetActive(rank == 3);
        normalGiftBoxAnimator.gameObject.SetActive(rank > 3);

        switch (rank)
        {
            case 1:
                selectedGiftBoxAnimator = goldGiftBoxAnimator;
                break;
            case 2:
                selectedGiftBoxAnimator = silverGiftBoxAnimator;
                break;
            case 3:
                selectedGiftBoxAnimator = bronzeGiftBoxAnimator;
                break;
            default:
                selectedGiftBoxAnimator = normalGiftBoxAnimator;
                break;
        }

        RectTransform giftBoxRT = selectedGiftBoxAnimator.GetComponent<RectTransform>();

        // The box starts on top of the source gift and glides back to its layout position over 0.5
        // s.
        Vector3 giftBoxRectTransformPosition = giftBoxRT.transform.position;
        giftBoxRT.transform.position = originalGiftObjectRT.transform.position;
        giftBoxRT.transform.DOMove(giftBoxRectTransformPosition, 0.5f);

        // The same key is passed again when the HUD and characters are shown on close.
        _sceneResourceHolder.Hud.Hide("TournamentRewardPopup");
        _characterManager.HideCharacters("TournamentRewardPopup");

        if (rewardPack != null)
        {
            // Rewards are committed when the popup starts, before the box is opened. A null pack
            // skips both granting and display.
            _exchangeManager.CommitExchanges(rewardPack.Rewards, 200547);
            rewardsArea.Init(rewardPack.Rewards, 200547);
        }
        
        isOpening = true;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (isOpening || isClosing)
        {
            return;
        }

        // A tap during the one-second wait after opening matches neither branch and is ignored.
        if (isGiftOpened == false)
        {
            isGiftOpened = true;

            selectedGiftBoxAnimator.Play("GiftExit", -1, 0f);
            
            // This is the popup's own Animator member, played alongside the box's exit.
            Animator.Play("GiftExit", -1, 0f);

            DOVirtual.DelayedCall(1f, () => { isGiftShown = true; });
        }
        else if (isGiftShown == true)
        {
            isClosing = true;

            // The HUD reappears half a second after the hide starts, while the characters come
            // back separately in OnClose.
            DOVirtual.DelayedCall(0.5f, () => { _sceneResourceHolder.Hud.Show("TournamentRewardPopup"); });

            _popupManager.Hide<TournamentRewardPopup>();
        }
    }

    public void OnEnterAnimationFinish()
    {
        // Until this is called, every click is dropped by the isOpening guard.
        isOpening = false;
    }

    public override void PlayShowAnimation(Action callback = null)
    {
        // The callback is attached to the state behaviour before the state plays, and Update(0f)
        // applies the new state in this same frame.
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
        // eventData is not read, so outside clicks and Escape share the tap logic by passing null.
        OnPointerClick(null);
    }

    public override void OnEscapePressed()
    {
        OnPointerClick(null);
    }

    public override void OnClose()
    {
        base.OnClose();
        
        _characterManager.ShowCharacters("TournamentRewardPopup");
    }
}
