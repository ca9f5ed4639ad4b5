/*
 * Keeps a count per obstacle group. ToBaseValue maps every obstacle type to the first value of its
 * block of 50, and every lookup uses it, so all types in one block share a single counter.
 */
using Match3;
using System.Collections.Generic;
using UnityEngine;

namespace Match3Editor
{
    public class ObstacleCountService : MonoBehaviour
    {
        private Dictionary<ObstacleType, int> _obstacleCount = new Dictionary<ObstacleType, int>();

        /// <summary>
        /// Creates a zero counter for the base value of every enum member. Increase, Decrease and
        /// GetCount use the indexer, so they need these keys to exist before they are called.
        /// </summary>
        private void Start()
        {
            foreach (ObstacleType ot in System.Enum.GetValues(typeof(ObstacleType)))
            {
                _obstacleCount[ToBaseValue(ot)] = 0;
            }
        }

        public int GetCount(ObstacleType ot)
        {
            ot = ToBaseValue(ot);
            return _obstacleCount[ot];
        }

        public void Increase(ObstacleType ot)
        {
            ot = ToBaseValue(ot);
            _obstacleCount[ot]++;
        }

        public void Decrease(ObstacleType ot)
        {
            ot = ToBaseValue(ot);
            _obstacleCount[ot]--;
        }

        /// <summary>
        /// Rounds down to the block of 50 and adds 1: 53 gives 3, so the result is 51. Values 0 to
        /// 49 all give 1.
        /// </summary>
        public ObstacleType ToBaseValue(ObstacleType obstacleType)
        {
            int obsInt = (int)obstacleType;
            int mod = ((obsInt + 50) % 50);
            obsInt = obsInt - mod + 1;
            return (ObstacleType)obsInt;
        }
    }
}
