using com.calnero.managers.exchangeManager;
using com.calnero.managers.inventoryManager;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

/// <summary>
/// The orange event's progress bar in the level popups: oranges collected against the bronze,
/// silver and gold thresholds (gold fills the bar), each tier showing its amount until reached and
/// a tick after. Remembers the highest tier reached while counting up, for the gift that follows.
/// </summary>
public class OrangeEventArea : MonoBehaviour
{
    [Inject] private WeeklyEventManager _weeklyEventManager;
    [Inject] private InventoryManager _inventoryManager;

    public Slider slider;
    public RectTransform fillAreaTransform;
    public RectTransform[] tierTransforms = new RectTransform[3];
    public TextMeshProUGUI[] tierAmountTexts = new TextMeshProUGUI[3];
    public GameObject[] tierObjects = new GameObject[3];
    public GameObject[] tierTicks = new GameObject[3];
    public Animator[] tierAnimators = new Animator[3];
    public TextMeshProUGUI currentAmountText;
    public Animator fillAnimator;
    public Animator packageAnimator;

    private WeeklyEventInfo _eventInfo;
    private int _currentValue;
    private int _reachedRank = -1;
    private RectTransform _reachedRT;

    /// <summary>
    /// With animate, the counter steps up one by one from the number shown to the current amount
    /// within a second, and the bar slides there.
    /// </summary>
    public void SetView(bool animate = false)
    {
        _eventInfo = _weeklyEventManager.GetEventInfo(WeeklyEventType.OrangeEvent);
        var thresholds = Thresholds();
        for (int i = 0; i < 3; i++)
        {
            if (tierAmountTexts[i] != null) tierAmountTexts[i].text = thresholds[i].ToString();
        }

        _currentValue = _inventoryManager.GetValue(ExchangeType.SoftCurrency, ScoreType.Orange);
        float fill = _eventInfo.goldRewardAt > 0 ? (float)_currentValue / _eventInfo.goldRewardAt : 0f;

        if (animate)
        {
            int from;
            if (currentAmountText == null || !int.TryParse(currentAmountText.text, out from))
            {
                from = _currentValue;
                CheckReach(_currentValue);
            }

            var sequence = DOTween.Sequence();
            for (int i = from; i < _currentValue; i++)
            {
                int value = i + 1;
                sequence.Append(DOVirtual.DelayedCall(1f / (_currentValue - from), () =>
                {
                    ShowAmount(value);
                    CheckReach(value);
                }));
            }

            if (slider != null) slider.DOValue(fill, 1f);
        }
        else
        {
            ShowAmount(_currentValue);
            SetRewardObjects(false);
            if (slider != null) slider.value = fill;
        }

        if (slider != null && slider.fillRect != null)
        {
            slider.fillRect.gameObject.SetActive(fill > 0);
        }

        if (fillAreaTransform != null && _eventInfo.goldRewardAt > 0)
        {
            float width = fillAreaTransform.rect.width;
            for (int i = 0; i < 2; i++)
            {
                if (tierTransforms[i] != null)
                {
                    tierTransforms[i].anchoredPosition = new Vector2(thresholds[i] / (float)_eventInfo.goldRewardAt * width, 0f);
                }
            }
        }
    }

    /// <summary>
    /// Each tier shows its amount until reached, then its tick; with animate a tick that just
    /// appeared plays "Tick".
    /// </summary>
    public void SetRewardObjects(bool animate)
    {
        var thresholds = Thresholds();
        for (int i = 0; i < 3; i++)
        {
            bool reached = thresholds[i] <= _currentValue;
            bool wasTicked = tierTicks[i] != null && tierTicks[i].activeSelf;
            if (tierObjects[i] != null) tierObjects[i].SetActive(!reached);
            if (tierAmountTexts[i] != null) tierAmountTexts[i].gameObject.SetActive(!reached);
            if (tierTicks[i] != null) tierTicks[i].SetActive(reached);
            if (animate && reached && !wasTicked && tierAnimators[i] != null)
            {
                tierAnimators[i].Play("Tick", -1, 0f);
            }
        }
    }

    public void AnimateRewardReady(int rank)
    {
        if (rank >= 1 && rank <= 3 && tierAnimators[rank - 1] != null)
        {
            tierAnimators[rank - 1].Play("Ready", -1, 0f);
        }
    }

    public void AnimatePackage()
    {
        if (packageAnimator != null) packageAnimator.Play("Package", -1, 0f);
    }

    public void AnimateFillEnter()
    {
        if (fillAnimator != null) fillAnimator.Play("FillEnter", -1, 0f);
    }

    public void AnimateFillExit()
    {
        if (fillAnimator != null) fillAnimator.Play("FillExit", -1, 0f);
    }

    public bool IsGiftReached()
    {
        return _reachedRT != null;
    }

    public int GetReachedRank()
    {
        return _reachedRank;
    }

    public RectTransform GetReachedRT()
    {
        return _reachedRT;
    }

    private int[] Thresholds()
    {
        return new[] { _eventInfo.bronzeRewardAt, _eventInfo.silverRewardAt, _eventInfo.goldRewardAt };
    }

    private void ShowAmount(int value)
    {
        if (currentAmountText == null) return;
        currentAmountText.text = value.ToString();
        currentAmountText.gameObject.SetActive(value > 0 && value < _eventInfo.goldRewardAt);
    }

    /// <summary>
    /// A tier counts as reached when the count passes exactly over its threshold; the highest wins.
    /// </summary>
    private void CheckReach(int value)
    {
        var thresholds = Thresholds();
        for (int i = 0; i < 3; i++)
        {
            if (thresholds[i] == value && tierObjects[i] != null)
            {
                _reachedRank = i + 1;
                _reachedRT = tierObjects[i].GetComponent<RectTransform>();
            }
        }
    }
}
