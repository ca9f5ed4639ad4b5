// Stand-in for Unity's Slider (UnityEngine.UI): keeps its value clamped to [minValue, maxValue],
// tells onValueChanged of each change and stretches the fill rect to the value. A drag moves the
// value as a drag of its handle does: by the share of the slider's width that the pointer moves.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Slider : Selectable, IDragHandler
    {
        [System.Serializable]
        public class SliderEvent : UnityEvent<float>
        {
        }

        [SerializeField] private RectTransform m_FillRect;
        [SerializeField] private float m_MinValue;
        [SerializeField] private float m_MaxValue = 1f;
        [SerializeField] protected float m_Value;
        [SerializeField] private bool m_WholeNumbers;
        [SerializeField] private SliderEvent m_OnValueChanged = new SliderEvent();
        private float m_PressValue;
        private float m_PressX;

        public RectTransform fillRect
        {
            get { return m_FillRect; }
            set { m_FillRect = value; UpdateVisuals(); }
        }

        public float minValue
        {
            get { return m_MinValue; }
            set { m_MinValue = value; Set(m_Value, true); }
        }

        public float maxValue
        {
            get { return m_MaxValue; }
            set { m_MaxValue = value; Set(m_Value, true); }
        }

        public bool wholeNumbers
        {
            get { return m_WholeNumbers; }
            set { m_WholeNumbers = value; Set(m_Value, true); }
        }

        public virtual float value
        {
            get { return m_Value; }
            set { Set(value, true); }
        }

        public SliderEvent onValueChanged
        {
            get { return m_OnValueChanged; }
            set { m_OnValueChanged = value; }
        }

        protected virtual void Set(float input, bool sendCallback)
        {
            float newValue = Mathf.Clamp(input, m_MinValue, m_MaxValue);
            if (m_WholeNumbers)
            {
                newValue = Mathf.Round(newValue);
            }
            if (m_Value == newValue)
            {
                return;
            }
            m_Value = newValue;
            UpdateVisuals();
            if (sendCallback)
            {
                m_OnValueChanged.Invoke(newValue);
            }
        }

        /// <summary>
        /// A press takes hold of the handle where it stands (the value does not jump to the pointer).
        /// </summary>
        public override void OnPointerDown(PointerEventData eventData)
        {
            base.OnPointerDown(eventData);
            m_PressValue = m_Value;
            m_PressX = LocalX(eventData.position);
        }

        /// <summary>
        /// The value follows the pointer: the slider's whole width (left to right) is the range from minValue to maxValue.
        /// </summary>
        public virtual void OnDrag(PointerEventData eventData)
        {
            float width = transform is RectTransform rect ? rect.rect.width : 0f;
            if (IsActive() && IsInteractable() && width > 0f)
            {
                Set(m_PressValue + (LocalX(eventData.position) - m_PressX) / width * (m_MaxValue - m_MinValue), true);
            }
        }

        // A screen point in the slider's own space, seen through the main camera as the start's pointer positions are.
        private float LocalX(Vector2 screen)
        {
            Camera camera = Camera.main;
            return transform.InverseTransformPoint(camera != null ? camera.ScreenToWorldPoint(screen) : (Vector3)screen).x;
        }

        // The fill is anchored from the left edge to the value's fraction of the width.
        private void UpdateVisuals()
        {
            if (m_FillRect != null)
            {
                float normalized = m_MaxValue > m_MinValue ? (m_Value - m_MinValue) / (m_MaxValue - m_MinValue) : 0f;
                m_FillRect.anchorMin = new Vector2(0f, m_FillRect.anchorMin.y);
                m_FillRect.anchorMax = new Vector2(normalized, m_FillRect.anchorMax.y);
            }
        }
    }
}
