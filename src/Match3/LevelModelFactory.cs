/*
 * Turns a LevelData into a LevelModel in stages. Create sets up shared position and manager state,
 * builds every square plus a three-deep ring of None squares around the board, and adds gnomes,
 * portals, tutorials and board areas. CreateDrops and CreateObstacles then fill the squares Create
 * made, so they must run afterwards with the same LevelData. Many results go to singleton
 * managers, such as targets, limits, drops, obstacles, walls and blocks, rather than being stored
 * only on the model.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Match3
{
    public class LevelModelFactory
    {
        /// <summary>
        /// With easyMode set, the drop set is adjusted for the level's targets, unless the level
        /// has a smoothie block or any table cloth.
        /// </summary>
        public static LevelModel Create(LevelData levelData, bool easyMode)
        {
            LevelModel model = new LevelModel();
            model.width = levelData.width;
            model.height = levelData.height;
            model.dropSetModel = new DropSetModel(levelData.dropSet);
            model.activateBoostersAt = levelData.activateBoostersAt;
            model.backgroundId = levelData.backgroundId;

            // Runs before any SquarePosition.New call below. Resetting IdGenerator makes ids start
            // at 1 for every level built.
            SquarePosition.Init(levelData, 6);
            MatchManager.Instance.InitTemplates();
            BoardManager.Instance.activeBoardAreaIndex = 0;
            IdGenerator.Reset();

            // Targets are kept by TargetManager, not stored on the model.
            foreach (TargetData targetData in levelData.targets)
            {
                TargetManager.Instance.CreateTargetModel(targetData.type, targetData.goal);
            }

            if (easyMode)
            {
                bool skipEasyMode = false;

                foreach (BlockData blockData in levelData.blocks)
                {
                    if (blockData.blockType == BlockType.SmoothieBlock)
                    {
                        skipEasyMode = true;
                        break;
                    }
                }

                if (!skipEasyMode)
                {
                    skipEasyMode = levelData.tableCloths.Count > 0;
                }

                if (!skipEasyMode)
                {
                    model.dropSetModel.EasyModeAdjust(levelData.targets);
                }
            }

            // Each square is keyed by its position hash and also linked from the position itself;
            // Dictionary.Add throws if two entries share a position. Spawn and other square
            // options are copied only for playable squares, so a None square keeps its defaults.
            model.squares = new Dictionary<int, SquareModel>(levelData.squares.Count);

            foreach (SquareData squareData in levelData.squares)
            {
                SquarePosition position = SquarePosition.New(squareData.x, squareData.y);
                SquareModel squareModel = new SquareModel(squareData.squareType, position);

                model.squares.Add(position.hash, squareModel);
                position.squareModel = squareModel;

                if (squareData.squareType != SquareType.None)
                {
                    squareModel.isSpawnPoint = squareData.spawn;
                    if (squareModel.isSpawnPoint && squareData.spawnPattern != null)
                    {
                        squareModel.spawnPattern = new SpawnPatternModel(squareData.spawnPattern);
                    }
                    squareModel.isExitPoint = squareData.exitPoint;
                    squareModel.disableShuffle = squareData.disableShuffle;
                    squareModel.disableJamSpread = squareData.disableJamSpread;
                }
            }

            // Surrounds the board with three layers of None squares, which IsFallable never lets a
            // piece enter. This pass covers the columns left and right of the board for its own
            // rows. For a 5 by 4 board it adds columns 5 to 7 and -1 to -3 on rows 0 to 3, 24
            // squares in all.
            int spawnExtension = 3;
            for (int i = 0; i < spawnExtension; i++)
            {
                for (int y = 0; y < levelData.height; y++)
                {
                    SquarePosition leftSpawnPosition = SquarePosition.New(levelData.width + i, y);
                    SquarePosition rightSpawnPosition = SquarePosition.New(-1 - i, y);

                    SquareModel leftSpawnSquareModel = new SquareModel(SquareType.None, rightSpawnPosition);
                    SquareModel rightSpawnSquareModel = new SquareModel(SquareType.None, leftSpawnPosition);

                    model.squares.Add(rightSpawnPosition.hash, new SquareModel(SquareType.None, rightSpawnPosition));
                    model.squares.Add(leftSpawnPosition.hash, new SquareModel(SquareType.None, leftSpawnPosition));

                    rightSpawnPosition.squareModel = leftSpawnSquareModel;
                    leftSpawnPosition.squareModel = rightSpawnSquareModel;
                }
            }

            // Adds the rows above and below, spanning x from -3 to width + 2 so the corners are
            // covered without overlapping the first pass. For the same 5 by 4 board, that is rows
            // 4 to 6 and -1 to -3 over 11 columns, 66 more squares.
            for (int j = 0; j < spawnExtension; j++)
            {
                for (int x = -spawnExtension; x < levelData.width + spawnExtension; x++)
                {
                    SquarePosition upSpawnPosition = SquarePosition.New(x, levelData.height + j);
                    SquarePosition bottomSpawnPosition = SquarePosition.New(x, -1 - j);

                    SquareModel upSpawnSquareModel = new SquareModel(SquareType.None, bottomSpawnPosition);
                    SquareModel bottomSpawnSquareModel = new SquareModel(SquareType.None, upSpawnPosition);

                    model.squares.Add(bottomSpawnPosition.hash, new SquareModel(SquareType.None, bottomSpawnPosition));
                    model.squares.Add(upSpawnPosition.hash, new SquareModel(SquareType.None, upSpawnPosition));

                    bottomSpawnPosition.squareModel = upSpawnSquareModel;
                    upSpawnPosition.squareModel = bottomSpawnSquareModel;
                }
            }

            // The move limit and the per-type limits are kept by LimitManager.
            LimitManager.Instance.CreateLimitModel(levelData.moveLimit, levelData.limitData);

            foreach (GnomeData gnomeData in levelData.gnomes)
            {
                SquarePosition gnomePosition = SquarePosition.New(gnomeData.x, gnomeData.y);
                GnomeModel gnomeModel = new GnomeModel(gnomePosition, gnomeData.gnomeType);

                model.gnomes.Add(gnomeModel);
            }

            // A portal links an entry square to an exit square; the gravity search follows it from
            // the exit back to the entry.
            foreach (PortalData portalData in levelData.portals)
            {
                SquarePosition inPosition = SquarePosition.New(portalData.inX, portalData.inY);
                SquarePosition outPosition = SquarePosition.New(portalData.outX, portalData.outY);
                PortalModel portalModel = new PortalModel(inPosition, outPosition);

                model.portals.Add(portalModel);
            }

            foreach (TutorialData tutorialData in levelData.tutorials)
            {
                TutorialModel tutorialModel = new TutorialModel(tutorialData.tutorialType);

                foreach (TutorialPositionData positionData in tutorialData.positions)
                {
                    tutorialModel.squarePositions.Add(SquarePosition.New(positionData.x, positionData.y));
                }

                // Each optional tutorial position is copied only when present; otherwise the model
                // keeps its default.
                if (tutorialData.primaryPosition != null)
                {
                    tutorialModel.primaryPosition = SquarePosition.New(tutorialData.primaryPosition.x, tutorialData.primaryPosition.y);
                }

                if (tutorialData.secondaryPosition != null)
                {
                    tutorialModel.secondaryPosition = SquarePosition.New(tutorialData.secondaryPosition.x, tutorialData.secondaryPosition.y);
                }

                if (tutorialData.arrowPosition != null)
                {
                    tutorialModel.arrowPosition = new Vector2(tutorialData.arrowPosition.x, tutorialData.arrowPosition.y);
                }

                if (tutorialData.bubblePosition != null)
                {
                    tutorialModel.bubblePosition = new Vector2(tutorialData.bubblePosition.x, tutorialData.bubblePosition.y);
                }

                tutorialModel.arrowAngle = tutorialData.arrowAngle;

                tutorialModel.bubbleTranslationKey = tutorialData.bubbleTranslationKey;
                tutorialModel.highlightMoves = tutorialData.highlightMoves;
                tutorialModel.highlightTargets = tutorialData.highlightTargets;

                model.tutorials.Add(tutorialModel);
            }

            // Area 0 covers the whole board and is always first in the list. Areas from the data
            // are appended after it as given, even if one of them also uses index 0.
            // activeBoardAreaIndex was reset to 0 above to match.
            BoardAreaModel defaultArea = new BoardAreaModel();
            defaultArea.index = 0;
            defaultArea.startPosition = SquarePosition.New(0, 0);
            defaultArea.endPosition = SquarePosition.New(levelData.width - 1, levelData.height - 1);
            defaultArea.isSeparated = true;
            model.boardAreas.Add(defaultArea);

            if (levelData.boardAreas.Count > 0)
            {
                foreach (BoardAreaData boardAreaData in levelData.boardAreas)
                {
                    BoardAreaModel boardAreaModel = new BoardAreaModel();
                    boardAreaModel.index = boardAreaData.index;
                    boardAreaModel.startPosition = SquarePosition.New(boardAreaData.startX, boardAreaData.startY);
                    boardAreaModel.endPosition = SquarePosition.New(boardAreaData.endX, boardAreaData.endY);
                    boardAreaModel.isSeparated = boardAreaData.isSeparated;
                    model.boardAreas.Add(boardAreaModel);
                }
            }

            return model;
        }

        /// <summary>
        /// Places the drops named in the level data in two passes: every fixed drop type first,
        /// then the RandomColor drops. Squares are looked up by position hash, so this needs the
        /// model Create built from the same LevelData, and a missing key throws.
        /// </summary>
        public static LevelModel CreateDrops(LevelModel levelModel, LevelData levelData)
        {
            foreach (SquareData squareData in levelData.squares)
            {
                SquarePosition squarePosition = SquarePosition.New(squareData.x, squareData.y);
                SquareModel squareModel = levelModel.squares[squarePosition.hash];

                if (squareData.squareType != SquareType.None && squareData.drop != null && squareData.drop.dropType != DropType.RandomColor)
                {
                    DropManager.Instance.CreateDropModel(squareModel, squareData.drop.dropType, true);
                }
            }

            foreach (SquareData squareData in levelData.squares) // This loop needs to be after fixed type drop initializing
            {
                SquarePosition squarePosition = SquarePosition.New(squareData.x, squareData.y);
                SquareModel squareModel = levelModel.squares[squarePosition.hash];

                if (squareData.squareType != SquareType.None && squareData.drop != null && squareData.drop.dropType == DropType.RandomColor)
                {
                    DropManager.Instance.CreateDropModel(squareModel, squareData.drop.dropType, true);
                }
            }

            return levelModel;
        }

        /// <summary>
        /// Sends each obstacle on a playable square to a manager by kind. Biscuit types go to
        /// GnomeManager as ice, wall sides to WallManager, Carpet1 to CarpetManager, and everything
        /// else to ObstacleManager. A square may carry several obstacles, which are handled in list
        /// order.
        /// </summary>
        public static LevelModel CreateObstacles(LevelModel levelModel, LevelData levelData)
        {
            bool haveWall = false;

            foreach (SquareData squareData in levelData.squares)
            {
                SquarePosition squarePosition = SquarePosition.New(squareData.x, squareData.y);
                SquareModel squareModel = levelModel.squares[squarePosition.hash];

                if (squareData.squareType != SquareType.None && squareData.obstacles != null)
                {
                    foreach (ObstacleData obstacleData in squareData.obstacles)
                    {
                        if (IsIce(obstacleData.obstacleType))
                        {
                            GnomeManager.Instance.CreateIceObstacleModel(squareModel, obstacleData.obstacleType);
                        }
                        else if (IsWall(obstacleData.obstacleType))
                        {
                            // CreateWallModel may return null; only non-null walls are recorded,
                            // and only they cause the wall checker to be injected below.
                            WallModel wallModel = WallManager.Instance.CreateWallModel(squareModel.pos, obstacleData.obstacleType);
                            if (wallModel != null)
                            {
                                levelModel.walls.Add(wallModel);
                                haveWall = true;
                            }
                        }
                        else if (IsCarpet(obstacleData.obstacleType))
                        {
                            CarpetManager.Instance.CreateCarpetModel(squareModel, obstacleData.obstacleType);
                        }
                        else
                        {
                            ObstacleManager.Instance.CreateObstacleModel(squareModel, obstacleData.obstacleType);
                        }
                    }
                }
            }

            // Injected once, after all walls exist, and skipped on levels without walls.
            if (haveWall)
            {
                WallManager.Instance.InjectWallChecker();
            }

            // Blocks of type None are skipped; all others are created at their position with their
            // item amount and drop types.
            foreach (BlockData blockData in levelData.blocks)
            {
                SquarePosition squarePosition = SquarePosition.New(blockData.x, blockData.y);

                if (blockData.blockType != BlockType.None)
                {
                    BlockModel blockModel = BlockManager.Instance.CreateBlockModel(squarePosition, blockData.blockType, blockData.itemAmount, blockData.dropTypes);
                    levelModel.blocks.Add(blockModel);
                }
            }

            // Each table cloth is stored as a block and also registered with TargetManager under
            // its own target type.
            foreach (TableClothData tableClothData in levelData.tableCloths)
            {
                BlockModel tableClothModel = BlockManager.Instance.CreateTableClothBlockModel(tableClothData);
                levelModel.blocks.Add(tableClothModel);
                TargetManager.Instance.RegisterTableClothTarget(tableClothData.targetType, tableClothModel);
            }

            return levelModel;
        }

        private static bool IsWall(ObstacleType obstacleType)
        {
            return (obstacleType == ObstacleType.WallUp || obstacleType == ObstacleType.WallDown
            || obstacleType == ObstacleType.WallLeft || obstacleType == ObstacleType.WallRight);
        }

        private static bool IsIce(ObstacleType obstacleType)
        {
            return (obstacleType == ObstacleType.Biscuit1 || obstacleType == ObstacleType.Biscuit2
            || obstacleType == ObstacleType.Biscuit3);
        }

        private static bool IsCarpet(ObstacleType obstacleType)
        {
            return (obstacleType == ObstacleType.Carpet1);
        }
    }
}
