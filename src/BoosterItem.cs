/*
 * Shows one booster slot. It reads the booster count from the inventory and the unlock state, then
 * shows exactly one of three buttons (enabled, disabled, selected) with either a count or a plus
 * badge. A click on the enabled button opens the booster shop when the count is zero and otherwise
 * toggles selection. For the two hammer types that toggle depends on the match-3 tutorial, the
 * user-action lock and the other hammer not being selected. Each click handler ends with
 * UpdateView, so the view is always redrawn from isSelected and amount.
 */
using com.calnero.managers.inventoryManager;
using DG.Tweening;
using Match3;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Zenject;

public class BoosterItem : MonoBehaviour
{
    [Inject] private InventoryManager inventoryManager;
    [Inject] private UnlockManager unlockManager;
    [Inject] private PopupManager popupManager;

    public Button enabledButton;
    public Button disabledButton;
    public Button selectedButton;
    public Text boosterCountText;
    public GameObject countObj;
    public GameObject plusObj;
    public Image tutorialArrow;
    public Match3SoundComponent amountIncreaseSound;

    /// <summary>
    /// Cached inventory count, refreshed by UpdateView and AnimateIncrease; OnEnabledButtonClick
    /// reads it to choose between the shop and selection.
    /// </summary>
    private int amount;
    private bool isSelected = false;
    private bool tutorialModeSet = false;

    /// <summary>
    /// One-shot callback set by SetTutorialMode; the next enabled-button click that does not return
    /// early invokes it and then clears it along with tutorialModeSet.
    /// </summary>
    private System.Action tutorialCompleteCallback;
    private BoosterType boosterType;

    public void SetType(BoosterType boosterType)
    {
        this.boosterType = boosterType;

        UpdateView();
    }

    public void SetTutorialMode(System.Action tutorialCompleteCallback)
    {
        tutorialModeSet = true;
        this.tutorialCompleteCallback = tutorialCompleteCallback;

        UpdateView();
    }

    public void UpdateView()
    {
        // All three buttons are hidden first so that the branches below activate exactly one of
        // them: disabled when locked, enabled when the count is zero or not selected, selected
        // otherwise.
        enabledButton.gameObject.SetActive(false);
        disabledButton.gameObject.SetActive(false);
        selectedButton.gameObject.SetActive(false);

        if (tutorialArrow != null)
        {
            // Killing the tween before hiding stops repeated UpdateView calls from stacking
            // endless arrow loops.
            tutorialArrow.GetComponent<RectTransform>().DOKill();
            tutorialArrow.gameObject.SetActive(false);
        }

        amount = inventoryManager.GetValue(ExchangeType.Booster, (int)boosterType);

        if (unlockManager.IsUnlocked(UnlockType.Booster, (int)boosterType))
        {
            // With zero boosters the plus badge and the enabled button show regardless of
            // isSelected, so a click leads to the shop path.
            if (amount == 0)
            {
                // buy more booster
                countObj.SetActive(false);
                plusObj.SetActive(true);

                enabledButton.gameObject.SetActive(true);
            }
            else
            {
                countObj.SetActive(true);
                plusObj.SetActive(false);

                boosterCountText.text = amount.ToString();

                if (isSelected)
                {
                    selectedButton.gameObject.SetActive(true);
                }
                else
                {
                    enabledButton.gameObject.SetActive(true);

                    if (tutorialModeSet)
                    {
                        // animate hand
                        tutorialArrow.gameObject.SetActive(true);

                        tutorialArrow.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
                        // The arrow moves 25 units down relative to zero over 0.5s and back,
                        // looping forever (-1, Yoyo) until DOKill runs on the next UpdateView.
                        tutorialArrow.GetComponent<RectTransform>().DOAnchorPosY(-25f, 0.5f).SetEase(Ease.Linear).SetRelative().SetLoops(-1, LoopType.Yoyo);
                    }
                }
            }
        }
        else
        {
            disabledButton.gameObject.SetActive(true);
        }
    }

    public void OnEnabledButtonClick()
    {
        if (amount == 0)
        {
            if (boosterType == BoosterType.Hammer || boosterType == BoosterType.RainbowHammer)
            {
                // Hammer types do not open the shop while a tutorial is active or user actions are
                // locked; this return also skips the tutorial callback and the redraw.
                if (Match3TutorialManager.Instance.HasTutorial() || StateManager.Instance.IsUserActionsLocked())
                {
                    // item is not clickable
                    return;
                }
            }
            // show store
            isSelected = false;

            var popup = popupManager.Show<BoosterShopPopup>();
            popup.Init(boosterType);

            // Inside the match-3 scene, board input is locked while the shop popup is open; the
            // scene is matched by its literal name.
            if (SceneManager.GetActiveScene().name == "Match3Scene")
            {
                StateManager.Instance.LockUserActions();
            }
        }
        else
        {
            if (boosterType == BoosterType.Hammer)
            {
                if (!Match3TutorialManager.Instance.HasTutorial())
                {
                    ToggleSelection();
                }
                else
                {
                    // During a tutorial a hammer toggles only when the tutorial allows selection,
                    // and only then is the tutorial told to advance.
                    if (Match3TutorialManager.Instance.IsBoosterSelectionAllowed())
                    {
                        ToggleSelection();
                        Match3TutorialManager.Instance.SendHammerSelectionAction(); // next tutorial step
                    }
                }
            }
            else if (boosterType == BoosterType.RainbowHammer)
            {
                if (!Match3TutorialManager.Instance.HasTutorial())
                {
                    ToggleSelection();
                }
                else
                {
                    if (Match3TutorialManager.Instance.IsBoosterSelectionAllowed())
                    {
                        ToggleSelection();
                        Match3TutorialManager.Instance.SendRainbowHammerSelectionAction(); // next tutorial step
                    }
                }
            }
            else
            {
                ToggleSelection();
            }
        }

        // Runs after both the shop path and the selection path, so the tutorial step completes on
        // the first effective click either way.
        if (tutorialCompleteCallback != null)
        {
            tutorialCompleteCallback();

            tutorialModeSet = false;
            tutorialCompleteCallback = null;
        }

        UpdateView();
    }

    public void OnDisabledButtonClick()
    {
        isSelected = false;
        UpdateView();
    }

    public void OnSelectedButtonClick()
    {
        // Hammer types cannot be deselected from the selected button while a tutorial is active.
        if (boosterType == BoosterType.Hammer)
        {
            if (!Match3TutorialManager.Instance.HasTutorial())
            {
                ToggleSelection();
            }
        }
        else if (boosterType == BoosterType.RainbowHammer)
        {
            if (!Match3TutorialManager.Instance.HasTutorial())
            {
                ToggleSelection();
            }
        }
        else
        {
            ToggleSelection();
        }

        UpdateView();
    }

    /// <summary>
    /// A hammer flips only when the tutorial allows selection, the other hammer is not selected and
    /// user actions are unlocked, and the new state is mirrored into BoosterManager. Other booster
    /// types flip only the local flag.
    /// </summary>
    private void ToggleSelection()
    {
        if (boosterType == BoosterType.Hammer && Match3TutorialManager.Instance.IsBoosterSelectionAllowed())
        {
            if (!BoosterManager.Instance.IsRainbowHammerSelected() && !StateManager.Instance.IsUserActionsLocked())
            {
                isSelected = !isSelected;
                BoosterManager.Instance.SetHammerSelection(isSelected);
            }
        }
        else if (boosterType == BoosterType.RainbowHammer && Match3TutorialManager.Instance.IsBoosterSelectionAllowed())
        {
            if (!BoosterManager.Instance.IsHammerSelected() && !StateManager.Instance.IsUserActionsLocked())
            {
                isSelected = !isSelected;
                BoosterManager.Instance.SetRainbowHammerSelection(isSelected);
            }
        }
        else
        {
            isSelected = !isSelected;
        }
    }

    public bool IsSelected()
    {
        return isSelected;
    }

    public void ResetView()
    {
        isSelected = false;
        UpdateView();
    }

    /// <summary>
    /// Sets the flag without redrawing; the view changes on the next UpdateView.
    /// </summary>
    public void PreSelect()
    {
        isSelected = true;
    }

    // when store buys new booster
    public void RefreshAfterBuy()
    {
        isSelected = false; // refresh new count
        // Stops a running counter animation so that two coroutines never write the count text at
        // the same time.
        StopAllCoroutines();
        StartCoroutine(AnimateIncrease());
    }

    /// <summary>
    /// Example: if the count goes from 2 to 5, the text shows 2, then 3, 4 and 5 at 0.25s steps
    /// with a sound on each, then UpdateView redraws. If the count is unchanged, nothing is
    /// redrawn.
    /// </summary>
    private IEnumerator AnimateIncrease()
    {
        // update amount and animate increment of counter
        int oldValue =  amount;
        int newValue = inventoryManager.GetValue(ExchangeType.Booster, (int)boosterType);

        // amount is updated before the animation, so a click during it already sees the new count.
        amount = newValue;

        if (oldValue != newValue)
        {
            countObj.SetActive(true);
            plusObj.SetActive(false);
            enabledButton.gameObject.SetActive(true);

            boosterCountText.text = oldValue.ToString();
            yield return new WaitForSeconds(0.25f);

            for (int i = oldValue + 1; i <= newValue; i++)
            {
                boosterCountText.text = i.ToString();
                amountIncreaseSound.PlayAudio();
                yield return new WaitForSeconds(0.25f);
            }

            UpdateView();
        }
    }
}
