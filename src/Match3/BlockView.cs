/*
 * Holds a block's sprite renderer and type; the base SetOrderLayer writes the given order straight
 * to the sprite and ignores baseSortingOrder.
 */
using UnityEngine;

namespace Match3
{
    public class BlockView : MonoBehaviour
    {
        BlockType type;

        public SpriteRenderer spriteRenderer;

        public int baseSortingOrder;

        public void SetBlockType(BlockType type)
        {
            this.type = type;
        }

        public virtual void SetOrderLayer(int order, int baseSortingOrder)
        {
            spriteRenderer.sortingOrder = order;
        }
    }
}
