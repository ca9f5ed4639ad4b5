/*
 * A segmented progress bar showing completed steps out of the total. Init builds the divider marks
 * and sets the value immediately. IncreaseValue tweens one step forward, then applies the final
 * visuals.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using TMPro;

public class TaskItemSlider : MonoBehaviour
{
    [SerializeField] Sprite FillSpriteLeft;
    [SerializeField] Sprite FillSpriteCenter;
    [SerializeField] Slider Slider;
    [SerializeField] Image Fill;
    [SerializeField] Image DividerTemplate;
    [SerializeField] TextMeshProUGUI RatioText;
    private int _maxValue;
    private int _value;

    /// <summary>
    /// Editor context-menu helpers: each cancels earlier invokes, sets a start state, then calls
    /// IncreaseValue every 3 s.
    /// </summary>
    [ContextMenu("Test3")]
    private void Test3()
    {
        CancelInvoke();
        Init(1, 3);
        InvokeRepeating("IncreaseValue", 3, 3);
    }

    [ContextMenu("Test2")]
    private void Test2()
    {
        CancelInvoke();
        Init(0, 2);
        InvokeRepeating("IncreaseValue", 3, 3);
    }

	public void Init(int value, int maxValue)
	{
        _maxValue = maxValue;
		_value = value;
        SetDividers();
        SetVisualState();
	}

    public void SetValue(int value)
    {
        _value = value;
        SetVisualState();
    }

    /// <summary>
    /// The ratio text updates at once, while the bar tweens over 0.3 s; the fill sprite is updated
    /// only when the tween completes.
    /// </summary>
    public void IncreaseValue()
    {
        ++_value;
        RatioText.text = string.Format("{0}/{1}", _value, _maxValue);
        var tweener = Slider.DOValue(_value, 0.3f);
        tweener.OnComplete(() => { SetVisualState(); });
    }

    private void SetDividers()
    {
        Slider.maxValue = _maxValue;
        // Each divider is placed at the parent's width divided by maxValue. A width of 300 with 3
        // steps gives 2 dividers, at 100 and 200.
        float width = ((DividerTemplate.transform.parent as RectTransform).rect.width) / _maxValue;
        for (int i = 0; i < _maxValue - 1; ++i)
        {
            var divider = Instantiate(DividerTemplate, DividerTemplate.transform.parent, false);
            divider.rectTransform.localPosition = new Vector3((i + 1) * width, 0, 0);
            divider.gameObject.SetActive(true);
        }
    }

    private void SetVisualState()
    {
        // The fill sprite changes only when the bar is full; it is never switched back here.
        if (_maxValue == _value)
        {
            Fill.sprite = FillSpriteCenter;
        }
        Slider.value = _value;
        RatioText.text = string.Format("{0}/{1}", _value, _maxValue);
    }
}
