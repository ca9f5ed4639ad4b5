/*
 * Serialized level data for one board square: grid coordinates, square type, an optional drop,
 * spawn, exit and rule flags, a spawn pattern and its obstacle list.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Match3
{
    [System.Serializable]
    public class SquareData
    {
        public int x;
        public int y;
        public SquareType squareType;
        public DropData drop;
        public bool spawn;
        public bool exitPoint;
        public bool disableShuffle;
        public bool disableJamSpread;
        
        public SpawnPatternData spawnPattern;
        
        public List<ObstacleData> obstacles = new List<ObstacleData>();

        public SquareData() { }
        public SquareData(int x, int y, SquareType type)
        {
            this.x = x;
            this.y = y;
            squareType = type;
        }

        /// <summary>
        /// The output is the coordinates in brackets, then the square type name, then the drop type
        /// name; for x 2 and y 5 it begins "[2,5] ".
        /// </summary>
        public override string ToString()
        {
            return $"[{x},{y}] {squareType.ToString()} {drop.dropType.ToString()}";
        }
    }
}
