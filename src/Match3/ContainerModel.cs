/*
 * Holds the logical state of one board cell: an optional drop and a list of obstacles. Every add,
 * remove or replace of an obstacle recomputes the cached highest-priority obstacle and the
 * carpet-spread flag, so reads through GetPriorObstacle and AllowCarpetSpread stay in step. The
 * obstacles list should be changed only through these methods, or the cache goes stale.
 */
using System.Collections.Generic;

namespace Match3
{
    public class ContainerModel
    {
        public int guid;
        public DropModel drop = null;
        public List<ObstacleModel> obstacles = new List<ObstacleModel> ();
        /// <summary>
        /// Cache filled by RefreshPriorObstacle; null when there are no obstacles.
        /// </summary>
        private ObstacleModel priorObstacle = null;
        private bool allowCarpetSpread = true;
        public bool stable = false;
        public bool blockSwap = false;

        public ContainerModel ()
        {
            this.guid = IdGenerator.GetNewId ();
        }

        public bool HasDrop()
        {
            return this.drop != null;
        }

        public bool HasObstacle()
        {
            return this.obstacles.Count > 0;
        }
        /// <summary>
        /// Returns true for an empty list; a single immovable obstacle makes it false.
        /// </summary>
        public bool CanMoveObstacle()
        {
            foreach (ObstacleModel obstacleModel in this.obstacles)
            {
                if (!obstacleModel.isMovable)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Like CanMoveObstacle: true when empty, false if any obstacle blocks swapping.
        /// </summary>
        public bool IsSwapable()
        {
            foreach (ObstacleModel obstacleModel in this.obstacles)
            {
                if (!obstacleModel.isSwapable)
                {
                    return false;
                }
            }
            return true;
        }

        public void AddObstacleModel(ObstacleModel obstacleModel)
        {
            this.obstacles.Add (obstacleModel);
            this.RefreshPriorObstacle ();
        }

        public void RemoveObstacleModel(ObstacleModel obstacleModel)
        {
            this.obstacles.Remove(obstacleModel);
            this.RefreshPriorObstacle();
        }

        public void ReplaceObstacleModel(ObstacleModel oldModel, ObstacleModel newModel)
        {
            this.obstacles.Remove(oldModel);
            // The new model goes to the end of the list, which can change which of several
            // equal-priority obstacles is chosen.
            this.obstacles.Add(newModel);
            this.RefreshPriorObstacle();
        }

        /// <summary>
        /// Keeps the first obstacle with the highest priority, since ties do not replace it.
        /// Because maxPriority starts at -1, an obstacle with priority -1 or lower is never chosen.
        /// Carpet spread is allowed only if no obstacle forbids it.
        /// </summary>
        private void RefreshPriorObstacle()
        {
            int maxPriority = -1;
            ObstacleModel maxPriorModel = null;
            this.allowCarpetSpread = true;
            if (this.obstacles != null)
            {
                foreach (ObstacleModel obstacleModel in this.obstacles)
                {
                    if (obstacleModel.priority > maxPriority)
                    {
                        maxPriority = obstacleModel.priority;
                        maxPriorModel = obstacleModel;
                    }
                    if (!obstacleModel.allowCarpetSpread)
                    {
                        this.allowCarpetSpread = false;
                    }
                }
            }
            this.priorObstacle = maxPriorModel;
        }

        public ObstacleModel GetPriorObstacle() 
        {
            return this.priorObstacle;
        }

        public bool AllowCarpetSpread()
        {
            return this.allowCarpetSpread;
        }
    }
}
