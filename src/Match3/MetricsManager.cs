/*
 * Collects per-level play statistics and turns them into analytics payloads sent through the
 * injected log manager. Gameplay code calls the Record methods as moves, shuffles, boosters,
 * power-ups and rainbow combos happen, and these update counters held on this MonoBehaviour. Init
 * must run at level start after the board and targets exist: it resets every counter, then
 * snapshots the starting durability of obstacle-based targets. The Send methods each build a fresh
 * extras dictionary from these counters plus live state read from singletons such as LimitManager,
 * TargetManager and LevelManager, so the logged ratios compare the current board against that
 * snapshot.
 */
using Zenject;
using System.Collections.Generic;
using UnityEngine;

namespace Match3
{
    public class MetricsManager : MonoBehaviour
    {
        #region Injections

        [Inject] private com.calnero.managers.inventoryManager.InventoryManager inventoryManager;
        [Inject] private LifeManager lifeManager;
        [Inject] private LogManager _logManager;
        [Inject] private MockScoreManager _mockScoreManager;
        [Inject] private Match3ResultTracker _match3ResultTracker;
        [Inject] private LevelManager _levelManager;

        #endregion

        #region Publics

        /// <summary>
        /// Assigned in Awake to whichever instance woke last, giving code without injection a
        /// global handle.
        /// </summary>
        public static MetricsManager Instance;

        #endregion

        #region Basics
        int shuffleCount = 0;
        int extraMovesTakenCount = 0;
        int movesMadeCount = 0;
        int createdPowerUpCount = 0;
        int usedComboCount = 0;
        /// <summary>
        /// Filled lazily by RecordPowerUpUse, so only drop types that were actually triggered
        /// appear as keys.
        /// </summary>
        Dictionary<DropType, int> usedPoweredUpCounts = new Dictionary<DropType, int>();
        /// <summary>
        /// Holds the five keys seeded in Clear; RecordBoosterUse increments through the indexer and
        /// relies on that seeding.
        /// </summary>
        Dictionary<BoosterType, int> usedBoosterCounts = new Dictionary<BoosterType, int>();
        /// <summary>
        /// Snapshot of each durability-tracked target's total at level start, keyed by target;
        /// GetTargetCompleteRatio divides by these values.
        /// </summary>
        Dictionary<TargetType, int> initialDurabilityScores = new Dictionary<TargetType, int>();

        /// <summary>
        /// Rainbow counters: total uses, then the per-partner splits that feed the rainbowCombo log
        /// keys.
        /// </summary>
        int usedRainbowCount;
        int usedRainbowComboCount;
        int usedRainbowBombCount;
        int usedRainbowFireworkCount;
        int usedRainbowPlaneCount;
        int usedRainbowRainbowCount;

        void Awake()
        {
            Instance = this;
        }

        /// <summary>
        /// Clear must run before PrepareInitialTargetCounts, because the latter uses
        /// Dictionary.Add, which throws ArgumentException on a key left over from a previous level.
        /// </summary>
        public void Init()
        {
            Clear();
            PrepareInitialTargetCounts();
        }

        public void RecordPowerUpUse(DropType powerUpType)
        {
            // The first use of a type inserts 1 and later uses increment, e.g. two Bomb uses leave
            // {Bomb: 2}.
            if (usedPoweredUpCounts.ContainsKey(powerUpType))
            {
                usedPoweredUpCounts[powerUpType]++;
            }
            else
            {
                usedPoweredUpCounts.Add(powerUpType, 1);
            }
        }

        public void RecordCreatedPowerUp()
        {
            createdPowerUpCount++;
        }

        public void RecordShuffle()
        {
            shuffleCount++;
        }

        /// <summary>
        /// movesMadeCount is the denominator for both ratio keys in GenerateLogExtras.
        /// </summary>
        public void RecordMove()
        {
            movesMadeCount++;
        }

        public void RecordBoosterUse(BoosterType boosterType)
        {
            // The indexer read throws KeyNotFoundException for a booster type not seeded by Clear,
            // so Init or Clear has to have run first.
            usedBoosterCounts[boosterType] += 1;
        }

        public void RecordComboUse()
        {
            usedComboCount++;
        }

        public void RecordRainbowUse(DropType selectedType)
        {
            usedRainbowCount++;
            switch (selectedType)
            {
                case DropType.Bomb:
                    usedRainbowBombCount++;
                    break;
                case DropType.Plane:
                    usedRainbowPlaneCount++;
                    break;
                case DropType.Rainbow:
                    usedRainbowRainbowCount++;
                    break;
                case DropType.FireworkHorizontal:
                case DropType.FireworkVertical:
                    usedRainbowFireworkCount++;
                    break;
                default:
                    break;
            }

            // Recomputed as the sum of the four partner counts, so a rainbow used with a type
            // outside the switch raises usedRainbowCount only; e.g. one Bomb pairing plus one
            // other use gives usedRainbowCount 2 and usedRainbowComboCount 1.
            usedRainbowComboCount = usedRainbowBombCount + usedRainbowPlaneCount + usedRainbowRainbowCount + usedRainbowFireworkCount;
        }

        /// <summary>
        /// 额外步数 使用记录
        /// </summary>
        public void RecordExtraMoveBuy()
        {
            extraMovesTakenCount++;
        }

        public int GetExtraMoveBuyCount()
        {
            return extraMovesTakenCount;
        }

        /// <summary>
        /// Sums over the seeded booster entries; it stays 0 until RecordBoosterUse is called, and
        /// that result drives the anyBoostersUsed flag.
        /// </summary>
        int GetTotalUsedBoosterCount()
        {
            var res = 0;
            foreach (var tmp in usedBoosterCounts.Values)
            {
                res += tmp;
            }
            return res;
        }

        /// <summary>
        /// Adds every recorded power-up activation across all drop types; an empty dictionary
        /// yields 0.
        /// </summary>
        public int GetUsedPowerUpCount()
        {
            var res = 0;
            foreach (var tmp in usedPoweredUpCounts.Values)
            {
                res += tmp;
            }
            return res;
        }

        public void SendBoosterUseLog(BoosterType boosterType)
        {
            // These three booster types share one action code, and every other booster type goes
            // to the second; the enum value cast to int is the logged parameter.
            if (boosterType == BoosterType.Rainbow || boosterType == BoosterType.BombAndFirework || boosterType == BoosterType.DoublePlanes)
            {
                _logManager.logAction(100013, (int)boosterType, GenerateLogExtras(),
                    gwcResourceEntityID : 0);
            }
            else
            {
                _logManager.logAction(100014, (int)boosterType, GenerateLogExtras(),
                    gwcResourceEntityID : 0);
            }
        }

        /// <summary>
        /// 关卡失败
        /// </summary>
        public void SendLevelFailLogs()
        {
            _logManager.logAction(100002, ServiceProvider.Instance.LevelManager.currentLevelNo,
                GenerateLogExtras(), gwcResourceEntityID: 0);
        }

        /// <summary>
        /// 关卡通过
        /// </summary>
        public void SendLevelCompleteLogs()
        {
            _logManager.logAction(LogConstants.LevelComplete, ServiceProvider.Instance.LevelManager.currentLevelNo,
                GenerateLogExtras(), gwcResourceEntityID: 0);

            // A state entry with a null payload follows the level-complete action.
            _logManager.logState(100021, null, gwcResourceEntityID: 0);
        }

        /// <summary>
        /// 关卡退出
        /// </summary>
        public void SendLevelQuitLogs()
        {
            _logManager.logAction(100003, ServiceProvider.Instance.LevelManager.currentLevelNo,
                GenerateLogExtras(), gwcResourceEntityID: 0);
        }

        public void SendLevelLogs()
        {
            // Nothing is logged for levels where no extra moves were bought.
            if (extraMovesTakenCount > 0)
            {
                _logManager.logAction(100009, extraMovesTakenCount, GenerateLogExtras(),
                    gwcResourceEntityID: 0);
            }
        }

        public Dictionary<string, object> GenerateLogExtras()
        {
            // A new dictionary is built per call, so each log gets its own copy of the scalar
            // values; the boosterStats entry, however, is the live usedBoosterCounts instance
            // itself, since Dictionary is a reference type.
            Dictionary<string, object> logExtras = new Dictionary<string, object>();

            logExtras.Add("anyBoostersUsed", GetTotalUsedBoosterCount() > 0); //玩家本次是否使用道具进行
            logExtras.Add("boosterStats", usedBoosterCounts); //道具使用情况
            logExtras.Add("extraMovesUsed", extraMovesTakenCount > 0); //玩家本次是否使用额外步数
            logExtras.Add("extraMovesTotal", extraMovesTakenCount); //额外步数使用情况
            logExtras.Add("movesLeft", LimitManager.Instance.GetRemainingMoves()); //玩家本次进行剩余的步数

            logExtras.Add("movesMade", movesMadeCount); //玩家本次进行已用的步数
            logExtras.Add("movesBegin", LimitManager.Instance.GetInitialMoves()); //玩家本次进行初始步数
            logExtras.Add("powerupUsed", GetUsedPowerUpCount()); //玩家本次游戏中触发消除的特效个数
            logExtras.Add("powerupCombo", usedComboCount); //玩家触发特效动画的总次数

            logExtras.Add("rainbowComboTotal", usedRainbowComboCount);
            logExtras.Add("rainbowComboBomb", usedRainbowBombCount);
            logExtras.Add("rainbowComboPlane", usedRainbowPlaneCount);
            logExtras.Add("rainbowComboRainbow", usedRainbowRainbowCount);
            logExtras.Add("rainbowComboFirework", usedRainbowFireworkCount);
            // Both ratio keys are left out when no move has been made, keeping a zero denominator
            // out of the payload; e.g. 3 rainbow combos over 12 moves gives 0.25.
            if (movesMadeCount > 0)
            {
                logExtras.Add("rainbowComboRatio", ((float)usedRainbowComboCount / movesMadeCount));
            }

            logExtras.Add("randomLevel", ServiceProvider.Instance.LevelManager.IsRandomMode()); //是否随机关卡
            if (movesMadeCount > 0)
            {
                // Unlike rainbowComboRatio, this one is stored as a two-decimal string: 3
                // power-ups created over 8 moves gives "0.38".
                logExtras.Add("powerupRatio", ((float)createdPowerUpCount / movesMadeCount).ToString("0.00"));
            }

            logExtras.Add("shuffle", shuffleCount);

            if (TargetManager.Instance.currentTargets.Count > 0)
            {
                // Keys are 1-based in target order (target1, target2, ...), each holding a
                // completion ratio formatted to two decimals.
                for (int i = 0; i < TargetManager.Instance.currentTargets.Count; i++)
                {
                    TargetModel targetModel = TargetManager.Instance.currentTargets[i];
                    logExtras.Add("target" + (i + 1), GetTargetCompleteRatio(targetModel).ToString("0.00"));
                }
            }

            logExtras.Add("tryNumber", _match3ResultTracker.GetTryCount());
            logExtras.Add("easyMode", _levelManager.IsEasyMode());
            return logExtras;
        }

        #endregion

        #region Utils

        /// <summary>
        /// Durability-tracked targets report the removed fraction of their starting total: initial
        /// 10 and current 4 give (10 - 4) / 10 = 0.6. Other targets fall back to current / goal,
        /// e.g. 3 of 12 gives 0.25. Each key stored by PrepareInitialTargetCounts has a matching
        /// case, so the current score is measured the same way as the snapshot.
        /// </summary>
        private float GetTargetCompleteRatio(TargetModel targetModel)
        {
            if (initialDurabilityScores.ContainsKey(targetModel.targetType))
            {
                var initialScore = initialDurabilityScores[targetModel.targetType];
                var currentScore = 0;

                switch (targetModel.targetType)
                {
                    case TargetType.Box:
                        currentScore = GetObstacleDurabilityScore(ObstacleType.Box1, ObstacleType.Box2, ObstacleType.Box3,
                            ObstacleType.Box4);
                        break;

                    case TargetType.Candle:
                        currentScore = GetObstacleDurabilityScore(ObstacleType.Candle1, ObstacleType.Candle2);
                        break;

                    case TargetType.Honey:
                        currentScore = GetObstacleDurabilityScore(ObstacleType.Honey1, ObstacleType.Honey2, ObstacleType.Honey3,
                            ObstacleType.Honey4, ObstacleType.Honey5, ObstacleType.Honey6);
                        break;

                    case TargetType.Gnome:
                        currentScore = GetGnomeDurabilityScore();
                        break;

                    case TargetType.Almond:
                        currentScore = GetAlmondDurabilityScore();
                        break;

                    case TargetType.CookieAnimal1:
                        currentScore = GetTeaCupDurabilityScore();
                        break;

                    default:
                        break;
                }

                var diff = initialScore - currentScore;
                return (float) diff / initialScore;
            }
            else
            {
                return (float) targetModel.current / targetModel.goal;
            }
        }

        /// <summary>
        /// Prepare initial target counts that are worth durability score.
        /// Should be invoked before the level start.
        /// </summary>
        private void PrepareInitialTargetCounts()
        {
            // Only targets present in this level get an entry, so GetTargetCompleteRatio uses
            // goal-based ratios for all others.
            if (TargetManager.Instance.IsTarget(TargetType.Box))
            {
                var boxCount = GetObstacleDurabilityScore(ObstacleType.Box1, ObstacleType.Box2, ObstacleType.Box3,
                    ObstacleType.Box4);
                initialDurabilityScores.Add(TargetType.Box, boxCount);
            }

            if (TargetManager.Instance.IsTarget(TargetType.Candle))
            {
                var candleCount = GetObstacleDurabilityScore(ObstacleType.Candle1, ObstacleType.Candle2);
                initialDurabilityScores.Add(TargetType.Candle, candleCount);
            }

            if (TargetManager.Instance.IsTarget(TargetType.Honey))
            {
                var honeyCount = GetObstacleDurabilityScore(ObstacleType.Honey1, ObstacleType.Honey2, ObstacleType.Honey3,
                    ObstacleType.Honey4, ObstacleType.Honey5, ObstacleType.Honey6);
                initialDurabilityScores.Add(TargetType.Honey, honeyCount);
            }

            if (TargetManager.Instance.IsTarget(TargetType.Gnome))
            {
                var gnomeCount = GetGnomeDurabilityScore();
                initialDurabilityScores.Add(TargetType.Gnome, gnomeCount);
            }

            if (TargetManager.Instance.IsTarget(TargetType.Almond))
            {
                var almondCount = GetAlmondDurabilityScore();
                initialDurabilityScores.Add(TargetType.Almond, almondCount);
            }

            if (TargetManager.Instance.IsTarget(TargetType.CookieAnimal1))
            {
                var teaCupCount = GetTeaCupDurabilityScore();
                initialDurabilityScores.Add(TargetType.CookieAnimal1, teaCupCount);
            }
        }

        /// <summary>
        /// Sums the durability of every obstacle on the board whose type is in the list, scanning
        /// the board once per listed type; e.g. one Box1 at durability 1 and one Box3 at durability
        /// 3 give 4.
        /// </summary>
        private int GetObstacleDurabilityScore(params ObstacleType[] types)
        {
            int totalDurability = 0;
            foreach (var t in types)
            {
                foreach (var sm in BoardManager.Instance.GetAllSquares().Values)
                {
                    if (sm.HasObstacle())
                    {
                        foreach (var og in sm.container.obstacles)
                        {
                            if (og.type == t)
                            {
                                totalDurability += og.durability;
                            }
                        }
                    }
                }
            }

            return totalDurability;
        }

        /// <summary>
        /// Adds the durability of the ice obstacle at each template position of each gnome;
        /// positions with no ice obstacle add nothing.
        /// </summary>
        private int GetGnomeDurabilityScore()
        {
            var totalCount = 0;
            var allGnomes = GnomeManager.Instance.GetGnomes();
            foreach (var gnome in allGnomes.Keys)
            {
                var positions = gnome.templatePositions;
                foreach (var pos in positions)
                {
                    var obsModel = GnomeManager.Instance.GetIceObstacle(pos);
                    if (obsModel != null)
                    {
                        totalCount += obsModel.durability;
                    }
                }
            }

            return totalCount;
        }

        private int GetAlmondDurabilityScore()
        {
            var totalCount = 0;
            foreach (var sm in BoardManager.Instance.GetAllSquares().Values)
            {
                // Counts only honey layers covering almond drops, summing every honey obstacle on
                // such a square.
                if (sm.HasDrop() && sm.container.drop.type == DropType.Almond && sm.HasObstacle())
                {
                    foreach (var og in sm.container.obstacles)
                    {
                        if (ObstacleManager.Instance.IsHoney(og.type))
                        {
                            totalCount += og.durability;
                        }
                    }
                }
            }

            return totalCount;
        }

        /// <summary>
        /// Scores the tea-cup work still to do as distance left to travel: 25 points for each unit
        /// of the goal that is neither collected nor still in the level's drop pool, plus, for each
        /// cup on the board, the number of fall steps its simulated path takes to an exit. Returns
        /// 0 when TargetManager gives no model for this target.
        /// </summary>
        private int GetTeaCupDurabilityScore()
        {
            int totalPointsToCollect = 0;

            var teaCupTarget = TargetManager.Instance.GetTargetModel(TargetType.CookieAnimal1);
            if (teaCupTarget != null)
            {
                var teaCupDropCountInPool = LimitManager.Instance.GetLevelCount(DropType.CookieAnimal1);

                // Clamped at zero; e.g. goal 6, collected 1 and 2 still in the pool give 3 units,
                // which is 75 points.
                var droppedCount = Mathf.Max(teaCupTarget.goal - teaCupTarget.current - teaCupDropCountInPool, 0);

                totalPointsToCollect += droppedCount * 25;

                foreach (var sm in BoardManager.Instance.GetAllSquares().Values)
                {
                    if (sm.HasDrop() && sm.container.drop.type == DropType.CookieAnimal1)
                    {
                        var tempCount = 0;
                        var tempPos = sm.pos;
                        // Step cap: tempCount ends at no more than 51, so a path that never
                        // reaches an exit still stops.
                        while (tempCount <= 50)
                        {
                            // A portal entry counts as one step and moves to its paired out point
                            // before falling continues.
                            if (SpawnManager.Instance.IsPortalInPoint(tempPos))
                            {
                                tempPos = SpawnManager.Instance.GetPortalOutPointOf(tempPos);
                            }
                            else
                            {
                                // Falling prefers straight down, then bottom-left, then
                                // bottom-right, and accepts only squares that exist and whose type
                                // is not None.
                                if ((tempPos + SquarePosition.Down).squareModel != null &&
                                    (tempPos + SquarePosition.Down).squareModel.type != SquareType.None)
                                {
                                    tempPos += SquarePosition.Down;
                                }
                                else if ((tempPos + SquarePosition.BottomLeft).squareModel != null &&
                                         (tempPos + SquarePosition.BottomLeft).squareModel.type != SquareType.None)
                                {
                                    tempPos += SquarePosition.BottomLeft;
                                }
                                else if ((tempPos + SquarePosition.BottomRight).squareModel != null &&
                                         (tempPos + SquarePosition.BottomRight).squareModel.type != SquareType.None)
                                {
                                    tempPos += SquarePosition.BottomRight;
                                }
                                else
                                {
                                    break; //找不到下一个落点 
                                }

                                // Reaching an exit point counts the final move and stops; e.g. a
                                // cup two squares above an exit scores 2.
                                if (tempPos.squareModel.isExitPoint)
                                {
                                    tempCount++;
                                    break;
                                }
                            }

                            tempCount++;
                        }

                        // A cup with no legal move adds only the steps taken so far, or 0 if it
                        // cannot move at all.
                        totalPointsToCollect += tempCount;
                    }
                }
            }
            else
            {
                return 0;
            }

            return totalPointsToCollect;
        }

        #endregion

        /// <summary>
        /// Resets every counter and re-seeds the five booster keys at 0, which RecordBoosterUse and
        /// GetTotalUsedBoosterCount rely on; the durability snapshot is emptied so
        /// PrepareInitialTargetCounts can add fresh entries.
        /// </summary>
        public void Clear()
        {
            usedPoweredUpCounts.Clear();

            usedBoosterCounts.Clear();
            usedBoosterCounts.Add(BoosterType.Hammer, 0);
            usedBoosterCounts.Add(BoosterType.RainbowHammer, 0);
            usedBoosterCounts.Add(BoosterType.Rainbow, 0);
            usedBoosterCounts.Add(BoosterType.BombAndFirework, 0);
            usedBoosterCounts.Add(BoosterType.DoublePlanes, 0);

            shuffleCount = 0;
            extraMovesTakenCount = 0;
            movesMadeCount = 0;
            createdPowerUpCount = 0;
            usedComboCount = 0;

            usedRainbowBombCount = 0;
            usedRainbowPlaneCount = 0;
            usedRainbowFireworkCount = 0;
            usedRainbowRainbowCount = 0;
            usedRainbowCount = 0;
            usedRainbowComboCount = 0;

            initialDurabilityScores.Clear();
        }
    }
}
