/*
 * Small ObstacleType helpers: stripping a tier to its family's first value, and a test for the
 * four wall directions.
 */
namespace Match3
{
    public static class ObstacleTypeExtansions
    {
        public static ObstacleType GetBaseType(this ObstacleType obstacleType)
        {
            if (obstacleType == ObstacleType.None)
            {
                return obstacleType;
            }
            // Rounds the numeric value down to a multiple of ten, then adds one: e.g. 23 becomes
            // 20, then 21.
            int baseType = (int)obstacleType;
            baseType -= baseType % 10;
            baseType += 1;
            return (ObstacleType)(baseType);
        }

        public static bool IsWall(this ObstacleType obstacleType)
        {
            if (obstacleType == ObstacleType.WallLeft ||
                obstacleType == ObstacleType.WallRight ||
                obstacleType == ObstacleType.WallUp ||
                obstacleType == ObstacleType.WallDown)
            {
                return true;
            }
            return false;
        }
    }
}
