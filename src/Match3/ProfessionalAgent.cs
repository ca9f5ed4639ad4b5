/*
 * Plays the board automatically by scoring every candidate move and playing the best one each
 * turn. Each MakeMove rebuilds the feature map and collects candidate moves as MoveTuple entries:
 * combo swaps, power-up activations (double-click or swap with a neighbour) and plain match swaps.
 * It scores each candidate by summing GetBaseValue over the squares it would hit, sorts them and
 * sends the top one to PlayerControlManager. The coroutine waits for board animations to settle
 * before each move and stops once moves run out or the board leaves the Unlocked and Lock states.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Match3
{
    public class ProfessionalAgent : MonoBehaviour, IAutoPlayAgent
    {
        private Action onComplete;
        private Action onAboutToLose;
        /// <summary>
        /// Per-position feature scores, rebuilt by CalculateFeatures at the start of every move and
        /// read back through GetValue.
        /// </summary>
        private Dictionary<SquarePosition, float> featureMap = new Dictionary<SquarePosition, float>();
        private Coroutine playCoroutine;
        
        /// <summary>
        /// These consumers are only queried here, for the squares a power-up or combo would hit and
        /// for the score of a target square.
        /// </summary>
        private PlaneConsumer planeConsumer = new PlaneConsumer();
        private RainbowConsumer rainbowConsumer = new RainbowConsumer();
        private BombConsumer bombConsumer = new BombConsumer();
        private FireworkConsumer fireworkConsumer = new FireworkConsumer();
        
        /// <summary>
        /// Applied once per plane taking part in a move, so a plane-plane combo is scaled by 1.25 ×
        /// 1.25 = 1.5625.
        /// </summary>
        private float planeMultiplier = 1.25f;

        public void StartPlay(Action onComplete, Action onAboutToLose = null)
        {
            this.onComplete = onComplete;
            this.onAboutToLose = onAboutToLose;
            playCoroutine = StartCoroutine(PlayCoroutine());
        }

        private IEnumerator PlayCoroutine()
        {
            while (LimitManager.Instance.GetRemainingMoves() > 0 &&
                   (StateManager.Instance.state == BoardState.Unlocked ||
                    StateManager.Instance.state == BoardState.Lock))
            {
                // Polls every half second until no animations are registered, so hints are read
                // from a settled board rather than mid-cascade.
                while (AnimationTracker.Instance.GetRegisteredAnimaitonCount() > 0)
                {
                    yield return new WaitForSeconds(0.5f);
                }
                MakeMove();
                yield return new WaitForSeconds(1f);
            }

            yield return new WaitForSeconds(1f);
            onComplete();
        }

        private void MakeMove()
        {
            CalculateFeatures();
            var tuples = new List<MoveTuple>();
            var comboHints = HintManager.Instance.FindAllComboHints(); // 在地图上所有可行的组合交换
            foreach (var comboHint in comboHints)
            {
                // 对每一个可行的组合交换
                var tuple = new MoveTuple();
                tuple.comboHint = comboHint;
                var comboEffectedSquares = GetComboEffectedSquares(comboHint.primary, comboHint.secondary); // 计算出该组合将要影响的砖块
                foreach (var squarePosition in comboEffectedSquares)
                {
                    tuple.score += GetBaseValue(TriggerSource.PowerUp, squarePosition); // 累加该砖块上物体可获得的分数
                }

                // Both cells are checked separately, so a combo with a plane in either cell gets
                // one multiplier and a plane-plane combo gets two.
                if (comboHint.primary.squareModel.container.drop.type == DropType.Plane)
                {
                    tuple.score *= planeMultiplier; // 如果该组合包含了飞机，则乘上一定的权重
                }
                
                if (comboHint.secondary.squareModel.container.drop.type == DropType.Plane)
                {
                    tuple.score *= planeMultiplier; // 如果该组合包含了飞机，则乘上一定的权重
                }
                
                tuples.Add(tuple);
            }

            // Power-up candidates come from this class's own board scan rather than HintManager;
            // each gets a double-click tuple scored at its own position.
            var powerUpHints = FindPowerUpHint();
            foreach (var powerUpHint in powerUpHints)
            {
                var tuple = new MoveTuple();
                tuple.powerUpHint = powerUpHint;
                var type = powerUpHint.squareModel.container.drop.type;
                var powerupEffectedSquares = GetPowerUpEffectedSquares(type, powerUpHint); // 对该道具将触发的效果进行计算
                foreach (var squarePosition in powerupEffectedSquares)
                {
                    tuple.score += GetBaseValue(TriggerSource.PowerUp, squarePosition);
                }

                if (powerUpHint.squareModel.container.drop.type == DropType.Plane)
                {
                    tuple.score *= planeMultiplier;
                }

                tuples.Add(tuple);

                // Besides the double-click, each power-up may be swapped into a neighbour. That
                // tuple is scored as if the power-up fired at the neighbour's cell, and
                // powerUpSwapDiff records the direction for OnSwap.
                foreach (var fourNeighbour in SquarePosition.FourNeighbours)
                {
                    var neighbourSquare = (powerUpHint + fourNeighbour).squareModel;
                    // A neighbour qualifies only if it has content and can be swapped, has no wall
                    // between it and the power-up, and either carries no obstacle or the obstacle
                    // returned by GetPriorObstacle allows matching.
                    var isValidNeighbour = !neighbourSquare.IsEmpty() && neighbourSquare.IsSwapable() &&
                                           !WallManager.Instance.IsWallBlockingBetween(neighbourSquare.pos,
                                               powerUpHint) &&
                                           (!neighbourSquare.container.HasObstacle() ||
                                            ObstacleManager.Instance.GetPriorObstacle(neighbourSquare.pos)
                                                .allowMatch);
                    if (isValidNeighbour)
                    {
                        var fourNeighbourTuple = new MoveTuple();
                        fourNeighbourTuple.powerUpHint = powerUpHint;
                        fourNeighbourTuple.powerUpSwapDiff = fourNeighbour;
                        var fourNeighbourPositions = GetPowerUpEffectedSquares(type, neighbourSquare.pos);
                        foreach (var squarePosition in fourNeighbourPositions)
                        {
                            fourNeighbourTuple.score += GetBaseValue(TriggerSource.PowerUp, squarePosition); // 对道具触发的砖块进行计算
                        }

                        // The multiplier checks the power-up's own drop type, because the
                        // neighbour swap fires that same power-up.
                        if (powerUpHint.squareModel.container.drop.type == DropType.Plane)
                        {
                            fourNeighbourTuple.score *= planeMultiplier;
                        }
                        
                        tuples.Add(fourNeighbourTuple);
                    }
                }
            }

            var swapHints = HintManager.Instance.FindAllSwapHints();
            foreach (var swapHint in swapHints)
            {
                var tuple = new MoveTuple();
                tuple.swapHint = swapHint;
                var swapEffectedPositions = GetSwapEffectedSquares(swapHint); // 寻找交换会影响到的砖块
                foreach (var squarePosition in swapEffectedPositions)
                {
                    tuple.score += GetBaseValue(TriggerSource.Neighbor, squarePosition); // 对交换进行计算
                }

                // A swap whose template creates a power-up gets a fixed 1.25 boost on top of its
                // cell scores.
                if (swapHint.template.powerUp != DropType.None)
                {
                    tuple.score *= 1.25f;
                }
                
                tuples.Add(tuple);
            }

            tuples.Sort((f1, f2) => f2.score.CompareTo(f1.score)); // 对结果进行排序，优先选择价值高的方式

            // With no candidates the agent makes no move this turn, and the coroutine tries again
            // after its one-second wait.
            if (tuples.Count == 0)
            {
                return;
            }
            

            var maxValueHintTuple = tuples[0];
            if (maxValueHintTuple.comboHint != null)
            {
                var comboHint = maxValueHintTuple.comboHint;
                PlayerControlManager.Instance.OnSwap(comboHint.secondary, comboHint.primary - comboHint.secondary);
            }
            else if (maxValueHintTuple.powerUpHint != null)
            {
                // A set powerUpSwapDiff marks a neighbour-swap tuple; otherwise the power-up is
                // activated in place by double-click.
                if (maxValueHintTuple.powerUpSwapDiff != null)
                {
                    PlayerControlManager.Instance.OnSwap(maxValueHintTuple.powerUpHint,
                        maxValueHintTuple.powerUpSwapDiff);
                }
                else
                {
                    PlayerControlManager.Instance.OnDoubleClick(maxValueHintTuple.powerUpHint);
                }
            }
            else if (maxValueHintTuple.swapHint != null)
            {
                // Rebuilds the positions for this fitted template. Each template cell is shifted
                // onto the board by mainPos minus offsetPosition, cells other than mainPos become
                // secondary positions, and the main cell records primaryPos. The swap then moves
                // from mainPos toward primaryPos.
                var hintPositions = new HintManager.HintPositions();
                var swapHintTemplate = maxValueHintTuple.swapHint;
                foreach (var squarePosition in swapHintTemplate.template.positions)
                {
                    // Example: mainPos (4,3), offsetPosition (0,1) and template cell (0,2) give
                    // board cell (4,4).
                    var targetPosition = swapHintTemplate.mainPos + squarePosition - swapHintTemplate.offsetPosition;
                    if (!targetPosition.Equals(swapHintTemplate.mainPos))
                    {
                        hintPositions.secondaryPositions.Add(targetPosition);
                    }
                    else
                    {
                        hintPositions.primaryPosition = swapHintTemplate.primaryPos;
                    }
                }
                hintPositions.targetPosition = swapHintTemplate.mainPos;
                PlayerControlManager.Instance.OnSwap(hintPositions.targetPosition,
                    hintPositions.primaryPosition - hintPositions.targetPosition);
            }
        }

        /// <summary>
        /// Lists every square that holds a power-up drop and has no obstacle on it.
        /// </summary>
        private List<SquarePosition> FindPowerUpHint()
        {
            var powerUps = new List<SquarePosition>();
            foreach (SquareModel square in BoardManager.Instance)
            {
                if (square.HasDrop() && !square.HasObstacle() &&
                    PowerUpManager.Instance.IsPowerUp(square.container.drop))
                {
                    powerUps.Add(square.pos);
                }
            }

            return powerUps;
        }

        /// <summary>
        /// Clears and rebuilds featureMap from scratch. Each of the n squares spreads its value
        /// over all n squares, so the cost grows with the square of the board size.
        /// </summary>
        private void CalculateFeatures()
        {
            featureMap.Clear();
            foreach (SquareModel square in BoardManager.Instance) // 对每一个砖块位置进行feature计算
            {
                CalculateFeature(square.pos);
            }
        }

        private void CalculateFeature(SquarePosition position) // 计算需要的feature
        {
            // Example: a square worth 10 adds (100 - 2) × 10 = 980 to a square two units away and
            // 1000 to itself; a square worth 0 adds nothing.
            var value = GetBaseValue(TriggerSource.PowerUp, position); // 对道具触发时该砖块可获得的分数
            foreach (SquareModel square in BoardManager.Instance) // 对于所有的砖块
            {
                var distance = SquarePosition.EuclideanDistanceBetween(position, square.pos); // 计算两个砖块之间的欧氏距离
                var deltaValue = (100 - distance) * value; // 将计得的得分以一定权重分配给目标砖块
                AddFeature(square.pos, deltaValue); // 将该分数加给对应的砖块
            }
        }

        private void AddFeature(SquarePosition position, float value) //　该砖块的分数可以来自于道具，也可以来自于其相邻砖块
        {
            // Missing keys start at zero, so contributions from every source square accumulate on
            // the same entry.
            if (!featureMap.ContainsKey(position))
            {
                featureMap[position] = 0;
            }

            featureMap[position] += value;
        }

        /// <summary>
        /// Rainbow ignores the position and passes only the fixed arguments (DropType.None, false,
        /// true). Drop types not listed here hit nothing and score 0.
        /// </summary>
        private List<SquarePosition> GetPowerUpEffectedSquares(DropType dropType, SquarePosition position)
        {
            switch (dropType)
            {
                case DropType.Bomb:
                    return bombConsumer.GetBombTriggerPositions(position);
                case DropType.FireworkHorizontal:
                    return fireworkConsumer.GetFireworkTriggerPositions(position, DropType.FireworkHorizontal);
                case DropType.FireworkVertical:
                    return fireworkConsumer.GetFireworkTriggerPositions(position, DropType.FireworkVertical);
                case DropType.Rainbow:
                    return rainbowConsumer.GetRainbowTriggerPositions(DropType.None, false, true);
                
                case DropType.Plane:
                    return planeConsumer.GetPlaneTriggerPositions(position);
                default:
                    return new List<SquarePosition>();
            }
        }

        /// <summary>
        /// Collects each template cell mapped onto the board plus its four neighbours, and the
        /// HashSet makes a cell shared by two template cells count once. Under GetBaseValue's
        /// neighbour rule, occupied cells without an obstacle add nothing, so the score comes from
        /// squares in this area that are empty or hold an obstacle.
        /// </summary>
        private HashSet<SquarePosition> GetSwapEffectedSquares(HintManager.FittedHintTemplate swapHintTemplate)
        {
            var hashSet = new HashSet<SquarePosition>();
            foreach (var squarePosition in swapHintTemplate.template.positions)
            {
                var targetPosition = swapHintTemplate.mainPos + squarePosition - swapHintTemplate.offsetPosition;
                hashSet.Add(targetPosition);
                foreach (var fourNeighbour in SquarePosition.FourNeighbours)
                {
                    hashSet.Add(targetPosition + fourNeighbour);
                }
            }

            return hashSet;
        }

        /// <summary>
        /// Chooses the effect from the drop types in the primary and secondary cells.
        /// Position-based cases use the secondary cell, and fireworks also use the primary. A pair
        /// with no matching branch returns an empty list and scores 0.
        /// </summary>
        private List<SquarePosition> GetComboEffectedSquares(SquarePosition primaryPosition,
            SquarePosition secondaryPosition)
        {
            var firstDropType = primaryPosition.squareModel.container.drop.type;
            var secondDropType = secondaryPosition.squareModel.container.drop.type;
            var positions = new List<SquarePosition>();
            if (firstDropType == DropType.Bomb && secondDropType == DropType.Bomb)
            {
                positions = bombConsumer.GetBombBombTriggerPositions(secondaryPosition);
            }
            else if (firstDropType == DropType.Bomb &&
                     (secondDropType == DropType.FireworkHorizontal || secondDropType == DropType.FireworkVertical))
            {
                positions = fireworkConsumer.GetBombFireworkPositions(secondaryPosition);
            }
            else if (secondDropType == DropType.Bomb &&
                     (firstDropType == DropType.FireworkHorizontal || firstDropType == DropType.FireworkVertical))
            {
                positions = fireworkConsumer.GetBombFireworkPositions(secondaryPosition);
            }
            else if ((firstDropType == DropType.FireworkHorizontal ||
                      firstDropType == DropType.FireworkVertical) &&
                     (secondDropType == DropType.FireworkHorizontal ||
                      secondDropType == DropType.FireworkVertical))
            {
                // Two fireworks in the same row (diff.row == 0) make the primary's line vertical;
                // in the same column it stays horizontal, which is also the default.
                var newDropType = DropType.FireworkHorizontal;
                var diff = primaryPosition - secondaryPosition;
                if (diff.row == 0)
                {
                    newDropType = DropType.FireworkVertical;
                }
                else if (diff.col == 0)
                {
                    newDropType = DropType.FireworkHorizontal;
                }

                // Positions stay in a list, so any cell returned by more than one of the three
                // calls counts more than once in the score.
                positions = fireworkConsumer.GetFireworkTriggerPositions(secondaryPosition,
                    DropType.FireworkHorizontal);
                positions.AddRange(fireworkConsumer.GetFireworkTriggerPositions(secondaryPosition,
                    DropType.FireworkHorizontal));
                positions.AddRange(fireworkConsumer.GetFireworkTriggerPositions(primaryPosition, newDropType));
            }
            else if (firstDropType == DropType.Rainbow && secondDropType == DropType.Bomb)
            {
                positions = rainbowConsumer.GetRainbowTriggerPositions(DropType.Bomb, false, true);
            }
            else if (secondDropType == DropType.Rainbow && firstDropType == DropType.Bomb)
            {
                positions = rainbowConsumer.GetRainbowTriggerPositions(DropType.Bomb, false, true);
            }
            else if (firstDropType == DropType.Rainbow && secondDropType == DropType.Rainbow)
            {
                positions = rainbowConsumer.GetRainbowComboTriggerPositions();
            }
            else if (firstDropType == DropType.Rainbow &&
                     (secondDropType == DropType.FireworkHorizontal || secondDropType == DropType.FireworkVertical))
            {
                // Rainbow with either firework direction is scored as a horizontal-firework
                // rainbow.
                positions = rainbowConsumer.GetRainbowTriggerPositions(DropType.FireworkHorizontal, false, true);
            }
            else if (secondDropType == DropType.Rainbow &&
                     (firstDropType == DropType.FireworkHorizontal || firstDropType == DropType.FireworkVertical))
            {
                positions = rainbowConsumer.GetRainbowTriggerPositions(DropType.FireworkHorizontal, false, true);
            }
            else if (firstDropType == DropType.Plane &&
                     (secondDropType == DropType.FireworkHorizontal || secondDropType == DropType.FireworkVertical))
            {
                // A plane paired with a firework or a bomb is scored as a single plane hit from
                // the secondary cell.
                positions = planeConsumer.GetPlaneTriggerPositions(secondaryPosition);
            }
            else if (secondDropType == DropType.Plane &&
                     (firstDropType == DropType.FireworkHorizontal || firstDropType == DropType.FireworkVertical))
            {
                positions = planeConsumer.GetPlaneTriggerPositions(secondaryPosition);
            }
            else if (firstDropType == DropType.Plane && secondDropType == DropType.Bomb)
            {
                positions = planeConsumer.GetPlaneTriggerPositions(secondaryPosition);
            }
            else if (secondDropType == DropType.Plane && firstDropType == DropType.Bomb)
            {
                positions = planeConsumer.GetPlaneTriggerPositions(secondaryPosition);
            }
            else if (firstDropType == DropType.Plane && secondDropType == DropType.Plane)
            {
                positions = planeConsumer.GetPlanePlaneTriggerPositions(secondaryPosition);
            }
            else if (firstDropType == DropType.Rainbow && secondDropType == DropType.Plane)
            {
                positions = rainbowConsumer.GetRainbowTriggerPositions(DropType.Plane, false, true);
            }
            else if (secondDropType == DropType.Rainbow && firstDropType == DropType.Plane)
            {
                positions = rainbowConsumer.GetRainbowTriggerPositions(DropType.Plane, false, true);
            }

            return positions;
        }

        private float GetValue(SquarePosition position)
        {
            // Throws KeyNotFoundException for a position CalculateFeatures did not add, so
            // featureMap must be built for the current board first.
            return featureMap[position];
        }

        private int GetBaseValue(TriggerSource triggerSource, SquarePosition position) // 某个位置上的砖块在受到特定触发时可以获得的分数
        {
            // A power-up hit on an occupied square with an obstacle scores only if the obstacle
            // returned by GetPriorObstacle accepts a PowerUp trigger.
            if (triggerSource == TriggerSource.PowerUp && !position.squareModel.IsEmpty() &&
                position.squareModel.container.HasObstacle()) // 障碍物处于可以接受道具的状态
            {
                if (position.squareModel.container.GetPriorObstacle().CheckTriggerSource(triggerSource))
                {
                    return planeConsumer.GetTargetScoreForSquare(position.squareModel);
                }

                return 0;
            }

            // A neighbour trigger gives nothing for an occupied square without an obstacle.
            // Occupied squares with an obstacle and empty squares go on to the block check.
            if (triggerSource == TriggerSource.Neighbor && !position.squareModel.IsEmpty() &&
                !position.squareModel.container.HasObstacle())
            {
                return 0;
            }

            // For squares that reach this point, a block scores only when it is a CupcakeBlock;
            // every other block type scores 0.
            var block = BlockManager.Instance.GetBlock(position);
            if (block != null) // 该砖块上存在ＢＯＳＳ
            {
                if (block.type == BlockType.CupcakeBlock)
                {
                    return planeConsumer.GetTargetScoreForSquare(position.squareModel);
                }

                return 0;
            }

            return planeConsumer.GetTargetScoreForSquare(position.squareModel);
        }

        public void Terminate()
        {
            // Stops only the play coroutine; onComplete is not called.
            StopCoroutine(playCoroutine);
        }

        /// <summary>
        /// One candidate move and its score. Exactly one of comboHint, powerUpHint and swapHint is
        /// set, and powerUpSwapDiff is set only on neighbour-swap power-up tuples.
        /// </summary>
        private class MoveTuple
        {
            public float score;
            public HintManager.ComboHint comboHint;
            public SquarePosition powerUpHint;
            public SquarePosition powerUpSwapDiff;
            public HintManager.FittedHintTemplate swapHint;
        }
    }
}
