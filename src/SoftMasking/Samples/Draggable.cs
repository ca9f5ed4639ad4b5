/*
 * Moves its RectTransform by the pointer delta of each drag event, so the UI element follows the
 * pointer in the soft masking samples.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace SoftMasking.Samples {
    [RequireComponent(typeof(RectTransform))]
    public class Draggable : UIBehaviour, IDragHandler {
        private RectTransform _rectTransform;

        protected override void Awake() {
            base.Awake();
            _rectTransform = GetComponent<RectTransform>();
        }

        public void OnDrag(PointerEventData eventData) {
            _rectTransform.anchoredPosition += eventData.delta;
        }
    }
}
