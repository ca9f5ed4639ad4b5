/*
 * Base Unity component that ties a block's view to its runtime model. SetModel stores the model
 * and passes its type to the view, SetOrderLayer turns a board position into a sorting order for
 * the view, and a mouse press on the block goes to AnimateClick. The animation methods here are
 * empty hooks that the block-specific controllers override.
 */
using System;
using UnityEngine;

namespace Match3
{
    public class BlockController : MonoBehaviour
    {
        public BlockView blockView;

        protected BlockModel blockModel;

        /// <summary>
        /// Subclass overrides call this first, because their animation code reads blockModel and
        /// expects the view to already know the type.
        /// </summary>
        public virtual void SetModel(BlockModel blockModel)
        {
            this.blockModel = blockModel;
            blockView.SetBlockType(blockModel.type);
        }

        public void SetOrderLayer(SquarePosition position)
        {
            // Later columns and lower rows get higher orders. Example with width 9 and height 9:
            // row 8, col 2 gives 2 + 9*1 = 11; row 0, col 2 gives 83.
            blockView.SetOrderLayer(position.col + ServiceProvider.Instance.LevelManager.currentLevel.width *  (ServiceProvider.Instance.LevelManager.currentLevel.height - position.row), blockView.baseSortingOrder);
        }

        void OnMouseDown()
        {
            AnimateClick();
        }

        public virtual void AnimateDecrease(DropType sourceType = DropType.None)
        {
        }

        public virtual void AnimateDestroy(Action startFall, Action onComplete)
        {

        }

        public virtual void AnimateClick()
        {

        }

        public void Clear()
        {
            
        }
    }
}
