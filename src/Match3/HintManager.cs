/*
 * Decides when and which hint to show on the match-3 board, and shuffles when no move exists.
 * Reset, reached through Init or EnableHints, clears any shown hint and starts HintTimer.
 * HintTimer waits for board animations to settle, then tries a booster hammer hint, then a swap,
 * combo or power-up tap hint from ShowHint, and shuffles if nothing applies. Swap hints come from
 * FitHintTemplate, which slides match templates around one square and reads squareValidityCache,
 * so CacheHintSquares must run before any fitting. Everything animated is recorded in the animated
 * lists so Clear can undo it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using com.calnero.managers.inventoryManager;
using UnityEngine;
using Zenject;

namespace Match3
{
    public class HintManager : MonoBehaviour
    {
        /// <summary>
        /// Supplied by Zenject injection; both are read only by FindHammerHint to check booster
        /// unlocks and stock.
        /// </summary>
        [Inject] private InventoryManager _inventoryManager;
        [Inject] private UnlockManager _unlockManager;
        
        /// <summary>
        /// Drops, obstacles, containers and pooled square markers animated by the current hint;
        /// Clear resets and empties all four lists.
        /// </summary>
        private List<DropController> animatedDropControllers = new List<DropController>();
        private List<ObstacleController> animatedObstacleControllers = new List<ObstacleController>();
        private List<ContainerController> animatedContainerControllers = new List<ContainerController>();
        private List<GameObject> animatedSquares = new List<GameObject>();
        /// <summary>
        /// Set in Awake; the last HintManager to wake is the one other code reaches.
        /// </summary>
        public static HintManager Instance;
        public GameObject squareHintAnimationPrefab;
        /// <summary>
        /// The running HintTimer coroutine, or null; Clear stops it, so each Reset leaves at most
        /// one timer running.
        /// </summary>
        private Coroutine timer;
        /// <summary>
        /// Stays false until Init, so Reset calls made before that clear hints but start no timer.
        /// </summary>
        private bool ready;
        /// <summary>
        /// Keyed by SquarePosition.hash; true when a square may be one of the already-placed cells
        /// of a match run. Rebuilt by CacheHintSquares.
        /// </summary>
        private Dictionary<int, bool> squareValidityCache = new Dictionary<int, bool>();
        /// <summary>
        /// Toggled by DisableHints and EnableHints; it only gates starting the timer in Reset.
        /// </summary>
        private bool hintsEnabled = true;

        private void Awake()
        {
            Instance = this;
        }

        /// <summary>
        /// Must be called once before Reset can start a timer.
        /// </summary>
        public void Init()
        {
            ready = true;
            Reset();
        }

        /// <summary>
        /// Drops any visible hint, then starts a fresh countdown unless either hammer booster is
        /// currently selected.
        /// </summary>
        public void Reset()
        {
            Clear();
            if (ready && hintsEnabled && !BoosterManager.Instance.IsHammerSelected() &&
                !BoosterManager.Instance.IsRainbowHammerSelected())
            {
                timer = StartCoroutine(HintTimer());
            }
        }

        /// <summary>
        /// Clear also stops a running timer, so no hint appears until EnableHints is called.
        /// </summary>
        public void DisableHints()
        {
            hintsEnabled = false;
            Clear();
        }

        public void EnableHints()
        {
            hintsEnabled = true;
            Reset();
        }

        /// <summary>
        /// Timeline: at least 0.5 s, then polls every 0.25 s until AnimationTracker reports no
        /// registered animations, then 0.5 s more. With moves left, a hammer hint shows at once;
        /// otherwise a swap, combo or tap hint appears 1.5 s later, so on a settled board the
        /// earliest such hint comes after 2.5 s. A board with no moves is shuffled after the first
        /// second.
        /// </summary>
        IEnumerator HintTimer()
        {
            do
            {
                yield return new WaitForSeconds(0.5f);
                while (AnimationTracker.Instance.GetRegisteredAnimaitonCount() != 0)
                {
                    yield return new WaitForSeconds(0.25f);
                }
            } while (AnimationTracker.Instance.GetRegisteredAnimaitonCount() != 0);

            yield return new WaitForSeconds(0.5f);
            if (AnyMovesLeft())
            {
                if (!FindHammerHint())
                {
                    yield return new WaitForSeconds(1.5f);
                    // If ShowHint finds nothing to show, the board is shuffled exactly as in the
                    // no-moves branch.
                    if (!ShowHint())
                    {
                        ShuffleManager.Instance.Shuffle();
                    }
                }
            }
            else
            {
                ShuffleManager.Instance.Shuffle();
            }
        }

        /// <summary>
        /// Tries three kinds of hint in order and shows the first one found: a swap that completes
        /// a template, a pair of adjacent power-ups to combine, then a single power-up to tap.
        /// Returns false when none exists. Each animated controller is recorded so Clear can undo
        /// it.
        /// </summary>
        public bool ShowHint()
        {
            HintPositions hint = FindSwapHint();
            if (hint != null)
            {
                DropController dropController =
                    ContainerManager.Instance.GetContainerController(hint.primaryPosition).dropController;
                animatedDropControllers.Add(dropController);
                // The primary drop is the neighbour that moves into targetPosition, and it
                // animates toward that square.
                dropController.AnimateHintPrimary(hint.primaryPosition, hint.targetPosition);
                AnimateSquareHint(hint.targetPosition);
                foreach (var swapPos in hint.secondaryPositions)
                {
                    SquareModel square = BoardManager.Instance.GetSquare(swapPos);
                    // A secondary cell with an obstacle passed CacheHintSquares only because its
                    // top obstacle allows matching, so that obstacle's view is animated instead of
                    // the drop.
                    if (square.HasObstacle())
                    {
                        ObstacleModel obstacle = square.container.GetPriorObstacle();
                        ContainerController containerController =
                            ContainerManager.Instance.GetContainerController(swapPos);
                        ObstacleController obstacleController =
                            containerController.obstacleControllers[obstacle];
                        animatedObstacleControllers.Add(obstacleController);
                        obstacleController.AnimateHint();
                        // Ice cubes also get a container-level animation, which Clear resets
                        // through animatedContainerControllers.
                        if (obstacle.type == ObstacleType.IceCube1 || obstacle.type == ObstacleType.IceCube2)
                        {
                            animatedContainerControllers.Add(containerController);
                            containerController.AnimateIceCubeHint();
                        }
                    }
                    else
                    {
                        var dropControllerSecondary =
                            ContainerManager.Instance.GetContainerController(swapPos).dropController;
                        animatedDropControllers.Add(dropControllerSecondary);
                        dropControllerSecondary.AnimateHintSecondary();
                    }

                    AnimateSquareHint(swapPos);
                }

                return true;
            }

            // Reached only when no swap hint exists; FindComboHint returns the highest-priority
            // adjacent pair.
            ComboHint comboHint = FindComboHint();
            if (comboHint != null)
            {
                DropController dropController =
                    ContainerManager.Instance.GetContainerController(comboHint.primary).dropController;
                animatedDropControllers.Add(dropController);
                dropController.AnimateHintPrimary(comboHint.primary, comboHint.secondary);
                AnimateSquareHint(comboHint.primary);
                var dropControllerSecondary =
                    ContainerManager.Instance.GetContainerController(comboHint.secondary).dropController;
                animatedDropControllers.Add(dropControllerSecondary);
                dropControllerSecondary.AnimateHintSecondary();
                AnimateSquareHint(comboHint.secondary);

                return true;
            }

            // FindPowerUpHint returns (-1, -1) when the board has no power-up, and
            // ValidatePosition is how that case is told apart here.
            var powerUpHint = FindPowerUpHint();
            if (BoardManager.Instance.ValidatePosition(powerUpHint))
            {
                DropController dropController =
                    ContainerManager.Instance.GetContainerController(powerUpHint).dropController;
                // A lone power-up gets a tap animation and no square marker.
                animatedDropControllers.Add(dropController);
                dropController.AnimateHintTap();
                return true;
            }

            return false;
        }

        /// <summary>
        /// Cheapest checks come first: any free power-up or combo pair counts as a move before the
        /// full template scan. Only primitive templates are scanned, and every hint
        /// FindAllSwapHints reports also needs a primitive fit at its square.
        /// </summary>
        bool AnyMovesLeft()
        {
            var powerUpHint = FindPowerUpHint();
            if (BoardManager.Instance.ValidatePosition(powerUpHint))
            {
                return true;
            }

            ComboHint comboHint = FindComboHint();
            if (comboHint != null)
            {
                return true;
            }

            return AnySwapLeft();
        }

        public bool AnySwapLeft()
        {
            return FindAnySwap(MatchManager.Instance.primitiveTemplates);
        }

        /// <summary>
        /// Spawns a pooled marker at the square's world position, sets its scale to one and parents
        /// it under animationsRoot. Play at time 0 followed by Update(0) applies the first Tip
        /// frame immediately instead of on the next frame.
        /// </summary>
        void AnimateSquareHint(SquarePosition position)
        {
            var hintAnimation = TrashMan.spawn(squareHintAnimationPrefab,
                BoardManager.Instance.SquarePositionToRealGlobalPosition(position), Quaternion.identity);
            hintAnimation.transform.localScale = Vector3.one;
            hintAnimation.transform.SetParent(BoardManager.Instance.animationsRoot);
            animatedSquares.Add(hintAnimation);
            hintAnimation.GetComponent<Animator>().Play("Tip", -1, 0f);
            hintAnimation.GetComponent<Animator>().Update(0);
        }

        /// <summary>
        /// Stops at the first square with a fitting template; unlike FindAllSwapHints, it does not
        /// rank results.
        /// </summary>
        bool FindAnySwap(List<MatchTemplate> templates)
        {
            HintPositions hintPositions = new HintPositions();
            // FitHintTemplate indexes squareValidityCache for every on-board cell it visits, so
            // the cache is rebuilt against the current board first.
            CacheHintSquares();
            foreach (SquareModel square in BoardManager.Instance)
            {
                FittedHintTemplate fittedTemplate = FitHintTemplate(square.pos, templates);
                if (fittedTemplate != null)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Fires only on the final move with exactly one unfinished target. A colour target
        /// suggests the rainbow hammer when the Booster unlock and inventory checks for id 5 pass.
        /// Any other target suggests the hammer through id 4, and only when exactly one unit is
        /// left. Example: goal 20 and current 19 give togo 1 and show the hammer hint; current 18
        /// gives 2 and shows nothing.
        /// </summary>
        public bool FindHammerHint()
        {
            if (LimitManager.Instance.GetRemainingMoves() == 1)
            {
                int incompleteTargetCount = 0;
                TargetModel incompleteTarget = null;
                // incompleteTarget keeps the last unfinished target seen; it is used only when the
                // count is exactly one.
                foreach (TargetModel target in TargetManager.Instance.currentTargets)
                {
                    if (target.goal > target.current)
                    {
                        incompleteTargetCount++;
                        incompleteTarget = target;
                    }
                }

                if (incompleteTargetCount == 1)
                {
                    bool isColorTarget = IsColorType(incompleteTarget.targetType);
                    if (isColorTarget &&
                        _unlockManager.IsUnlocked(UnlockType.Booster, 5) &&
                        _inventoryManager.GetValue((ExchangeType) 2, 5) > 0)
                    {
                        BoosterManager.Instance.ShowRainbowHammerHint();
                        return true;
                    }

                    if (!isColorTarget && _unlockManager.IsUnlocked(UnlockType.Booster, 4) &&
                        _inventoryManager.GetValue((ExchangeType) 2, 4) > 0)
                    {
                        int togo = incompleteTarget.goal - incompleteTarget.current;
                        if (togo == 1)
                        {
                            BoosterManager.Instance.ShowHammerHint();
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Collects every fitted template, keeps those tied for the highest priority and picks one
        /// at random, so repeated hints on the same board can differ. Template cells are mapped
        /// back to board squares with the same position + pos - offsetPosition formula that
        /// FitHintTemplate uses.
        /// </summary>
        public HintPositions FindSwapHint()
        {
            HintPositions hintPositions = new HintPositions();
            List<FittedHintTemplate> result = FindAllSwapHints();
            if (result.Count > 0)
            {
                result.Sort((x, y) => y.template.priority.CompareTo(x.template.priority));
                var maxPriority = result[0].template.priority;
                List<FittedHintTemplate> maxPriorityHints =
                    result.FindAll(x => x.template.priority == maxPriority);
                FittedHintTemplate fittedTemplate = maxPriorityHints[UnityEngine.Random.Range(0, maxPriorityHints.Count)];
                foreach (SquarePosition pos in fittedTemplate.template.positions)
                {
                    SquarePosition hintPos = fittedTemplate.mainPos + pos - fittedTemplate.offsetPosition;
                    // The cell landing on mainPos is the gap the swap fills, so the neighbour
                    // whose drop moves in is recorded as primaryPosition instead. Every other cell
                    // becomes a secondary, a drop already in place.
                    if (!hintPos.Equals(fittedTemplate.mainPos))
                    {
                        hintPositions.secondaryPositions.Add(hintPos);
                    }
                    else
                    {
                        hintPositions.primaryPosition = fittedTemplate.primaryPos;
                    }
                }

                // mainPos is where the primary drop ends up after the swap.
                hintPositions.targetPosition = fittedTemplate.mainPos;
                return hintPositions;
            }

            return null;
        }

        /// <summary>
        /// Gives at most one entry per square: a complex template is tried only where a primitive
        /// one already fits, and it replaces the primitive one when found. Results stay in board
        /// iteration order; FindSwapHint ranks them.
        /// </summary>
        public List<FittedHintTemplate> FindAllSwapHints()
        {
            HintPositions hintPositions = new HintPositions();
            List<FittedHintTemplate> result = new List<FittedHintTemplate>();
            CacheHintSquares();
            foreach (SquareModel square in BoardManager.Instance)
            {
                FittedHintTemplate primitiveFittedTemplate =
                    FitHintTemplate(square.pos, MatchManager.Instance.primitiveTemplates);
                if (primitiveFittedTemplate != null)
                {
                    FittedHintTemplate complexFittedTemplate =
                        FitHintTemplate(square.pos, MatchManager.Instance.complexTemplates);
                    if (complexFittedTemplate != null)
                    {
                        result.Add(complexFittedTemplate);
                    }
                    else
                    {
                        result.Add(primitiveFittedTemplate);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Sorts descending by priority. List.Sort is not stable, so which of several
        /// equal-priority pairs comes first is not fixed.
        /// </summary>
        public ComboHint FindComboHint()
        {
            List<ComboHint> result = FindAllComboHints();
            if (result.Count > 0)
            {
                result.Sort((x, y) => y.priority.CompareTo(x.priority));
                return result[0];
            }

            return null;
        }

        /// <summary>
        /// Both squares must hold drops without obstacles and be four-neighbours with no wall
        /// between them. The neighbour must also be a power-up, unless the first drop is Rainbow,
        /// which pairs with any such drop. Each power-up pair is found twice, once from each side,
        /// with the two priorities in opposite order.
        /// </summary>
        public List<ComboHint> FindAllComboHints()
        {
            List<ComboHint> result = new List<ComboHint>();
            foreach (SquareModel square in BoardManager.Instance)
            {
                if (square.HasDrop() && !square.HasObstacle() &&
                    PowerUpManager.Instance.IsPowerUp(square.container.drop))
                {
                    DropType dropType = square.container.drop.type;
                    foreach (var neighbour in SquarePosition.FourNeighbours)
                    {
                        if (BoardManager.Instance.ValidatePosition(square.pos + neighbour))
                        {
                            SquareModel neighbourSquare = BoardManager.Instance.GetSquare(square.pos + neighbour);
                            if (neighbourSquare.HasDrop() && !neighbourSquare.HasObstacle() &&
                                (PowerUpManager.Instance.IsPowerUp(neighbourSquare.container.drop) ||
                                    dropType == DropType.Rainbow))
                            {
                                if (!WallManager.Instance.IsWallBlockingBetween(square.pos, square.pos + neighbour))
                                {
                                    DropType neighbourDropType = neighbourSquare.container.drop.type;
                                    var newHint = new ComboHint();
                                    newHint.primary = square.pos;
                                    newHint.secondary = square.pos + neighbour;
                                    // The first square's priority dominates: priorities 3 and 2
                                    // give 3 * 100 + 2 = 302, while the reverse pairing gives 203.
                                    // This ordering holds only while each single priority is below
                                    // 100.
                                    newHint.priority = PowerUpManager.Instance.GetPowerUpPriority(dropType) * 100 +
                                                       PowerUpManager.Instance.GetPowerUpPriority(neighbourDropType);
                                    result.Add(newHint);
                                }
                            }
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Only the six colour targets count; every other target type takes the plain hammer branch
        /// in FindHammerHint.
        /// </summary>
        private bool IsColorType(TargetType targetType)
        {
            switch (targetType)
            {
                case TargetType.Color1:
                case TargetType.Color2:
                case TargetType.Color3:
                case TargetType.Color4:
                case TargetType.Color5:
                case TargetType.Color6:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Picks at random among all free power-ups; (-1, -1) means there is none.
        /// </summary>
        public SquarePosition FindPowerUpHint()
        {
            List<SquarePosition> result = FindAllPowerUpHints();
            if (result.Count > 0)
            {
                return result[UnityEngine.Random.Range(0, result.Count)];
            }

            return SquarePosition.New(-1, -1);
        }

        public List<SquarePosition> FindAllPowerUpHints()
        {
            List<SquarePosition> result = new List<SquarePosition>();
            foreach (SquareModel square in BoardManager.Instance)
            {
                // Power-ups under an obstacle are skipped, as in FindAllComboHints.
                if (square.HasDrop() && !square.HasObstacle() && PowerUpManager.Instance.IsPowerUp(square.container.drop))
                {
                    result.Add(square.pos);
                }
            }
            return result;
        }

        /// <summary>
        /// A square is valid when it is unlocked, not empty and holds a matchable drop, and is
        /// either free of obstacles or topped by one whose allowMatch is set. Dictionary.Add throws
        /// on a repeated key, so each square needs a distinct hash.
        /// </summary>
        void CacheHintSquares()
        {
            squareValidityCache.Clear();
            foreach (SquareModel square in BoardManager.Instance)
            {
                bool result = !BoardManager.Instance.IsLocked(square.pos) && !square.IsEmpty() &&
                              (!square.container.HasObstacle() ||
                               ObstacleManager.Instance.GetPriorObstacle(square.pos).allowMatch) &&
                              square.container.HasDrop() && square.container.drop.isMatchable;
                squareValidityCache.Add(square.pos.hash, result);
            }
        }

        /// <summary>
        /// Looks for a swap that moves a neighbour's drop into position and completes a template
        /// there. Each template is anchored with every one of its cells in turn on position, and a
        /// cell maps to position + pos - offsetPosition. For example, cells (0,0),(1,0),(2,0) with
        /// offset (1,0) and position (4,3) cover (3,3),(4,3),(5,3). The cells other than position
        /// must be on the board, valid in the cache and hold matching drops. Then a neighbour of
        /// position outside those cells becomes primaryPos if it holds a swappable, matchable,
        /// matching drop and no wall lies between. Returns the first fit found, or null.
        /// </summary>
        FittedHintTemplate FitHintTemplate(SquarePosition position, List<MatchTemplate> searchTemplates)
        {
            SquareModel square = BoardManager.Instance.GetSquare(position);
            if (!BoardManager.Instance.IsLocked(position) && square.IsSwapable())
            {
                List<SquarePosition> dropMatch = new List<SquarePosition>();
                List<SquarePosition> swapPositions = new List<SquarePosition>();

                foreach (MatchTemplate template in searchTemplates)
                {
                    foreach (var offsetPosition in template.positions)
                    {
                        bool success = false;
                        DropModel matchDrop = null;
                        dropMatch.Clear();
                        int positionCount = 0;

                        foreach (var pos in template.positions)
                        {
                            SquarePosition swapPos = position + pos - offsetPosition;

                            if (!BoardManager.Instance.ValidatePosition(swapPos))
                            {
                                success = false;
                                break;
                            }

                            SquareModel swapSquare = BoardManager.Instance.GetSquare(swapPos);

                            if (!swapPos.Equals(position))
                            {
                                // An invalid cell is skipped rather than failed, but it is not
                                // counted, so positionCount falls short and this anchor is
                                // rejected below.
                                if (!squareValidityCache[swapPos.hash])
                                {
                                    continue;
                                }

                                dropMatch.Add(swapPos);
                                // The first valid cell sets the drop the rest must match; if that
                                // drop is a power-up, the next cell fails.
                                if (matchDrop == null)
                                {
                                    matchDrop = swapSquare.container.drop;
                                    positionCount++;
                                }
                                else
                                {
                                    if (!PowerUpManager.Instance.IsPowerUp(matchDrop) &&
                                        swapSquare.container.drop.IsMatch(matchDrop))
                                    {
                                        positionCount++;
                                    }
                                    else
                                    {
                                        success = false;
                                        break;
                                    }
                                }
                            }
                            else
                            {
                                // success becomes true only when the walk reaches position itself;
                                // an off-board or mismatching cell after that resets it to false.
                                success = true;
                            }
                        }

                        // Every cell except position must have counted: for a three-cell template,
                        // positionCount must be 2.
                        if (success && positionCount + 1 == template.positions.Count)
                        {
                            SquarePosition primaryPosition = position - offsetPosition;
                            if (BoardManager.Instance.ValidatePosition(primaryPosition))
                            {
                                swapPositions.Clear();
                                swapPositions.Add(position + SquarePosition.Up);
                                swapPositions.Add(position + SquarePosition.Down);
                                swapPositions.Add(position + SquarePosition.Left);
                                swapPositions.Add(position + SquarePosition.Right);
                                foreach (var primaryPos in swapPositions)
                                {
                                    // A neighbour already inside the template cannot supply the
                                    // incoming drop, because moving it would take a cell out of
                                    // the run.
                                    bool inOrigin = false;
                                    foreach (var swapPos in template.positions)
                                    {
                                        SquarePosition sp = position + swapPos - offsetPosition;
                                        if (sp.Equals(primaryPos))
                                        {
                                            inOrigin = true;
                                        }
                                    }

                                    if (!inOrigin)
                                    {
                                        if (BoardManager.Instance.ValidatePosition(primaryPos))
                                        {
                                            SquareModel primarySquare = BoardManager.Instance.GetSquare(primaryPos);
                                            if (primarySquare.HasDrop() && primarySquare.IsSwapable() &&
                                                !primarySquare.IsEmpty())
                                            {
                                                if (!primarySquare.container.HasObstacle() ||
                                                    ObstacleManager.Instance.GetPriorObstacle(primaryPos).allowMatch)
                                                {
                                                    // IsMatch against matchDrop makes the incoming drop
                                                    // the same kind as the run, and the wall check
                                                    // refuses swaps across a wall.
                                                    if (primarySquare.container.drop.isMatchable &&
                                                        primarySquare.container.drop.IsMatch(matchDrop) &&
                                                        !WallManager.Instance.IsWallBlockingBetween(primaryPos,
                                                            position))
                                                    {
                                                        return new FittedHintTemplate
                                                        {
                                                            template = template,
                                                            offsetPosition = offsetPosition,
                                                            mainPos = position,
                                                            primaryPos = primaryPos
                                                        };
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Stops the timer, undoes every hint animation recorded since the last Clear, then hides
        /// both hammer hints. It also runs when nothing is shown, because the lists are then simply
        /// empty.
        /// </summary>
        public void Clear()
        {
            if (timer != null)
            {
                StopCoroutine(timer);
                timer = null;
            }

            foreach (var dropController in animatedDropControllers)
            {
                // Unity objects destroyed since the hint started compare equal to null and are
                // skipped.
                if (dropController != null)
                {
                    dropController.ResetAnimation();
                }
            }

            animatedDropControllers.Clear();

            foreach (var obstacleController in animatedObstacleControllers)
            {
                if (obstacleController != null)
                {
                    obstacleController.ResetAnimation();
                }
            }

            animatedObstacleControllers.Clear();

            foreach (var containerController in animatedContainerControllers)
            {
                if (containerController != null)
                {
                    containerController.ResetAnimation();
                }
            }

            animatedContainerControllers.Clear();

            foreach (var hintAnimation in animatedSquares)
            {
                // Each marker is rewound to the first Tip frame before it goes back to the pool.
                hintAnimation.GetComponent<Animator>().Play("Tip", -1, 0f);
                hintAnimation.GetComponent<Animator>().Update(0);
                TrashMan.despawn(hintAnimation);
            }

            animatedSquares.Clear();
            BoosterManager.Instance.HideHammerHint();
            BoosterManager.Instance.HideRainbowHammerHint();
        }
        
        /// <summary>
        /// An adjacent pair to combine; priority is built in FindAllComboHints and orders the
        /// pairs.
        /// </summary>
        public class ComboHint
        {
            public SquarePosition primary;
            public SquarePosition secondary;
            public int priority;
        }

        /// <summary>
        /// Fields keep SquarePosition.Self until FindSwapHint fills them.
        /// </summary>
        public class HintPositions
        {
            public SquarePosition targetPosition = SquarePosition.Self;
            public SquarePosition primaryPosition = SquarePosition.Self;
            public List<SquarePosition> secondaryPositions = new List<SquarePosition>();
        }

        /// <summary>
        /// mainPos is the square the swap fills; primaryPos is the neighbour whose drop moves in.
        /// </summary>
        public class FittedHintTemplate : FittedTemplate
        {
            public SquarePosition mainPos;
            public SquarePosition primaryPos;
        }
    }
}
