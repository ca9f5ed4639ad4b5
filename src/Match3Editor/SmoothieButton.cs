/*
 * Lets the user pick the drop type for one slot of the parent tool's BlockDrops by clicking an
 * image. A left click steps forward through Smoothies and a right click steps back. The same index
 * picks both the sprite and the DropType value. OnValidate wires the references in the editor and
 * writes the current choice.
 */
using System.Collections.Generic;
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Match3Editor
{
    [RequireComponent(typeof(Image))]
    public class SmoothieButton : MonoBehaviour, IPointerDownHandler
    {
        [SerializeField]
        [ReorderableList]
        private List<Sprite> Smoothies;

        [SerializeField]
        private ToolButton ToolButton;

        [SerializeField]
        private Image Image;

        private int _index;

        private void OnValidate()
        {
            ToolButton = GetComponentInParent<ToolButton>();
            Image = GetComponent<Image>();
            SetBlock();
        }

        private void SetBlock()
        {
            // The slot is this object's sibling index. _index is cast directly to DropType and
            // also picks the sprite, so sprite order and DropType values line up one to one.
            ToolButton.GetToolData().BlockDrops[transform.GetSiblingIndex()] = (Match3.DropType) _index;
            Image.sprite = Smoothies[_index];
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            if (Input.GetMouseButton(0))
            {
                _index = (_index + 1) % Smoothies.Count;
            }
            else if (Input.GetMouseButton(1))
            {
                // Adding Count keeps the result non-negative. For example, with 5 sprites, index 0
                // steps back to 4.
                _index = (_index + Smoothies.Count - 1) % Smoothies.Count;
            }

            SetBlock();
        }
    }
}
