/*
 * Builds LevelData for testing without a level file. GenerateTestLevel makes a fixed 10 by 10
 * board with 9999 goals and moves, while GenerateRandomLevel picks size, targets and move limit at
 * random. Both run squares, drops and obstacles, then targets and limit, then spawn points, in
 * that order. Each step fills in and returns the same LevelData instance, and later steps read the
 * squares list that GenerateSquares built.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Match3
{
    public class TestLevelGenerator
    {
        public static LevelData GenerateTestLevel()
        {
            LevelData levelData = new LevelData();

            levelData.width = 10;
            levelData.height = 10;

            levelData.dropSet = DropSet.RandomSet();

            levelData = GenerateSquares(levelData);
            levelData = GenerateDrops(levelData);
            levelData = GenerateObstacles(levelData);

            levelData.targets.Add(new TargetData(TargetType.Pie, 9999));
            levelData.targets.Add(new TargetData(TargetType.Smoothie, 9999));

            levelData.moveLimit = 9999;

            levelData = GenerateSpawnPoints(levelData);

            return levelData;
        }

        public static LevelData GenerateRandomLevel()
        {
            LevelData levelData = new LevelData();

            // Unity's integer Random.Range excludes its upper bound, so width is 5 to 12 and
            // height 5 to 8.
            levelData.width = Random.Range(5, 13);
            levelData.height = Random.Range(5, 9);

            levelData.dropSet = DropSet.RandomSet();

            levelData = GenerateSquares(levelData);
            levelData = GenerateDrops(levelData);
            levelData = GenerateObstacles(levelData);

            levelData = GenerateTargets(levelData);

            levelData = GenerateLimit(levelData);

            levelData = GenerateSpawnPoints(levelData);

            return levelData;
        }

        /// <summary>
        /// Makes the board symmetric left to right. Each left-half square is randomly Base or None,
        /// an odd-width centre column is drawn independently, and the right half copies the left
        /// mirrored. With emptySquareProbability 20, rolls 0 to 19 give None, so about one square
        /// in five is empty. Squares are appended left half first, then the centre, then the right
        /// half from the outer column inward.
        /// </summary>
        public static LevelData GenerateSquares(LevelData levelData)
        {
            Dictionary<SquarePosition, SquareType> squareAccordingToPosition = new Dictionary<SquarePosition, SquareType>();

            SquarePosition.Init(levelData, 6);

            for (int c = 0; c < levelData.width / 2; c++)
            {
                for (int r = 0; r < levelData.height; r++)
                {
                    SquarePosition leftPosition = SquarePosition.New(c, r);

                    SquareType squareType = Random.Range(0, 100) >= DebugManager.Instance.emptySquareProbability ? SquareType.Base : SquareType.None;

                    levelData.squares.Add(new SquareData(c, r, squareType));

                    squareAccordingToPosition.Add(leftPosition, squareType);
                }
            }

            if (levelData.width % 2 == 1)
            {
                for (int r = 0; r < levelData.height; r++)
                {
                    SquarePosition centerPosition = SquarePosition.New(levelData.width / 2, r);

                    SquareType squareType = Random.Range(0, 100) >= DebugManager.Instance.emptySquareProbability ? SquareType.Base : SquareType.None;

                    levelData.squares.Add(new SquareData(levelData.width / 2, r, squareType));
                }
            }

            for (int c = 0; c < levelData.width / 2; c++)
            {
                for (int r = 0; r < levelData.height; r++)
                {
                    SquarePosition leftPosition = SquarePosition.New(c, r);
                    SquarePosition rightPosition = SquarePosition.New(levelData.width - c - 1, r);

                    // Looks up the left-side type using a position created again from the same
                    // coordinates.
                    SquareType squareType = squareAccordingToPosition[leftPosition];
                    levelData.squares.Add(new SquareData(levelData.width - c - 1, r, squareType));
                }
            }

            return levelData;
        }

        /// <summary>
        /// Every playable square gets a RandomColor drop; None squares get no drop.
        /// </summary>
        public static LevelData GenerateDrops(LevelData levelData)
        {
            foreach (SquareData squareData in levelData.squares)
            {
                if (squareData.squareType != SquareType.None)
                {
                    squareData.drop = new DropData(DropType.RandomColor);
                }
            }

            return levelData;
        }

        public static LevelData GenerateObstacles(LevelData levelData)
        {
            foreach (SquareData squareData in levelData.squares)
            {
                if (squareData.squareType != SquareType.None)
                {
                    // With obstacleSquareProbability p, a playable square gets one obstacle on p
                    // of every 100 rolls. Random.Range(0, 9) then picks one of the nine types
                    // below with equal chance.
                    if (Random.Range(0, 100) < DebugManager.Instance.obstacleSquareProbability)
                    {
                        ObstacleType obstacleType = ObstacleType.None;
                        int value = Random.Range(0, 9);
                        if (value == 0) obstacleType = ObstacleType.Box1;
                        else if (value == 1) obstacleType = ObstacleType.Box2;
                        else if (value == 2) obstacleType = ObstacleType.Box3;
                        else if (value == 3) obstacleType = ObstacleType.Box4;
                        else if (value == 4) obstacleType = ObstacleType.Box5;
                        else if (value == 5) obstacleType = ObstacleType.Biscuit1;
                        else if (value == 6) obstacleType = ObstacleType.Biscuit2;
                        else if (value == 7) obstacleType = ObstacleType.Chain1;
                        else if (value == 8) obstacleType = ObstacleType.Chain2;

                        squareData.obstacles.Add(new ObstacleData(obstacleType));
                    }
                }
            }

            // These blocks are placed at fixed columns 1, 4 and 7 on row 3 whatever the board
            // size. A pie block is two columns wide, so one that would reach past the board is left out.
            BlockData blockData = new BlockData();
            blockData.blockType = BlockType.PieBlock;
            blockData.x = 1;
            blockData.y = 3;
            blockData.itemAmount = 6;
            levelData.blocks.Add(blockData);

            BlockData blockData2 = new BlockData();
            blockData2.blockType = BlockType.PieBlock;
            blockData2.x = 4;
            blockData2.y = 3;
            blockData2.itemAmount = 3;
            if (blockData2.x + 1 < levelData.width) levelData.blocks.Add(blockData2);

            BlockData blockData3 = new BlockData();
            blockData3.blockType = BlockType.PieBlock;
            blockData3.x = 7;
            blockData3.y = 3;
            blockData3.itemAmount = 1;
            if (blockData3.x + 1 < levelData.width) levelData.blocks.Add(blockData3);

            return levelData;
        }

        /// <summary>
        /// Picks 1 or 2 targets. Candidates are the drop types returned by
        /// GetRandomDropTypes(targetAmount), each cast to TargetType, plus one type from the
        /// obstacle and power-up list. The candidates are shuffled, and the first targetAmount are
        /// kept, each with a goal of 10 to 30.
        /// </summary>
        public static LevelData GenerateTargets(LevelData levelData)
        {
            int targetAmount = Random.Range(1, 3);

            List<TargetType> targetTypes = new List<TargetType>();

            foreach (DropType dropType in levelData.dropSet.GetRandomDropTypes(targetAmount))
            {
                targetTypes.Add((TargetType)dropType);
            }

            List<TargetType> obstacleTypes = new List<TargetType>();
            obstacleTypes.Add(TargetType.Bomb);
            obstacleTypes.Add(TargetType.Firework);
            obstacleTypes.Add(TargetType.Rainbow);
            obstacleTypes.Add(TargetType.AnyPowerUp);
            obstacleTypes.Add(TargetType.Box);
            obstacleTypes.Add(TargetType.Biscuit);

            IEnumerableExtensions.Shuffle(obstacleTypes);
            targetTypes.Add(obstacleTypes[Random.Range(0, targetTypes.Count)]);

            IEnumerableExtensions.Shuffle(targetTypes);

            foreach (TargetType targetType in targetTypes.GetRange(0, targetAmount))
            {
                levelData.targets.Add(new TargetData(targetType, Random.Range(10, 31)));
            }

            return levelData;
        }

        /// <summary>
        /// The move limit is 15 to 30.
        /// </summary>
        public static LevelData GenerateLimit(LevelData levelData)
        {
            levelData.moveLimit = Random.Range(15, 31);

            return levelData;
        }

        /// <summary>
        /// Marks every playable square in row height - 1 as a spawn point.
        /// </summary>
        public static LevelData GenerateSpawnPoints(LevelData levelData)
        {
            foreach (SquareData squareData in levelData.squares)
            {
                if (squareData.squareType != SquareType.None && squareData.y == levelData.height - 1)
                {
                    squareData.spawn = true;
                }
            }

            return levelData;
        }
    }
}
