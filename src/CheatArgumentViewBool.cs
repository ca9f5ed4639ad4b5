/*
 * Binds a toggle to a CheatArgumentBool. SetTarget and RefreshView copy Key and Value into the
 * label and the toggle, and toggle changes write back to Value.
 */
using com.calnero.managers.cheatManager;
using UnityEngine;
using UnityEngine.UI;

public class CheatArgumentViewBool : MonoBehaviour, IArgumentView
{
    [SerializeField] private Text ArgumentLabel;
    [SerializeField] private Toggle ArgumentToggle;

    private CheatArgumentBool _target;

    private void Start()
    {
        ArgumentToggle.onValueChanged.AddListener(OnToggleChanged);
    }

    private void OnToggleChanged(bool value)
    {
        // Ignores toggle changes made before SetTarget has supplied an argument.
        if (_target == null)
        {
            return;
        }

        _target.Value = value;
    }

    public void SetTarget(CheatArgumentBool target)
    {
        _target = target;
        ArgumentLabel.text = _target.Key;
        ArgumentToggle.isOn = _target.Value;
    }

    public void RefreshView()
    {
        ArgumentLabel.text = _target.Key;
        ArgumentToggle.isOn = _target.Value;
    }
}
