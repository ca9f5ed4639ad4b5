/*
 * Holds one board square's type, position, optional container and per-square flags. It answers
 * movement and swap questions from the container's obstacle and drop, and a null container means
 * the square is empty.
 */
using UnityEngine;

namespace Match3
{
    public class SquareModel
    {
        public SquareType type;
        public SquarePosition pos;
        public ContainerModel container;
        public bool isSpawnPoint;
        public bool isExitPoint;
        public bool disableShuffle;
        public bool disableJamSpread;
        public bool refuseMovement;
        public SpawnPatternModel spawnPattern;

        public SquareModel(SquareType type, SquarePosition pos)
        {
            this.type = type;
            this.pos = pos;
        }

        public override string ToString()
        {
            return pos.ToString();
        }

        public bool IsEmpty()
        {
            return container == null;
        }
        /// <summary>
        /// Returns true when the container has an obstacle that can move, or has no obstacle and a
        /// drop marked movable. When an obstacle is present it decides alone, whatever the drop
        /// says.
        /// </summary>
        public bool CanMove()
        {
            return !IsEmpty() && ((container.HasObstacle() && container.CanMoveObstacle())
                || (!container.HasObstacle() && container.HasDrop() && container.drop.isMovable));
        }
        public bool HasDrop()
        {
            return !IsEmpty() && container.HasDrop();
        }
        public bool HasObstacle()
        {
            return !IsEmpty() && container.HasObstacle();
        }
        /// <summary>
        /// A None square is never swapable and an empty square always is. Otherwise the obstacle,
        /// if any, and the drop, if any, must each allow the swap, and blockSwap must be off. A
        /// missing obstacle or drop counts as allowing it.
        /// </summary>
        public bool IsSwapable()
        {
            if (type == SquareType.None)
            {
                return false;
            }
            if(IsEmpty())
            {
                return true;
            }

            bool obstacleIsSwapable = false;
            if(container.HasObstacle())
            {
                obstacleIsSwapable = container.IsSwapable();
            }
            else
            {
                obstacleIsSwapable = true;
            }

            bool dropIsSwapable = false;
            if (container.HasDrop())
            {
                dropIsSwapable = container.drop.isSwapable;
            }
            else
            {
                dropIsSwapable = true;
            }

            if (container.blockSwap)
            {
                return false;
            }

            return obstacleIsSwapable && dropIsSwapable;
        }
    }
}
