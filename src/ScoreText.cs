using System.Collections;
using TMPro;
using UnityEngine;

/// <summary>
/// A number on screen (coins, stars) that can count up or down to its new value.
/// </summary>
public class ScoreText : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI Text;
    [SerializeField] private float CountDuration = 0.5f;

    private int _value;
    private Coroutine _counting;

    public void SetValue(int value)
    {
        StopCounting();
        _value = value;
        Show(value);
    }

    /// <summary>
    /// Adds to the value; with animate the shown number runs to it over CountDuration seconds.
    /// </summary>
    public void AddValue(int amount, bool animate)
    {
        StopCounting();
        int from = _value;
        _value += amount;
        if (animate && isActiveAndEnabled && CountDuration > 0f)
        {
            _counting = StartCoroutine(Count(from, _value));
        }
        else
        {
            Show(_value);
        }
    }

    private IEnumerator Count(int from, int to)
    {
        float time = 0f;
        while (time < CountDuration)
        {
            time += Time.deltaTime;
            Show(Mathf.RoundToInt(Mathf.Lerp(from, to, time / CountDuration)));
            yield return null;
        }

        Show(to);
        _counting = null;
    }

    private void StopCounting()
    {
        if (_counting != null)
        {
            StopCoroutine(_counting);
            _counting = null;
        }
    }

    private void Show(int value)
    {
        if (Text != null)
        {
            Text.text = value.ToString();
        }
    }
}
