/*
 * Shows a CheatArgumentButton as a labelled button whose click invokes the argument's Callback;
 * RefreshView rebinds the button so a replaced callback takes effect.
 */
using System;
using com.calnero.managers.cheatManager;
using UnityEngine;
using UnityEngine.UI;

public class CheatArgumentViewButton : MonoBehaviour, IArgumentView
{
    [SerializeField] private Text ArgumentLabel;
    [SerializeField] private Button ArgumentButton;
    private CheatArgumentButton _target;

    public void SetTarget(CheatArgumentButton target)
    {
        _target = target;

        SetLabel(_target.Key);
        SetButtonCallback(_target.Callback);
    }

    public void SetLabel(string keyName)
    {
        ArgumentLabel.text = keyName;
    }

    public void SetButtonCallback(Action callback)
    {
        // Old listeners are removed first, so repeated refreshes leave exactly one callback. A
        // null callback leaves the button with no action.
        ArgumentButton.onClick.RemoveAllListeners();
        if (callback != null)
        {
            ArgumentButton.onClick.AddListener(() =>
            {
                callback.Invoke();
            });
        }
    }

    public void RefreshView()
    {
        SetLabel(_target.Key);
        SetButtonCallback(_target.Callback);
    }
}
