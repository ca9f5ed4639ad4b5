/*
 * Raises an extra UnityEvent after the base Dropdown has handled each pointer click.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace Match3Editor {
    public class ExtendedDropdown : Dropdown {
        public UnityEvent onPointerClick = new UnityEvent();

        public override void OnPointerClick(PointerEventData eventData) {
            base.OnPointerClick(eventData);
            onPointerClick.Invoke();
        }
    }
}
