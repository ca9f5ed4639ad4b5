/*
 * Holds the move limit of the current level and counts the drops and obstacles placed on the
 * board, per board, per level and per board area, so spawning can be checked against configured
 * caps. CreateLimitModel sets the moves and limits and starts fresh counters, and InitLevel resets
 * the first-move flag. Each TriggerMove spends a move and runs the first-move actions once. When
 * the remaining moves reach zero, it waits for animations to finish before completing or failing
 * the level. AddToCounter raises all three counts, DeleteFromCounter lowers the board and area
 * counts, and the limit checks compare those counts with the caps. CheckBoardAreaLimits returns
 * false while any target item is still present.
 */
using System.Collections;
using System.Collections.Generic;
using FluxCore;
using UnityEngine;
using Zenject;

namespace Match3
{
    public class LimitManager : MonoBehaviour
    {
        [Inject]
        private LogManager _logManager;
        
        [Inject]
        private LifeManager _lifeManager;

        [Inject]
        private MockScoreManager _mockScoreManager;
        
        [Inject]
        private Match3ResultTracker _match3ResultTracker;

        /// <summary>
        /// Set in Awake, so it refers to the last instance woken.
        /// </summary>
        public static LimitManager Instance;
        public MoveLimitView moveLimitView;
        /// <summary>
        /// Moves remaining; lowered by TriggerMove and raised by AddMove.
        /// </summary>
        private int currentMoveLimit = 0;
        /// <summary>
        /// Moves the level started with; TriggerMove compares against it to detect the first move.
        /// </summary>
        private int initialMoveLimit = 0;
        /// <summary>
        /// Only ever incremented in this class; neither CreateLimitModel nor InitLevel resets it.
        /// </summary>
        private int madeMoves = 0;
        /// <summary>
        /// Null until CreateLimitModel runs; every counter and limit method reads it.
        /// </summary>
        private LimitModel limitModel = null;
        /// <summary>
        /// Limits MakeFirstMoveActions to a single run per level start.
        /// </summary>
        private bool firstMoveMade = false;

        private void Awake()
        {
            Instance = this;
        }

        /// <summary>
        /// The model argument is not read here; moves and limits come from CreateLimitModel.
        /// </summary>
        public void InitLevel(LevelModel levelModel)
        {
            firstMoveMade = false;
            moveLimitView.UpdateMoveLimitView();
        }

        #region Functions
        /// <summary>
        /// Replacing limitModel also discards every count from the previous level. Limits are keyed
        /// by type, so two entries for the same type in the data make Dictionary.Add throw. With
        /// null limitData no limits exist and every limit check passes.
        /// </summary>
        public void CreateLimitModel(int moveLimit, LimitData limitData)
        {
            initialMoveLimit = moveLimit;
            currentMoveLimit = moveLimit;
            limitModel = new LimitModel();
            if (limitData != null)
            {
                foreach (DropLimitItemData dropLimit in limitData.dropLimits)
                {
                    LimitItem limitItem = new LimitItem();
                    limitItem.boardLimit = dropLimit.boardLimit;
                    limitItem.levelLimit = dropLimit.levelLimit;
                    limitItem.immediateProbability = dropLimit.immediateProbability;
                    limitModel.dropLimits.Add(dropLimit.dropType, limitItem);
                }

                foreach (ObstacleLimitItemData obstacleLimit in limitData.obstacleLimits)
                {
                    LimitItem limitItem = new LimitItem();
                    limitItem.boardLimit = obstacleLimit.boardLimit;
                    limitItem.levelLimit = obstacleLimit.levelLimit;
                    limitItem.immediateProbability = obstacleLimit.immediateProbability;
                    limitModel.obstacleLimits.Add(obstacleLimit.obstacleType, limitItem);
                }
            }
        }

        /// <summary>
        /// Example: with 20 initial moves, the first call leaves 19, which equals 20 - 1, and
        /// triggers the first-move actions. The call that leaves exactly 0 starts WaitForFail.
        /// </summary>
        public void TriggerMove()
        {
            currentMoveLimit--;
            madeMoves++;

            if (initialMoveLimit - 1 == currentMoveLimit)
            {
                MakeFirstMoveActions();
            }
            moveLimitView.UpdateMoveLimitView();
            if (currentMoveLimit == 0)
            {
                StartCoroutine(WaitForFail());
            }

            // The other managers are told about the move after the view update and after any end
            // check has started.
            BoosterManager.Instance.RegisterMove();
            JamManager.Instance.RegisterMove();
            MetricsManager.Instance.RecordMove();
            Match3SoundManager.Instance.RegisterMove();
        }

        /// <summary>
        /// Spends one life, logs the action, calls SpendBoosters and counts a try, passing the
        /// current level number from LevelManager. The flag makes later calls do nothing until
        /// InitLevel resets it.
        /// </summary>
        public void MakeFirstMoveActions()
        {
            if (!firstMoveMade)
            {
                firstMoveMade = true;
                _lifeManager.SpendLife(1, 100020, ServiceProvider.Instance.LevelManager.currentLevelNo);

                _logManager.logAction(100020, ServiceProvider.Instance.LevelManager.currentLevelNo, null);
                BoosterManager.Instance.SpendBoosters(100013);

                _match3ResultTracker.IncreaseTryCount();
            }
        }

        /// <summary>
        /// Polls every 0.25 seconds until no animation is registered, so effects of the last move
        /// finish first. Pending target commits are pushed before the targets are checked, and a
        /// level whose targets are all met completes even with no moves left.
        /// </summary>
        protected IEnumerator WaitForFail()
        {
            while (AnimationTracker.Instance.GetRegisteredAnimaitonCount() != 0)
            {
                yield return new WaitForSeconds(0.25f);
            }
            TargetManager.Instance.PushAllCommits();

            if (TargetManager.Instance.AreAllTargetsComplete())
            {
                StateManager.Instance.CompleteLevel();
            }
            else
            {
                //limit atman sonrasi efektler icin
                StateManager.Instance.FailLevel();
            }
        }

        /// <summary>
        /// False once no moves remain, including right after the last move.
        /// </summary>
        public bool CanMove()
        {
            return currentMoveLimit > 0;
        }

        /// <summary>
        /// Refreshes the view; initialMoveLimit is left unchanged.
        /// </summary>
        public void AddMove(int count)
        {
            currentMoveLimit += count;
            moveLimitView.UpdateMoveLimitView();
        }

        public int GetRemainingMoves()
        {
            return currentMoveLimit;
        }

        public int GetMadeMoves()
        {
            return madeMoves;
        }

        public int GetInitialMoves()
        {
            return initialMoveLimit;
        }

        public bool AnyMoveUsed()
        {
            return firstMoveMade;
        }

        /// <summary>
        /// Returns the first drop type, in dictionary order, that passes a random roll and both its
        /// board and level limits, or None. Unity's int Range(1, 100) yields 1 to 99. A probability
        /// of 30 therefore passes on 29 of 99 values, 100 always passes the roll, and 1 or less
        /// never does.
        /// </summary>
        public DropType GetImmediateDropType()
        {
            foreach (var item in limitModel.dropLimits.Keys)
            {
                var limit = limitModel.dropLimits[item];
                if (Random.Range(1, 100) < limit.immediateProbability
                    && CheckBoardLimit(item)
                    && CheckLevelLimit(item))
                {
                    return item;
                }
            }
            return DropType.None;
        }

        /// <summary>
        /// Same selection as for drops; the limit checks use the obstacle's base type.
        /// </summary>
        public ObstacleType GetImmediateObstacleType()
        {
            foreach (var item in limitModel.obstacleLimits.Keys)
            {
                var limit = limitModel.obstacleLimits[item];
                if (Random.Range(1, 100) < limit.immediateProbability
                    && CheckBoardLimit(item)
                    && CheckLevelLimit(item))
                {
                    return item;
                }
            }
            return ObstacleType.None;
        }

        /// <summary>
        /// Raises the board, level and area counts for the drop type. The area is taken from the
        /// position at pos + SquarePosition.Down when that square is a spawn point or a portal
        /// exit, otherwise from the square's own position.
        /// </summary>
        public void AddToCounter(SquareModel square, DropType dropType)
        {
            if (!limitModel.dropBoardCounts.ContainsKey(dropType))
            {
                limitModel.dropBoardCounts.Add(dropType, 0);
            }
            limitModel.dropBoardCounts[dropType]++;

            if (!limitModel.dropLevelCounts.ContainsKey(dropType))
            {
                limitModel.dropLevelCounts.Add(dropType, 0);
            }
            limitModel.dropLevelCounts[dropType]++;

            int areaIndex = 0;
            
            if (BoardManager.Instance.GetSquare(square.pos + SquarePosition.Down).isSpawnPoint || SpawnManager.Instance.IsPortalOutPoint(square.pos + SquarePosition.Down))
            {
                areaIndex = BoardManager.Instance.GetBoardAreaIndexOf(square.pos + SquarePosition.Down);
            }
            else
            {
                areaIndex = BoardManager.Instance.GetBoardAreaIndexOf(square.pos);
            }
            
            if (!limitModel.dropBoardAreaCounts.ContainsKey(areaIndex))
                limitModel.dropBoardAreaCounts[areaIndex] = new Dictionary<DropType, int>();
            
            if (!limitModel.dropBoardAreaCounts[areaIndex].ContainsKey(dropType))
                limitModel.dropBoardAreaCounts[areaIndex].Add(dropType, 0);
            
            limitModel.dropBoardAreaCounts[areaIndex][dropType]++;
        }

        /// <summary>
        /// Counts under the type GetBaseType returns, so variants with the same base type share one
        /// counter.
        /// </summary>
        public void AddToCounter(SquareModel square, ObstacleType type)
        {
            ObstacleType baseType = type.GetBaseType();
            if (!limitModel.obstacleBoardCounts.ContainsKey(baseType))
            {
                limitModel.obstacleBoardCounts.Add(baseType, 0);
            }
            limitModel.obstacleBoardCounts[baseType]++;

            if (!limitModel.obstacleLevelCounts.ContainsKey(baseType))
            {
                limitModel.obstacleLevelCounts.Add(baseType, 0);
            }
            limitModel.obstacleLevelCounts[baseType]++;

            int areaIndex = 0;
            
            if (BoardManager.Instance.GetSquare(square.pos + SquarePosition.Down).isSpawnPoint || SpawnManager.Instance.IsPortalOutPoint(square.pos + SquarePosition.Down))
            {
                areaIndex = BoardManager.Instance.GetBoardAreaIndexOf(square.pos + SquarePosition.Down);
            }
            else
            {
                areaIndex = BoardManager.Instance.GetBoardAreaIndexOf(square.pos);
            }

            if (!limitModel.obstacleBoardAreaCounts.ContainsKey(areaIndex))
                limitModel.obstacleBoardAreaCounts[areaIndex] = new Dictionary<ObstacleType, int>();
            
            if (!limitModel.obstacleBoardAreaCounts[areaIndex].ContainsKey(baseType))
                limitModel.obstacleBoardAreaCounts[areaIndex].Add(baseType, 0);
            
            limitModel.obstacleBoardAreaCounts[areaIndex][baseType]++;
        }

        /// <summary>
        /// Lowers only the board count and the count of the active board area. The level count is
        /// kept, so a level limit caps every item ever placed. Types that were never counted are
        /// ignored.
        /// </summary>
        public void DeleteFromCounter(DropType dropType)
        {
            if (limitModel.dropBoardCounts.ContainsKey(dropType))
            {
                limitModel.dropBoardCounts[dropType]--;
            }

            if (limitModel.dropBoardAreaCounts.ContainsKey(BoardManager.Instance.activeBoardAreaIndex) &&
                limitModel.dropBoardAreaCounts[BoardManager.Instance.activeBoardAreaIndex].ContainsKey(dropType))
            {
                limitModel.dropBoardAreaCounts[BoardManager.Instance.activeBoardAreaIndex][dropType]--;
            }
        }

        /// <summary>
        /// Same as for drops, using the base type for both counters.
        /// </summary>
        public void DeleteFromCounter(ObstacleType type)
        {
            ObstacleType baseType = type.GetBaseType();
            if (limitModel.obstacleBoardCounts.ContainsKey(baseType))
            {
                limitModel.obstacleBoardCounts[baseType]--;
            }
            
            if (limitModel.obstacleBoardAreaCounts.ContainsKey(BoardManager.Instance.activeBoardAreaIndex) &&
                limitModel.obstacleBoardAreaCounts[BoardManager.Instance.activeBoardAreaIndex].ContainsKey(baseType))
                limitModel.obstacleBoardAreaCounts[BoardManager.Instance.activeBoardAreaIndex][baseType]--;
        }

        /// <summary>
        /// Returns false at the first target whose items are still present. Those are listed
        /// obstacle variants or drops counted in the active area, cupcake, smoothie or pie blocks
        /// at positions ValidatePosition accepts, any gnome on the board, or a carpet covering only
        /// part of the base squares. It returns true when none of these hold.
        /// </summary>
        public bool CheckBoardAreaLimits()
        {
            if (CheckObstacleTargetBoardArea(
                TargetType.Box,
                ObstacleType.Box1,
                ObstacleType.Box2,
                ObstacleType.Box3,
                ObstacleType.Box4,
                ObstacleType.Box5))
                return false;

            if (CheckObstacleTargetBoardArea(
                TargetType.Biscuit,
                ObstacleType.Biscuit1,
                ObstacleType.Biscuit2,
                ObstacleType.Biscuit3))
                return false;

            if (CheckObstacleTargetBoardArea(
                TargetType.Chain,
                ObstacleType.Chain1,
                ObstacleType.Chain2))
                return false;

            if (CheckObstacleTargetBoardArea(
                TargetType.Coconut,
                ObstacleType.Coconut1,
                ObstacleType.Coconut2,
                ObstacleType.Coconut3))
                return false;

            if (CheckObstacleTargetBoardArea(
                TargetType.Stone,
                ObstacleType.Stone1,
                ObstacleType.Stone2,
                ObstacleType.Stone3))
                return false;

            if (CheckObstacleTargetBoardArea(
                TargetType.Candle,
                ObstacleType.Candle1,
                ObstacleType.Candle2))
                return false;

            if (CheckObstacleTargetBoardArea(
                TargetType.IceCube,
                ObstacleType.IceCube1,
                ObstacleType.IceCube2))
                return false;
            
            if (CheckObstacleTargetBoardArea(
                TargetType.Honey,
                ObstacleType.Honey1,
                ObstacleType.Honey2,
                ObstacleType.Honey3,
                ObstacleType.Honey4,
                ObstacleType.Honey5,
                ObstacleType.Honey6))
                return false;
            
            if (CheckObstacleTargetBoardArea(
                TargetType.IceCream,
                ObstacleType.IceCream1,
                ObstacleType.IceCream2))
                return false;
            
            if (CheckObstacleTargetBoardArea(
                TargetType.IceCreamSpecial,
                ObstacleType.IceCreamSpecial1,
                ObstacleType.IceCreamSpecial2))
                return false;

            if (CheckObstacleTargetBoardArea(
                TargetType.Jam,
                ObstacleType.Jam1))
                return false;
            
            
            if (CheckDropTargetBoardArea(
                TargetType.Almond,
                DropType.Almond))
                return false;
            
            if (CheckDropTargetBoardArea(
                TargetType.CookieAnimal1,
                DropType.CookieAnimal1))
                return false;

            if (TargetManager.Instance.IsTarget(TargetType.Cupcake))
            {
                foreach (var key in BlockManager.Instance.blockModels.Keys)
                {
                    if (BlockManager.Instance.blockModels[key].type == BlockType.CupcakeBlock)
                    {
                        if (BoardManager.Instance.ValidatePosition(key))
                            return false;
                    }
                }
            }

            if (TargetManager.Instance.IsTarget(TargetType.Smoothie))
            {
                foreach (var key in BlockManager.Instance.blockModels.Keys)
                {
                    if (BlockManager.Instance.blockModels[key].type == BlockType.SmoothieBlock)
                    {
                        if (BoardManager.Instance.ValidatePosition(key))
                            return false;
                    }
                }
            }

            if (TargetManager.Instance.IsTarget(TargetType.Pie))
            {
                foreach (var key in BlockManager.Instance.blockModels.Keys)
                {
                    if (BlockManager.Instance.blockModels[key].type == BlockType.PieBlock)
                    {
                        if (BoardManager.Instance.ValidatePosition(key) == true)
                            return false;
                    }
                }
            }

            if (TargetManager.Instance.IsTarget(TargetType.Gnome))
            {
                foreach (SquareModel item in BoardManager.Instance)
                {
                    if (GnomeManager.Instance.ContainsGnome(item.pos))
                    {
                        return false;
                    }
                }
            }

            if (TargetManager.Instance.IsTarget(TargetType.Carpet))
            {
                // Example: with 40 base squares, 10 carpeted returns false, while 0 or all 40
                // carpeted let the check pass.
                int total = 0, carpeted = 0;
                foreach (SquareModel item in BoardManager.Instance)
                {
                    if (item.type == SquareType.Base)
                    {
                        total++;
                        if (CarpetManager.Instance.HasCarpet(item.pos))
                        {
                            carpeted++;
                        }
                    }
                }
                if (carpeted > 0 && total != carpeted)
                {
                    return false;
                }
            }

            return true;
        }
        
        /// <summary>
        /// True when the active area has counts, the target is active and CanAdd accepts it, and at
        /// least one listed type has a positive count there. Convert.ToInt32 turns each per-type
        /// check into 1 or 0.
        /// </summary>
        bool CheckObstacleTargetBoardArea(TargetType targetType, params ObstacleType[] obstacleTypes)
        {
            if (limitModel.obstacleBoardAreaCounts.ContainsKey(BoardManager.Instance.activeBoardAreaIndex))
            {
                if (TargetManager.Instance.IsTarget(targetType) && TargetManager.Instance.CanAdd(targetType))
                {
                    Dictionary<ObstacleType, int> obstacleCounts = limitModel.obstacleBoardAreaCounts[BoardManager.Instance.activeBoardAreaIndex];
                    int obstacleCount = 0;
                    foreach (var obstacleItem in obstacleTypes)
                    {
                        obstacleCount += System.Convert.ToInt32(obstacleCounts.ContainsKey(obstacleItem) && obstacleCounts[obstacleItem] > 0);
                    }
                    if (obstacleCount > 0)
                        return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Works like the obstacle check but without the CanAdd condition.
        /// </summary>
        bool CheckDropTargetBoardArea(TargetType targetType, params DropType[] dropTypes)
        {
            if (limitModel.dropBoardAreaCounts.ContainsKey(BoardManager.Instance.activeBoardAreaIndex))
            {
                if (TargetManager.Instance.IsTarget(targetType))
                {
                    Dictionary<DropType, int> dropCounts = limitModel.dropBoardAreaCounts[BoardManager.Instance.activeBoardAreaIndex];
                    int dropCount = 0;
                    foreach (var dropItem in dropTypes)
                    {
                        dropCount += System.Convert.ToInt32(dropCounts.ContainsKey(dropItem) && dropCounts[dropItem] > 0);
                    }
                    if (dropCount > 0)
                        return true;
                }
            }
            return false;
        }
        
        /// <summary>
        /// Lowers only the level-wide count; board and area counts are untouched.
        /// </summary>
        [System.Obsolete("Portallar icin gecici cozum, kullanma")]
        public void DeleteFromLevelCounter(DropType dropType)
        {
            if (limitModel.dropLevelCounts.ContainsKey(dropType))
            {
                limitModel.dropLevelCounts[dropType]--;
            }
        }

        [System.Obsolete("Portallar icin gecici cozum, kullanma")]
        public void DeleteFromLevelCounter(ObstacleType obstacleType)
        {
            if (limitModel.obstacleLevelCounts.ContainsKey(obstacleType))
            {
                limitModel.obstacleLevelCounts[obstacleType]--;
            }
        }

        /// <summary>
        /// Compares strictly: with a board limit of 3, another item is refused once 3 are on the
        /// board.
        /// </summary>
        public bool CheckBoardLimit(DropType dropType)
        {
            if (limitModel.dropLimits.ContainsKey(dropType))
            {
                return (limitModel.dropLimits[dropType].boardLimit > GetBoardCount(dropType));
            }
            //limit konmamis ise sinirsiz drop uretilebilir
            return true;
        }

        /// <summary>
        /// A negative level limit means no level-wide cap. Example: a level limit of 5 with 5
        /// already placed returns false, while -1 always returns true.
        /// </summary>
        public bool CheckLevelLimit(DropType dropType)
        {
            if (limitModel.dropLimits.ContainsKey(dropType))
            {
                return (limitModel.dropLimits[dropType].levelLimit < 0 || limitModel.dropLimits[dropType].levelLimit > GetLevelCount(dropType));
            }
            return true;
        }

        /// <summary>
        /// Looks up both the limit and the count by base type.
        /// </summary>
        public bool CheckBoardLimit(ObstacleType type)
        {
            ObstacleType baseType = type.GetBaseType();
            if (limitModel.obstacleLimits.ContainsKey(baseType))
            {
                return (limitModel.obstacleLimits[baseType].boardLimit > GetBoardCount(baseType));
            }
            //limit konmamis ise sinirsiz obstacle uretilebilir
            return true;
        }

        public bool CheckLevelLimit(ObstacleType type)
        {
            ObstacleType baseType = type.GetBaseType();
            if (limitModel.obstacleLimits.ContainsKey(baseType))
            {
                return (limitModel.obstacleLimits[baseType].levelLimit < 0 || limitModel.obstacleLimits[baseType].levelLimit > GetLevelCount(baseType));
            }
            return true;
        }

        /// <summary>
        /// Returns 0 for types never counted; the obstacle versions below look up the base type.
        /// </summary>
        public int GetBoardCount(DropType dropType)
        {
            if (limitModel.dropBoardCounts.ContainsKey(dropType))
            {
                return limitModel.dropBoardCounts[dropType];
            }
            return 0;
        }

        public int GetLevelCount(DropType dropType)
        {
            if (limitModel.dropLevelCounts.ContainsKey(dropType))
            {
                return limitModel.dropLevelCounts[dropType];
            }
            return 0;
        }

        public int GetBoardCount(ObstacleType type)
        {
            ObstacleType baseType = type.GetBaseType();
            if (limitModel.obstacleBoardCounts.ContainsKey(baseType))
            {
                return limitModel.obstacleBoardCounts[baseType];
            }
            return 0;
        }

        public int GetLevelCount(ObstacleType type)
        {
            ObstacleType baseType = type.GetBaseType();
            if (limitModel.obstacleLevelCounts.ContainsKey(baseType))
            {
                return limitModel.obstacleLevelCounts[baseType];
            }
            return 0;
        }
        #endregion
    }
}
