/*
 * Binds an input field to one component of a tool button's ToolData.Size. On every edit the text
 * goes through ParseOrDefault(2) and replaces one component while keeping the other: with Vertical
 * set the typed value goes to x and y is kept, otherwise it goes to y and x is kept.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Match3Editor
{
    public class TableClothSizeEdit : MonoBehaviour
    {
        [SerializeField] private bool Vertical;
        [SerializeField] private InputField InputField;
        [SerializeField] private ToolButton ToolButton;
        private void Start()
        {
            if (Vertical)
            {
                InputField.onValueChanged.AddListener(value => { ToolButton.SetSize(InputField.text.ParseOrDefault(2),ToolButton.GetSize().y); });
            }
            else
            {
                InputField.onValueChanged.AddListener(value =>
                {
                    ToolButton.SetSize(ToolButton.GetSize().x, InputField.text.ParseOrDefault(2));
                });
            }
        }
    }
}
