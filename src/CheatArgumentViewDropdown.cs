/*
 * Shows a CheatArgumentDropdown's options and writes the chosen index back to its Selected field.
 * SetTarget selects Default, while RefreshView rebuilds the options and reselects Selected.
 */
using System.Collections.Generic;
using com.calnero.managers.cheatManager;
using UnityEngine;
using UnityEngine.UI;

public class CheatArgumentViewDropdown : MonoBehaviour, IArgumentView
{
    [SerializeField] private Text ArgumentLabel;
    [SerializeField] private Dropdown ArgumentDropdown;

    private CheatArgumentDropdown _targetData;

    protected void Start()
    {
        ArgumentDropdown.onValueChanged.AddListener(DropdownValueChanged);
    }

    private void DropdownValueChanged(int newIndex)
    {
        if (_targetData != null)
        {
            // Reads ArgumentDropdown.value, which equals newIndex. Changes made before a target is
            // set are ignored.
            _targetData.Selected = ArgumentDropdown.value;
        }
    }

    public void SetLabel(string keyName)
    {
        ArgumentLabel.text = keyName;
    }

    public void SetTarget(CheatArgumentDropdown target)
    {
        _targetData = target;
        SetLabel(_targetData.Key);
        SetOptions(_targetData.Options, _targetData.Default);
    }

    private void SetOptions(List<string> options, int defaultValue = 0)
    {
        ArgumentDropdown.ClearOptions();
        ArgumentDropdown.AddOptions(options);
        ArgumentDropdown.value = defaultValue;
        // The options are replaced before the value is set, so the index refers to the new list.
        // RefreshShownValue updates the caption to match.
        ArgumentDropdown.RefreshShownValue();
    }

    public void RefreshView()
    {
        SetOptions(_targetData.Options, _targetData.Selected);
    }
}
