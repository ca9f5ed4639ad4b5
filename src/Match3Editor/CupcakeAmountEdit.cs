/*
 * Sends the cupcake amount from a text field to the tool button, and lets Alt plus a digit key
 * fill that field while the cupcake tool is selected.
 */
using Match3;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace Match3Editor {
    public class CupcakeAmountEdit : MonoBehaviour {
        [SerializeField] private InputField InputField;
        [SerializeField] private ToolButton ToolButton;

        private void Start() {
            InputField.onValueChanged.AddListener((value) => {
                // Text that isn't a number falls back to the default 8 given to ParseOrDefault.
                ToolButton.SetBlockAmount(value.ParseOrDefault(8));
            });
        }

        private void Update() {
            if (ServiceLocator.Instance.ToolManager.CurrentTool.BlockType == BlockType.CupcakeBlock) {
                if (Input.GetKey(KeyCode.LeftAlt) || Input.GetKey(KeyCode.RightAlt) || Input.GetKey(KeyCode.AltGr)) {
                    // Every held digit writes the field, so the highest held digit wins. Setting
                    // the text raises onValueChanged, which passes the new amount on to the tool
                    // button.
                    for (KeyCode i = KeyCode.Alpha0; i <= KeyCode.Alpha9; i++) {
                        if (Input.GetKey(i)) {
                            var numericValue = i - KeyCode.Alpha0;
                            InputField.text = numericValue.ToString();
                        }
                    }
                }
            }
        }
    }
}
