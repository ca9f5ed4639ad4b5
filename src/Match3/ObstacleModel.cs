/*
 * Plain data for one obstacle: identity, durability, what it decreases into and the flags the
 * board logic reads; the factory fills most fields after construction.
 */
using UnityEngine;

namespace Match3
{
    public class ObstacleModel
    {
        public int guid;
        public int durability = 1;
        public float triggerDelay = 0.5f;
        public ObstacleType type;
        public ObstacleType decreasedType;
        public bool isStatic;
        public bool isMovable;
        public bool isSwapable;
        public int priority;
        public bool allowMatch;
        public bool allowRainbowSelection;
        public bool blockFirework;
        public bool hideDrop;
        public bool hideGnome;
        public bool haltAnimationWhenNotPrior;
        public bool haltDropAnimation;
        public bool enableCumulativeLayerOrderBL2TR;
        public bool enableCumulativeLayerOrderTL2BR;
        public bool allowCarpetSpread;
        public float lastHitTime;

        public ObstacleModel()
        {
            // Each instance gets a fresh id and records the level time it was created at.
            guid = IdGenerator.GetNewId();
            lastHitTime = Time.timeSinceLevelLoad;
        }

        public virtual bool CheckTriggerSource(TriggerSource source)
        {
            return false;
        }

        /// <summary>
        /// The hash depends only on type, so all models of one type share a hash code while Equals
        /// stays reference-based.
        /// </summary>
        public override int GetHashCode()
        {
            return (int) type;
        }
    }
}
