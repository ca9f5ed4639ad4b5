// Stand-in for TextMesh Pro's TMP_Dropdown (TMPro): keeps its options and the chosen index and tells
// onValueChanged of each change. A click opens its list, whose items a tap picks, as Dropdown's.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_Dropdown : Selectable, IPointerClickHandler
    {
        [System.Serializable]
        public class DropdownEvent : UnityEvent<int>
        {
        }

        [SerializeField] private int m_Value;
        [SerializeField] private List<string> m_Options = new List<string>();
        [SerializeField] private DropdownEvent m_OnValueChanged = new DropdownEvent();
        private GameObject m_Dropdown;

        public DropdownEvent onValueChanged
        {
            get { return m_OnValueChanged; }
            set { m_OnValueChanged = value; }
        }

        /// <summary>
        /// The chosen index, kept within the options.
        /// </summary>
        public int value
        {
            get { return m_Value; }
            set
            {
                int newValue = Mathf.Clamp(value, 0, m_Options.Count - 1);
                if (m_Options.Count == 0 || m_Value == newValue)
                {
                    return;
                }
                m_Value = newValue;
                m_OnValueChanged.Invoke(m_Value);
            }
        }

        public void AddOptions(List<string> options)
        {
            m_Options.AddRange(options);
        }

        public void ClearOptions()
        {
            m_Options.Clear();
            m_Value = 0;
        }

        public bool IsExpanded
        {
            get { return m_Dropdown != null; }
        }

        /// <summary>
        /// A click opens the list; with the list open it closes it.
        /// </summary>
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (IsExpanded)
            {
                Hide();
            }
            else
            {
                Show();
            }
        }

        public void Show()
        {
            if (IsActive() && IsInteractable() && m_Options.Count > 0 && !IsExpanded)
            {
                m_Dropdown = Dropdown.ShowList(this, m_Options, m_Value, OnSelectItem, (label, text) => label.AddComponent<TextMeshProUGUI>().text = text);
            }
        }

        public void Hide()
        {
            if (m_Dropdown != null)
            {
                Destroy(m_Dropdown);
                m_Dropdown = null;
            }
        }

        private void OnSelectItem(int index)
        {
            value = index;
            Hide();
        }
    }
}
