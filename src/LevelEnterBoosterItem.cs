/*
 * Runs one booster button on the level-start screen as a small state machine (Enabled, Disabled,
 * Selected) mirrored into animator parameters. UpdateView picks the badge from that state, the
 * inventory amount and whether an unlimited period is active. OnButtonClick toggles selection,
 * opens the shop when the player has none, or floats an unlock-level hint for locked boosters.
 * RefreshAfterBuy counts the badge up to the new amount. SetType supplies the booster type every
 * other call reads; PreSelect may come before it.
 */
using System;
using com.calnero.managers.inventoryManager;
using DG.Tweening;
using Match3;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class LevelEnterBoosterItem : MonoBehaviour {
    [Inject]
    private InventoryManager inventoryManager;
    [Inject]
    private UnlockManager unlockManager;
    [Inject]
    private PopupManager popupManager;
    [Inject]
    private GameConfigurationManager gameConfigurationManager;
    [Inject]
    private UnlimitedTypeManager unlimitedTypeManager;
    [Inject] 
    private com.calnero.localization.LocalizationManager _localizationManager;

    public Animator buttonAnimator;
    public Animator amountAnimator;
    public Button button;
    public TextMeshProUGUI boosterCountText;
    public Image tutorialArrow;
    public RectTransform notUnlockedText;

    public GameObject timeArea;
    public SimpleTimeUI unlimitedRemainingTime;
    public Match3SoundComponent amountIncreaseSound;


    /// <summary>
    /// In tutorial mode an arrow bounces over the button until the first click in the Enabled
    /// state. That click fires the callback once and then clears it.
    /// </summary>
    private bool tutorialModeSet;
    private Action tutorialCompleteCallback;

    /// <summary>
    /// Cached by UpdateView; OnButtonClick uses it to choose between the shop and selection, and
    /// AnimateIncrease treats it as the old count.
    /// </summary>
    private int amount;
    /// <summary>
    /// Set by PreSelect so a later SetType skips the unlock check and keeps the Selected state.
    /// </summary>
    private bool preSelected;
    private LevelEnterBoosterItemState state;
    private BoosterType boosterType;
    /// <summary>
    /// Non-null while the locked hint is animating, which blocks a second hint from starting.
    /// </summary>
    private Sequence notUnlockedTextSequence;


    /// <summary>
    /// The names double as animator state names through state.ToString(). None is the default until
    /// ChangeState runs, and it sets all three state bools false.
    /// </summary>
    enum LevelEnterBoosterItemState {
        None, Selected, Enabled, Disabled
    }

    public void SetType(BoosterType boosterType) {
        this.boosterType = boosterType;

        if (!preSelected) {
            CheckState();
        }

        UpdateView();
        // Update(0) evaluates the animator at once, so the pose is applied this frame rather than
        // blending in later.
        buttonAnimator.Play(state.ToString(), -1, 0);
        buttonAnimator.Update(0);
    }

    public void SetTutorialMode(Action tutorialCompleteCallback) {
        tutorialModeSet = true;
        this.tutorialCompleteCallback = tutorialCompleteCallback;
        UpdateView();
    }

    public void RefreshAfterUnlimitedFinish() {
        // Re-applying the same state refreshes the unlimited and amount parameters.
        ChangeState(state);
        UpdateView();
        buttonAnimator.Play(state.ToString(), -1, 0);
        buttonAnimator.Update(0);
    }

    private void CheckState() {
        if (unlockManager.IsUnlocked(UnlockType.Booster, (int)boosterType)) {
            ChangeState(LevelEnterBoosterItemState.Enabled);
        } else {
            ChangeState(LevelEnterBoosterItemState.Disabled);
        }
    }

    private void ChangeState(LevelEnterBoosterItemState state) {
        this.state = state;
        buttonAnimator.SetBool("state-enabled", state == LevelEnterBoosterItemState.Enabled);
        buttonAnimator.SetBool("state-disabled", state == LevelEnterBoosterItemState.Disabled);
        buttonAnimator.SetBool("state-selected", state == LevelEnterBoosterItemState.Selected);
        buttonAnimator.SetBool("unlimited", unlimitedTypeManager.IsActive(boosterType.GetUnlimitedType()));
        buttonAnimator.SetInteger("amount", inventoryManager.GetValue(ExchangeType.Booster, (int)boosterType));
    }

    public void UpdateView() {
        // The looping arrow tween is killed before the view is rebuilt, so repeated calls do not
        // stack loops.
        tutorialArrow.GetComponent<RectTransform>().DOKill();
        tutorialArrow.gameObject.SetActive(false);

        amount = inventoryManager.GetValue(ExchangeType.Booster, (int)boosterType);

        if (!unlimitedTypeManager.IsActive(boosterType.GetUnlimitedType())) {
            timeArea.SetActive(false);

            if (state == LevelEnterBoosterItemState.Enabled) {
                // A zero count shows a plus badge; the tutorial arrow appears only when the player
                // actually owns some.
                if (amount == 0) {
                    amountAnimator.Play("ShowPlus", -1, 0);
                } else {
                    amountAnimator.Play("ShowAmount", -1, 0);
                    boosterCountText.text = amount.ToString();

                    if (tutorialModeSet) {
                        tutorialArrow.gameObject.SetActive(true);
                        // The arrow is reset to zero because the relative yoyo bounces 25 units
                        // down from its start, every 0.5 s, without end.
                        tutorialArrow.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
                        tutorialArrow.GetComponent<RectTransform>().DOAnchorPosY(-25, .5f).SetEase(Ease.Linear).SetRelative().SetLoops(-1, LoopType.Yoyo);
                    }
                }
            } else if (state == LevelEnterBoosterItemState.Selected) {
                amountAnimator.Play("ShowCheck", -1, 0);
            } else {
                amountAnimator.Play("HideAll", -1, 0);
            }
        } else {
            timeArea.SetActive(true);
            unlimitedRemainingTime.Set(unlimitedTypeManager.GetRemainingTime(boosterType.GetUnlimitedType()));
            amountAnimator.Play("HideAll", -1, 0);
        }
    }

    public void OnButtonClick() {
        // Clicks are ignored during an unlimited period.
        if (unlimitedTypeManager.IsActive(boosterType.GetUnlimitedType())) {
            return;
        }
        
        if (state == LevelEnterBoosterItemState.Enabled) {
            // With none owned, the shop opens and the state stays Enabled; the tutorial callback
            // still fires below.
            if (amount == 0) {
                var popup = popupManager.Show<BoosterShopPopup>();
                popup.Init(boosterType);
            } else {
                ChangeState(LevelEnterBoosterItemState.Selected);
            }

            if (tutorialCompleteCallback != null) {
                tutorialCompleteCallback();
                tutorialModeSet = false;
                tutorialCompleteCallback = null;
            }

            UpdateView();
        } else if (state == LevelEnterBoosterItemState.Selected) {
            ChangeState(LevelEnterBoosterItemState.Enabled);
            UpdateView();
        } else if (notUnlockedTextSequence == null) {
            // 50000 is used when the config has no unlock level for this booster.
            int level = gameConfigurationManager.GetIntConfiguration($"UnlockLevel.Booster.{boosterType.ToString()}", 50000);

            notUnlockedText.GetComponent<TextMeshProUGUI>().text = _localizationManager.GetLocalizedString($"ui.popup.levelenter.boosterUnlockAt.{boosterType.ToString()}", "Level", level.ToString());

            notUnlockedText.gameObject.SetActive(true);
            notUnlockedText.anchoredPosition = Vector2.zero;
            notUnlockedText.localScale = Vector3.one * 0.75f;
            notUnlockedText.GetComponent<TextMeshProUGUI>().color = new Color(1, 1, 1, 0);

            var showDuration = 0.5f;
            var hideDuration = 1f;
            // For 0.5 s the text rises 100 units, scales from 0.75 to 1 and fades in, all inserted
            // at time 0. The second move targets the same height, so it holds for 1 s before
            // OnComplete hides the text and allows a new hint.
            notUnlockedTextSequence = DOTween.Sequence()
                .Append(notUnlockedText.DOAnchorPosY(100, showDuration).SetEase(Ease.OutBack))
                .Insert(0, notUnlockedText.DOScale(Vector3.one, showDuration).SetEase(Ease.OutBack))
                .Insert(0, notUnlockedText.GetComponent<TextMeshProUGUI>().DOFade(1f, showDuration).SetEase(Ease.OutBack))
                .Append(notUnlockedText.DOAnchorPosY(100, hideDuration))
                .OnComplete(() => {
                    notUnlockedTextSequence = null;
                    notUnlockedText.gameObject.SetActive(false);
                });
        }
    }

    

    public bool IsSelected() {
        return state == LevelEnterBoosterItemState.Selected;
    }

    public void PreSelect() {
        ChangeState(LevelEnterBoosterItemState.Selected);
        preSelected = true;
        UpdateView();
    }

    public void RefreshAfterBuy() {
        ChangeState(state);
        // Stops any earlier count-up; that one already set amount to its target, so the new count
        // starts from there.
        StopAllCoroutines();
        StartCoroutine(AnimateIncrease());
    }

    /// <summary>
    /// From 2 to 5 it shows 2, then 3, 4 and 5 at 0.25 s intervals with a sound each, then rebuilds
    /// the view. Equal values do nothing.
    /// </summary>
    private System.Collections.IEnumerator AnimateIncrease() {
        int oldValue = amount;
        int newValue = inventoryManager.GetValue(ExchangeType.Booster, (int)boosterType);
        amount = newValue;
        if (oldValue != newValue) {
            amountAnimator.Play("ShowAmount", -1, 0);
            ChangeState(state);
            boosterCountText.text = oldValue.ToString();
            yield return new WaitForSeconds(0.25f);
            for (int i = oldValue + 1; i <= newValue; i++) {
                boosterCountText.text = i.ToString();
                amountIncreaseSound.PlayAudio();
                yield return new WaitForSeconds(0.25f);
            }
            UpdateView();
        }
    }
}
