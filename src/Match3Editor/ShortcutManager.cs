/*
 * Turns keyboard and mouse input into editor actions: tool-group hotkeys, digit keys for pointer
 * buttons, middle-button layer transparency, and scroll-wheel sizing. Start gathers the tool
 * groups once, and Update then checks them in a fixed order each frame. Only one key action runs
 * per frame, and no input is handled while an InputField has focus. SetGroupAndIndex lets other
 * code move the current group and index, which is where the next hotkey press continues cycling
 * from.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Match3Editor
{
    public class ShortcutManager : MonoBehaviour
    {
        [SerializeField]
        private EventSystem EventSystem;

        [SerializeField]
        private List<PointerButton> PointerButtons;

        [SerializeField]
        private Transform ToolGroupParents;

        [SerializeField]
        private AutoSize AutoSize;
        
        /// <summary>
        /// _currentGroup and _currentButtonIndex record which button in which group was last
        /// triggered, so the next press of that group's key moves on from it.
        /// </summary>
        private List<ToolButtonGroup> _toolGroups; 
        private ToolButtonGroup _currentGroup;
        private int _currentButtonIndex;
        
        /// <summary>
        /// Holds the target layer's alpha from the middle-button press until its release.
        /// </summary>
        private float _alphaColorCache;

        // Use this for initialization
        private void Start()
        {
            // Start needs at least one ToolButtonGroup under ToolGroupParents, because it reads
            // element 0 straight after collecting them.
            _toolGroups = new List<ToolButtonGroup>(ToolGroupParents.GetComponentsInChildren<ToolButtonGroup>());
            _currentButtonIndex = 0;
            _currentGroup = _toolGroups[_currentButtonIndex];
        }

        public void SetGroupAndIndex(ToolButtonGroup currentGroup, int currentButtonIndex)
        {
            _currentGroup = currentGroup;
            _currentButtonIndex = currentButtonIndex;
        }

        // Update is called once per frame
        private void Update()
        {
            // While a text field is focused, typed letters and digits must not fire shortcuts, so
            // the whole method is skipped.
            if (EventSystem.currentSelectedGameObject != null && EventSystem.currentSelectedGameObject.GetComponent<InputField>() != null)
            {
                return;
            }
            
            foreach (var group in _toolGroups)
            {
                if (Input.GetKeyDown(group.Key))
                {
                    if (_currentGroup == group)
                    {
                        // Shift cycles backwards. Adding Count before the modulo keeps the left
                        // operand non-negative, because C# % keeps the sign. For example, with
                        // Count 4 and index 0, a Shift press gives (0 - 1 + 4) % 4 = 3.
                        var push = Input.GetKey(KeyCode.LeftShift) ? -1 : 1;
                        _currentButtonIndex = (_currentButtonIndex + push + _currentGroup.Count()) % _currentGroup.Count();
                        _currentGroup.GetButton(_currentButtonIndex).onClick.Invoke();
                    }
                    else
                    {
                        // Switching to another group always starts at its first button.
                        _currentButtonIndex = 0;
                        _currentGroup = group;
                        _currentGroup.GetButton(_currentButtonIndex).onClick.Invoke();
                    }
                    // Returning here stops the digit, mouse and scroll checks from also running
                    // this frame.
                    return;
                }
            }

            for (var key = KeyCode.Alpha0; key <= KeyCode.Alpha9; key++)
            {
                // intkey is the digit itself: Alpha1 maps to PointerButtons[0], and Alpha0 is
                // never used because intkey must be above zero. A digit beyond the list's count,
                // or any held Alt key, makes the press do nothing here.
                var intkey = key - KeyCode.Alpha0;
                if (!Input.GetKey(KeyCode.LeftAlt) && !Input.GetKey(KeyCode.RightAlt) && !Input.GetKey(KeyCode.AltGr) &&
                    Input.GetKeyDown(key) && intkey - 1 < PointerButtons.Count && intkey > 0)
                {
                    PointerButtons[intkey - 1].GetButton().onClick.Invoke();
                    return;
                }
            }

            if (Input.GetMouseButtonDown(2))
            {
                // Pressing the middle button caches the current tool's target-layer alpha and dims
                // that layer to 0.5. Releasing the button restores the cached value.
                _alphaColorCache = ServiceLocator.Instance.Board.GetLayerImageAlpha(ServiceLocator.Instance.ToolManager.CurrentTool.TargetLayer);
                ServiceLocator.Instance.Board.SetLayerImageAlpha(ServiceLocator.Instance.ToolManager.CurrentTool.TargetLayer, 0.5f);
            }
            
            if (Input.GetMouseButtonUp(2))
            {
                ServiceLocator.Instance.Board.SetLayerImageAlpha(ServiceLocator.Instance.ToolManager.CurrentTool.TargetLayer, _alphaColorCache);
            }

            // The signed scroll amount is passed through, so Dec receives a negative value.
            if (Input.mouseScrollDelta.y > 0)
            {
                AutoSize.Inc(Input.mouseScrollDelta.y);
            }
            else if (Input.mouseScrollDelta.y < 0)
            {
                AutoSize.Dec(Input.mouseScrollDelta.y);
            }
        }
    }
}
