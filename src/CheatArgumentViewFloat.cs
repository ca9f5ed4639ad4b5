/*
 * Float editor over a CheatArgumentFloat, built on the shared input-field view.
 */
using com.calnero.managers.cheatManager;
using UnityEngine;

public class CheatArgumentViewFloat : CheatArgumentViewInputField
{
    private CheatArgumentFloat _target;

    public void SetTarget(CheatArgumentFloat target)
    {
        _target = target;
        SetLabel(_target.Key);
        SetText(_target.Value.ToString());
    }

    protected override void OnTextChanged(string newValue)
    {
        if (_target == null)
        {
            return;
        }

        // Text that float.TryParse rejects stores null and does not keep the old value: "2.5"
        // stores 2.5, while "x" stores null. Parsing follows the current culture.
        float? value = null;

        if (float.TryParse(newValue, out var newFieldValue))
        {
            value = newFieldValue;
        }

        _target.Value = value;
    }

    public override void RefreshView()
    {
        SetLabel(_target.Key);
        SetText(_target.Value.ToString());
    }
}
