/*
 * Mirrors a Slider's value in a Text label and lets other code subscribe to value changes through
 * AddListener.
 */
using System.Globalization;
using TMPro;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.Events;
using UnityEngine.UI;

public class LabeledSlider : MonoBehaviour
{
    public Slider Slider;
    public Text Value;

    void Start()
    {
        Value.text = Slider.value.ToString();
        Slider.onValueChanged.AddListener(v => { Value.text = v.ToString(CultureInfo.InvariantCulture); });
    }

    public void AddListener(UnityAction<float> listener)
    {
        Slider.onValueChanged.AddListener(listener);
    }
}
