/*
 * Data for spawn limits. Each drop type and obstacle type can have a LimitItem with a board cap, a
 * level cap and an immediate probability. Beside these sit counters for what is on the board, for
 * the whole level, and for each board area index.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Match3
{
    public class LimitModel
    {
        public Dictionary<DropType, LimitItem> dropLimits = new Dictionary<DropType, LimitItem>();
        public Dictionary<ObstacleType, LimitItem> obstacleLimits = new Dictionary<ObstacleType, LimitItem>();

        public Dictionary<DropType, int> dropBoardCounts = new Dictionary<DropType, int>();
        public Dictionary<ObstacleType, int> obstacleBoardCounts = new Dictionary<ObstacleType, int>();

        public Dictionary<DropType, int> dropLevelCounts = new Dictionary<DropType, int>();
        public Dictionary<ObstacleType, int> obstacleLevelCounts = new Dictionary<ObstacleType, int>();

        /// <summary>
        /// The outer key is the board area index; the inner map counts each type within that area.
        /// </summary>
        public Dictionary<int, Dictionary<DropType, int>> dropBoardAreaCounts = new Dictionary<int, Dictionary<DropType, int>>();
        public Dictionary<int, Dictionary<ObstacleType, int>> obstacleBoardAreaCounts = new Dictionary<int, Dictionary<ObstacleType, int>>();
    }

    public class LimitItem
    {
        public int boardLimit;
        public int levelLimit;
        public int immediateProbability;
    }
}
