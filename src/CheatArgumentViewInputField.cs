/*
 * Base for text-entry argument views. It owns the label and the input field and forwards the text
 * to OnTextChanged when editing ends, leaving parsing and storage to subclasses.
 */
using UnityEngine;
using UnityEngine.UI;

public abstract class CheatArgumentViewInputField : MonoBehaviour, IArgumentView
{
    [SerializeField] private Text ArgumentLabel;
    [SerializeField] private InputField InputField;

    protected void Start()
    {
        // onEndEdit fires when editing finishes, not on every keystroke, so arguments update once
        // per edit.
        InputField.onEndEdit.AddListener(OnTextChanged);
    }

    protected virtual void OnTextChanged(string newValue)
    {
    }

    public string GetText()
    {
        return InputField.text;
    }

    public void SetText(string currentValue)
    {
        InputField.text = currentValue;
    }

    public void SetLabel(string keyName)
    {
        ArgumentLabel.text = keyName;
    }

    public abstract void RefreshView();
}
