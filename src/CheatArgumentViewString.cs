/*
 * Text editor over a CheatArgumentString. Finished edits are stored unchanged with no parsing, and
 * RefreshView copies Key and Value back into the label and the field.
 */
using com.calnero.managers.cheatManager;
using UnityEngine;
using UnityEngine.UI;

public class CheatArgumentViewString : CheatArgumentViewInputField
{
    private CheatArgumentString _target;

    public void SetTarget(CheatArgumentString target)
    {
        _target = target;
        SetLabel(_target.Key);
        SetText(_target.Value);
    }

    protected override void OnTextChanged(string newValue)
    {
        if (_target == null)
        {
            return;
        }

        _target.Value = newValue;
    }

    public override void RefreshView()
    {
        SetLabel(_target.Key);
        SetText(_target.Value);
    }
}
