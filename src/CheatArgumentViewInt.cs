/*
 * Integer editor over a CheatArgumentInt, built on the shared input-field view.
 */
using com.calnero.managers.cheatManager;
using UnityEngine;
using UnityEngine.UI;

public class CheatArgumentViewInt : CheatArgumentViewInputField
{
    private CheatArgumentInt _target;

    public void SetTarget(CheatArgumentInt target)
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

        // Text that cannot be parsed stores null: "42" stores 42, while "4.2" or "abc" store null,
        // which GetIntArgument then returns.
        int? value = null;

        if (int.TryParse(newValue, out var newFieldValue))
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
