// Stand-in for Unity's Dropdown (UnityEngine.UI): keeps its options and the chosen index, tells
// onValueChanged of each change and shows the chosen option in its caption. A click opens the
// list as Unity's does: an item per option (nothing is drawn); a tap on an item picks it and closes it.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Dropdown : Selectable, IPointerClickHandler
    {
        [System.Serializable]
        public class OptionData
        {
            [SerializeField] private string m_Text;
            [SerializeField] private Sprite m_Image;

            public OptionData()
            {
            }

            public OptionData(string text)
            {
                m_Text = text;
            }

            public string text
            {
                get { return m_Text; }
                set { m_Text = value; }
            }

            public Sprite image
            {
                get { return m_Image; }
                set { m_Image = value; }
            }
        }

        [System.Serializable]
        public class DropdownEvent : UnityEvent<int>
        {
        }

        [SerializeField] private Text m_CaptionText;
        [SerializeField] private Image m_CaptionImage;
        [SerializeField] private int m_Value;
        [SerializeField] private List<OptionData> m_Options = new List<OptionData>();
        [SerializeField] private DropdownEvent m_OnValueChanged = new DropdownEvent();

        public Text captionText
        {
            get { return m_CaptionText; }
            set { m_CaptionText = value; RefreshShownValue(); }
        }

        public Image captionImage
        {
            get { return m_CaptionImage; }
            set { m_CaptionImage = value; RefreshShownValue(); }
        }

        public List<OptionData> options
        {
            get { return m_Options; }
            set { m_Options = value; RefreshShownValue(); }
        }

        public DropdownEvent onValueChanged
        {
            get { return m_OnValueChanged; }
            set { m_OnValueChanged = value; }
        }

        private GameObject m_Dropdown;

        public bool IsExpanded
        {
            get { return m_Dropdown != null; }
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
                RefreshShownValue();
                m_OnValueChanged.Invoke(m_Value);
            }
        }

        public void RefreshShownValue()
        {
            OptionData data = m_Value >= 0 && m_Value < m_Options.Count ? m_Options[m_Value] : null;
            if (m_CaptionText != null)
            {
                m_CaptionText.text = data != null && data.text != null ? data.text : string.Empty;
            }
            if (m_CaptionImage != null)
            {
                m_CaptionImage.sprite = data != null ? data.image : null;
                m_CaptionImage.enabled = m_CaptionImage.sprite != null;
            }
        }

        public void AddOptions(List<string> options)
        {
            foreach (string option in options)
            {
                m_Options.Add(new OptionData(option));
            }
            RefreshShownValue();
        }

        public void ClearOptions()
        {
            m_Options.Clear();
            m_Value = 0;
            RefreshShownValue();
        }

        /// <summary>
        /// A click opens the list; with the list open (there is no blocker to tap beside it) it closes it.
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
                m_Dropdown = ShowList(this, m_Options.ConvertAll(o => o.text), m_Value, OnSelectItem, (label, text) => label.AddComponent<Text>().text = text);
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

        /// <summary>
        /// The open list, as Unity's dropdowns make it: "Dropdown List" under the dropdown, with an item per option
        /// ("Item 0: text", a toggle, on for the chosen one) and its label ("Item Label"); a click on an item picks
        /// its index.
        /// </summary>
        internal static GameObject ShowList(Selectable dropdown, List<string> texts, int chosen, Action<int> pick, Action<GameObject, string> label)
        {
            var list = new GameObject("Dropdown List", typeof(RectTransform));
            list.transform.SetParent(dropdown.transform, false);
            for (int i = 0; i < texts.Count; i++)
            {
                var item = new GameObject("Item " + i + ": " + texts[i], typeof(RectTransform), typeof(Toggle));
                item.transform.SetParent(list.transform, false);
                var itemLabel = new GameObject("Item Label", typeof(RectTransform));
                itemLabel.transform.SetParent(item.transform, false);
                label(itemLabel, texts[i]);
                Toggle toggle = item.GetComponent<Toggle>();
                toggle.SetIsOnWithoutNotify(i == chosen);
                int index = i;
                toggle.onValueChanged.AddListener(on => pick(index));
            }
            return list;
        }
    }
}
