/*
 * Base obstacle view: keeps its model, offers baseSortingOrder for the controller's layer formula,
 * and by default sorts through one sprite renderer; subclasses override both hooks.
 */
using UnityEngine;

namespace Match3
{
    public class ObstacleView : MonoBehaviour
    {
        public SpriteRenderer defaultSpriteRenderer;

        protected ObstacleModel obstacleModel;
        public int baseSortingOrder;

        public void SetModel(ObstacleModel obstacleModel)
        {
            this.obstacleModel = obstacleModel;
        }

        public virtual void SetObstacleType(ObstacleType type)
        {
        }

        public virtual void SetOrderLayer(int order)
        {
            // Without a default renderer assigned, the call does nothing.
            if (defaultSpriteRenderer != null)
                defaultSpriteRenderer.sortingOrder = order;
        }
    }
}
