/*
 * Serializable holder for one obstacle's type, buildable empty or from a given type.
 */
using System;

namespace Match3
{
    [Serializable]
    public class ObstacleData
    {
        public ObstacleType obstacleType;

        public ObstacleData()
        {
        }

        public ObstacleData(ObstacleType type)
        {
            obstacleType = type;
        }
    }
}
