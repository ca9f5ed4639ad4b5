// Stand-in for Unity's ScrollRect (UnityEngine.UI): a drag moves the content within the viewport and
// the normalized position is worked out from where the content stands. It takes the usual set-up:
// the content's top-left edge meets the viewport's at anchoredPosition zero (0,1 is top-left).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : UIBehaviour, IDragHandler
    {
        [SerializeField] private RectTransform m_Content;
        [SerializeField] private RectTransform m_Viewport;
        [SerializeField] private bool m_Horizontal = true;
        [SerializeField] private bool m_Vertical = true;

        public RectTransform content
        {
            get { return m_Content; }
            set { m_Content = value; }
        }

        public RectTransform viewport
        {
            get { return m_Viewport; }
            set { m_Viewport = value; }
        }

        public bool horizontal
        {
            get { return m_Horizontal; }
            set { m_Horizontal = value; }
        }

        public bool vertical
        {
            get { return m_Vertical; }
            set { m_Vertical = value; }
        }

        public Vector2 normalizedPosition
        {
            get { return new Vector2(horizontalNormalizedPosition, verticalNormalizedPosition); }
            set
            {
                horizontalNormalizedPosition = value.x;
                verticalNormalizedPosition = value.y;
            }
        }

        public float horizontalNormalizedPosition
        {
            get
            {
                float hidden = HiddenSize(0);
                return hidden > 0f ? -m_Content.anchoredPosition.x / hidden : 0f;
            }
            set
            {
                float hidden = HiddenSize(0);
                if (hidden > 0f)
                {
                    m_Content.anchoredPosition = new Vector2(-value * hidden, m_Content.anchoredPosition.y);
                }
            }
        }

        public float verticalNormalizedPosition
        {
            get
            {
                float hidden = HiddenSize(1);
                return hidden > 0f ? 1f - m_Content.anchoredPosition.y / hidden : 0f;
            }
            set
            {
                float hidden = HiddenSize(1);
                if (hidden > 0f)
                {
                    m_Content.anchoredPosition = new Vector2(m_Content.anchoredPosition.x, (1f - value) * hidden);
                }
            }
        }

        // How far the content reaches past the viewport along an axis (0 x, 1 y).
        private float HiddenSize(int axis)
        {
            RectTransform view = m_Viewport != null ? m_Viewport : transform as RectTransform;
            if (m_Content == null || view == null)
            {
                return 0f;
            }
            return axis == 0 ? m_Content.rect.width - view.rect.width : m_Content.rect.height - view.rect.height;
        }

        /// <summary>
        /// Moves the content with the pointer along the enabled axes, kept inside its scroll range.
        /// </summary>
        public virtual void OnDrag(PointerEventData eventData)
        {
            if (m_Content == null || !IsActive())
            {
                return;
            }
            Vector2 position = m_Content.anchoredPosition;
            if (m_Horizontal)
            {
                position.x = Mathf.Clamp(position.x + eventData.delta.x, -Mathf.Max(0f, HiddenSize(0)), 0f);
            }
            if (m_Vertical)
            {
                position.y = Mathf.Clamp(position.y + eventData.delta.y, 0f, Mathf.Max(0f, HiddenSize(1)));
            }
            m_Content.anchoredPosition = position;
        }
    }
}
