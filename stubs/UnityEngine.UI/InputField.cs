// Stand-in for Unity's legacy InputField (UnityEngine.UI): keeps its text and tells onValueChanged
// of each change; selecting it starts an edit and deselecting it ends the edit (onEndEdit).
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class InputField : Selectable, ISelectHandler, IDeselectHandler
    {
        [System.Serializable]
        public class OnChangeEvent : UnityEvent<string>
        {
        }

        [System.Serializable]
        public class SubmitEvent : UnityEvent<string>
        {
        }

        [SerializeField] protected string m_Text = string.Empty;
        [SerializeField] private OnChangeEvent m_OnValueChanged = new OnChangeEvent();
        [SerializeField] private SubmitEvent m_OnEndEdit = new SubmitEvent();
        private bool m_Editing;

        public string text
        {
            get { return m_Text; }
            set
            {
                string newText = value ?? string.Empty;
                if (m_Text == newText)
                {
                    return;
                }
                m_Text = newText;
                m_OnValueChanged.Invoke(m_Text);
            }
        }

        public OnChangeEvent onValueChanged
        {
            get { return m_OnValueChanged; }
            set { m_OnValueChanged = value; }
        }

        public SubmitEvent onEndEdit
        {
            get { return m_OnEndEdit; }
            set { m_OnEndEdit = value; }
        }

        public virtual void OnSelect(BaseEventData eventData)
        {
            if (IsActive() && IsInteractable())
            {
                m_Editing = true;
            }
        }

        public virtual void OnDeselect(BaseEventData eventData)
        {
            DeactivateInputField();
        }

        /// <summary>
        /// Ends the edit in progress, if any, handing the text to onEndEdit.
        /// </summary>
        public void DeactivateInputField()
        {
            if (!m_Editing)
            {
                return;
            }
            m_Editing = false;
            m_OnEndEdit.Invoke(m_Text);
        }
    }
}
