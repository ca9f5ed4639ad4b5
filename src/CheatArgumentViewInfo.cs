/*
 * Read-only display of a CheatArgumentInfo. SetTarget and RefreshView copy its Key into the label
 * and its Value into the info text, and nothing is written back to the argument.
 */
using UnityEngine;
using UnityEngine.UI;
using DateTime = System.DateTime;

public class CheatArgumentViewInfo : MonoBehaviour, IArgumentView
{
    [SerializeField] private Text ArgumentLabel;
    [SerializeField] private Text ArgumentInfo;
    private CheatArgumentInfo _target;

    public void SetTarget(CheatArgumentInfo target)
    {
        _target = target;
        SetLabel(_target.Key);
        SetText(_target.Value);
    }

    public void SetText(string currentValue)
    {
        ArgumentInfo.text = currentValue;
    }

    public void SetLabel(string keyName)
    {
        ArgumentLabel.text = keyName;
    }

    public void RefreshView()
    {
        SetLabel(_target.Key);
        SetText(_target.Value);
    }
}
