/*
 * Keeps the portal index of two tool buttons in step with an input field. While a portal tool is
 * selected, Alt plus a digit key types that index.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Match3Editor
{
    public class PortalIndexEdit : MonoBehaviour
    {
        [SerializeField] InputField InputField;
        [SerializeField] List<ToolButton> ToolButtons;

        void Start()
        {
            InputField.onValueChanged.AddListener((value) =>
            {
                // ToolButtons needs at least two entries; both get the same parsed value, with 0
                // as the ParseOrDefault fallback.
                ToolButtons[0].SetPortalIndex(value.ParseOrDefault(0));
                ToolButtons[1].SetPortalIndex(value.ParseOrDefault(0));
            });
        }

        void Update()
        {
            if(ServiceLocator.Instance.ToolManager.CurrentTool.MetaType == EditorMetaType.PortalIn
                || ServiceLocator.Instance.ToolManager.CurrentTool.MetaType == EditorMetaType.PortalOut)
            {
                if(Input.GetKey(KeyCode.LeftAlt) 
                    || Input.GetKey(KeyCode.RightAlt) 
                    || Input.GetKey(KeyCode.AltGr))
                {
                    for(KeyCode key = KeyCode.Alpha0; key <= KeyCode.Alpha9; key++)
                    {
                        if(Input.GetKey(key))
                        {
                            // For Alt+7, Alpha7 minus Alpha0 gives 7. Setting the field's text
                            // raises onValueChanged, which pushes the index to both buttons.
                            var index = key - KeyCode.Alpha0;
                            InputField.text = index.ToString();
                        }
                    }
                }
            }
        }
    }
}
