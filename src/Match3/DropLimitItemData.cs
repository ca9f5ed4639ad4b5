/*
 * Serializable limit entries for one drop type or one obstacle type, each holding a board limit, a
 * level limit and an immediate probability. Clear zeroes the three numbers but keeps the type.
 */
namespace Match3
{
    [System.Serializable]
    public class DropLimitItemData
    {
        public DropType dropType;
        public int boardLimit;
        public int levelLimit;
        public int immediateProbability;

        /// <summary>
        /// The type field is not checked, so an entry of any type counts as default once its three
        /// numbers are all zero.
        /// </summary>
        public bool IsDefault()
        {
            return (this.boardLimit == 0 && this.levelLimit == 0 && this.immediateProbability == 0);
        }

        public void Clear()
        {
            this.boardLimit = 0;
            this.levelLimit = 0;
            this.immediateProbability = 0;
        }
    }

    [System.Serializable]
    public class ObstacleLimitItemData
    {
        public ObstacleType obstacleType;
        public int boardLimit;
        public int levelLimit;
        public int immediateProbability;

        public bool IsDefault()
        {
            return (this.boardLimit == 0 && this.levelLimit == 0 && this.immediateProbability == 0);
        }

        public void Clear()
        {
            this.boardLimit = 0;
            this.levelLimit = 0;
            this.immediateProbability = 0;
        }
    }
}
