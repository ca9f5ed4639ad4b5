/*
 * Shows a player's progress toward the bronze, silver and gold thresholds of the weekly delivery
 * event. SetView reads the event info and score from the injected managers and drives the slider,
 * counter, marker positions and remaining time; it caches both for SetRewardObjects, so it must
 * run first. When animated, the counter steps up one unit at a time and each step passes through
 * CheckReach. That records the threshold hit, which callers read back through IsGiftReached,
 * GetReachedRank and GetReachedRT.
 */
using com.calnero.managers.inventoryManager;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class DeliveryEventArea : MonoBehaviour {
    [Inject]
    private WeeklyEventManager _weeklyEventManager;
    [Inject]
    private InventoryManager _inventoryManager;


    // UI
    public Slider slider;
    public RectTransform fillAreaTransform;
    public RectTransform bronzeRewardTransform;
    public RectTransform silverRewardTransform;
    public TextMeshProUGUI bronzeRewardAmountText;
    public TextMeshProUGUI silverRewardAmountText;
    public TextMeshProUGUI goldRewardAmountText;
    public TextMeshProUGUI currentAmountText;
    public GameObject bronzeRewardObj;
    public GameObject silverRewardObj;
    public GameObject goldRewardObj;
    public GameObject bronzeTick;
    public GameObject silverTick;
    public GameObject goldTick;
    public bool isHorizontal;
    public SimpleTimeUI time;

    public Animator sliderEffectAnimator;
    public Animator bronzeRewardAnimator;
    public Animator silverRewardAnimator;
    public Animator goldRewardAnimator;
    public Animator packageAnimator;


    /// <summary>
    /// Rank -1 means no threshold has been hit; 1, 2 and 3 are bronze, silver and gold. reachedRT
    /// stays null until CheckReach matches, and both keep their last value across later SetView
    /// calls.
    /// </summary>
    private int reachedRank = -1;
    private RectTransform reachedRT;

    private WeeklyEventInfo eventInfo;
    /// <summary>
    /// Score cached by SetView; SetRewardObjects compares it against each threshold.
    /// </summary>
    private int currentValue;

    public void SetView(bool animate) {
        eventInfo = _weeklyEventManager.GetEventInfo(WeeklyEventType.DeliveryEvent);

        bronzeRewardAmountText.text = eventInfo.bronzeRewardAt.ToString();
        silverRewardAmountText.text = eventInfo.silverRewardAt.ToString();
        goldRewardAmountText.text = eventInfo.goldRewardAt.ToString();

        currentValue = _inventoryManager.GetValue(ExchangeType.Currency, eventInfo.scoreType);

        if (animate) {
            float animateDuration = 1f;
            if (currentAmountText != null) {
                // From currentAmountText
                int fromValue = int.Parse(currentAmountText.text);
                var sequence = DOTween.Sequence();

                // When the score has not risen above the displayed value, no steps are added and
                // CheckReach is never called.
                for (int i = fromValue; i < currentValue; i++) {
                    // Each closure gets its own copy of the value, because the for-loop variable i
                    // is a single variable shared by every iteration.
                    int targetValue = i + 1;
                    // The per-step delay is the total duration split over the steps: from 3 to 7
                    // it is 1 / 4 = 0.25.
                    sequence.Append(TweenSettingsExtensions.SetSpeedBased(DOVirtual.DelayedCall(animateDuration / (currentValue - fromValue), () => {
                        currentAmountText.text = targetValue.ToString();
                        currentAmountText.gameObject.SetActive(targetValue > 0 && targetValue < eventInfo.goldRewardAt);
                        // Checked on every step because CheckReach matches exact values only; if
                        // several thresholds are passed, the highest overwrites the others.
                        CheckReach(targetValue);
                    }), true));
                }   // for
            } else {
                // Without a counter, only a threshold exactly equal to the final score is
                // recorded.
                CheckReach(currentValue);
            }

            // The float cast avoids integer division: a score of 30 with gold at 60 gives 0.5, not
            // 0.
            var targetValue2 = (float)currentValue / eventInfo.goldRewardAt;
            slider.DOValue(targetValue2, animateDuration);
            // The fill object is turned off when the target is 0.
            slider.fillRect.gameObject.SetActive(targetValue2 > 0);

            sliderEffectAnimator.Play("Rise", -1, 0f);
        } else {
            if (currentAmountText != null) {
                currentAmountText.gameObject.SetActive(currentValue > 0 && currentValue < eventInfo.goldRewardAt);
                currentAmountText.text = currentValue.ToString();
            }

            // The instant path updates the reward icons without playing any Tick animation.
            SetRewardObjects(false);

            slider.value = (float)currentValue / eventInfo.goldRewardAt;
            slider.fillRect.gameObject.SetActive(slider.value > 0);
        }

        // Markers sit at threshold / gold times the fill length: bronze 10, gold 40 and a width of
        // 400 put bronze at 100. The gold marker is not moved here.
        if (isHorizontal) {
            float width = fillAreaTransform.rect.width;

            bronzeRewardTransform.anchoredPosition = new Vector2(eventInfo.bronzeRewardAt / (float)eventInfo.goldRewardAt * width, 0f);
            silverRewardTransform.anchoredPosition = new Vector2(eventInfo.silverRewardAt / (float)eventInfo.goldRewardAt * width, 0f);
        } else {
            float height = fillAreaTransform.rect.height;

            bronzeRewardTransform.anchoredPosition = new Vector2(bronzeRewardTransform.anchoredPosition.x, eventInfo.bronzeRewardAt / (float)eventInfo.goldRewardAt * height);
            silverRewardTransform.anchoredPosition = new Vector2(silverRewardTransform.anchoredPosition.x, eventInfo.silverRewardAt / (float)eventInfo.goldRewardAt * height);
        }

        time.Set((int)_weeklyEventManager.GetRemainingTime(WeeklyEventType.DeliveryEvent));
    }

    /// <summary>
    /// For each tier, the icon and amount show while below the threshold and the tick shows once it
    /// is reached. The tick's previous state is captured first, so Tick plays only when animate is
    /// true and the tick has just turned on. Otherwise the animator is left disabled.
    /// </summary>
    public void SetRewardObjects(bool animate) {
        bronzeRewardObj.SetActive(eventInfo.bronzeRewardAt > currentValue);
        bronzeRewardAmountText.gameObject.SetActive(eventInfo.bronzeRewardAt > currentValue);
        bool tick = bronzeTick.activeSelf;
        bronzeTick.SetActive(eventInfo.bronzeRewardAt <= currentValue);
        if (bronzeRewardAnimator != null) {
            bronzeRewardAnimator.enabled = false;
            if (bronzeTick.activeSelf && animate && !tick) {
                bronzeRewardAnimator.enabled = true;
                bronzeRewardAnimator.Play("Tick", -1, 0f);
            }
        }

        silverRewardObj.SetActive(eventInfo.silverRewardAt > currentValue);
        silverRewardAmountText.gameObject.SetActive(eventInfo.silverRewardAt > currentValue);
        tick = silverTick.activeSelf;
        silverTick.SetActive(eventInfo.silverRewardAt <= currentValue);
        if (silverRewardAnimator != null) {
            silverRewardAnimator.enabled = false;
            if (silverTick.activeSelf && animate && !tick) {
                silverRewardAnimator.enabled = true;
                silverRewardAnimator.Play("Tick", -1, 0f);
            }
        }

        goldRewardObj.SetActive(eventInfo.goldRewardAt > currentValue);
        goldRewardAmountText.gameObject.SetActive(eventInfo.goldRewardAt > currentValue);
        tick = goldTick.activeSelf;
        goldTick.SetActive(eventInfo.goldRewardAt <= currentValue);
        if (goldRewardAnimator != null) {
            goldRewardAnimator.enabled = false;
            if (goldTick.activeSelf && animate && !tick) {
                goldRewardAnimator.enabled = true;
                goldRewardAnimator.Play("Tick", -1, 0f);
            }
        }
    }

    public void AnimatePackage() {
        packageAnimator.Play("Package", -1, 0f);
    }

    /// <summary>
    /// Tiers are tested in order, so if two thresholds are equal, the higher rank wins.
    /// </summary>
    private void CheckReach(int value) {
        if (eventInfo.bronzeRewardAt == value) {
            reachedRank = 1;
            reachedRT = bronzeRewardObj.GetComponent<RectTransform>();
        }

        if (eventInfo.silverRewardAt == value) {
            reachedRank = 2;
            reachedRT = silverRewardObj.GetComponent<RectTransform>();
        }

        if (eventInfo.goldRewardAt == value) {
            reachedRank = 3;
            reachedRT = goldRewardObj.GetComponent<RectTransform>();
        }
    }

    /// <summary>
    /// The animator is re-enabled first because SetRewardObjects may have disabled it; ranks other
    /// than 1 to 3 do nothing.
    /// </summary>
    public void AnimateRewardReady(int rank) {
        switch (rank) {
            case 1:
                bronzeRewardAnimator.enabled = true;
                bronzeRewardAnimator.Play("Ready", -1, 0f);
                break;
            case 2:
                silverRewardAnimator.enabled = true;
                silverRewardAnimator.Play("Ready", -1, 0f);
                break;
            case 3:
                goldRewardAnimator.enabled = true;
                goldRewardAnimator.Play("Ready", -1, 0f);
                break;
        }
    }

    public bool IsGiftReached() {
        return reachedRT != null;
    }

    public int GetReachedRank() {
        return reachedRank;
    }

    public RectTransform GetReachedRT() {
        return reachedRT;
    }
}
