/*
 * Serialized level data for a spawn pattern: its ordering type, two flags and its items. A new
 * item defaults to DropType.RandomColor, and SpawnPatternModel copies this data into runtime
 * state.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Match3
{
    [System.Serializable]
    public class SpawnPatternData
    {
        public SpawnPatternType type;
        public bool isImmediateSpawnAvailable;
        public bool isGenerator;
        public List<SpawnPatternItem> patternItems = new List<SpawnPatternItem>();
    }
    
    [System.Serializable]
    public class SpawnPatternItem
    {
        public ObstacleType obstacleType;
        public DropType dropType = DropType.RandomColor;
    }
}
