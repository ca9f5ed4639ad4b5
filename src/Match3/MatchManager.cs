/*
 * Finds and resolves matches of drops that match the drop at a given board position. InitTemplates
 * builds a catalog of shapes as offsets around an anchor: three-in-a-row and a 2x2 square as
 * primitives, then longer lines, L, T, plus and extended shapes, each tagged with a power-up type.
 * allTemplates is sorted by descending priority, so FitTemplates returns the highest-priority
 * shape that fits. FindFittedTemplate adds a gravity-stability check, and ApplyMatch locks the
 * covered squares, fires triggers, then either merges the drops into a power-up or removes them,
 * unlocking and rechecking gravity when its animations end. CheckLocalMatch chains the two, and
 * CheckAll runs it over every unlocked, non-empty square.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Match3
{
    public class MatchManager : MonoBehaviour
    {
        public static MatchManager Instance;

        public List<MatchTemplate> templates = new List<MatchTemplate>();
        public List<MatchTemplate> primitiveTemplates = new List<MatchTemplate>();
        public List<MatchTemplate> complexTemplates = new List<MatchTemplate>();
        public List<MatchTemplate> allTemplates = new List<MatchTemplate>();

        /// <summary>
        /// Caches per-position eligibility for one FitTemplates call; it is cleared at the start of
        /// each call and shared with PreCheck and CheckLookUpPosition, which is valid because the
        /// board is not changed during a search.
        /// </summary>
        private Dictionary<SquarePosition, bool> validDict = new Dictionary<SquarePosition, bool>();

        private void Awake()
        {
            Instance = this;
        }

        /// <summary>
        /// Clearing first keeps repeated calls from duplicating templates; every template lists
        /// offsets from an anchor, with Self marking the anchor cell.
        /// </summary>
        public void InitTemplates()
        {
            primitiveTemplates.Clear();
            complexTemplates.Clear();
            allTemplates.Clear();

            // ----- primitives -----

            primitiveTemplates.Add(new MatchTemplate().
                    Priority(0).
                    Add(SquarePosition.Self).Add(SquarePosition.Right).Add(SquarePosition.Right * 2));

            // Vertical three-in-a-row; together with the horizontal one above, these are the only
            // templates with no power-up type.
            primitiveTemplates.Add(new MatchTemplate().
                    Priority(0).
                    Add(SquarePosition.Self).Add(SquarePosition.Up).Add(SquarePosition.Up * 2));

            // A 2x2 square gives a Plane at priority 10, above plain lines, so a square is not
            // reported as a line of three.
            primitiveTemplates.Add(new MatchTemplate().
                    Priority(10).PowerUp(DropType.Plane).
                    Add(SquarePosition.Self).
                    Add(SquarePosition.Right).
                    Add(SquarePosition.Right + SquarePosition.Up).
                    Add(SquarePosition.Up));


            // ----- complex -----

            complexTemplates.Add(new MatchTemplate().
                    Priority(20).PowerUp(DropType.FireworkVertical).
                    Add(SquarePosition.Left).
                    Add(SquarePosition.Self).
                    Add(SquarePosition.Right).
                    Add(SquarePosition.Right * 2));

            // A vertical run of four gives FireworkHorizontal, while the horizontal run of four
            // before it gives FireworkVertical; both sit at priority 20.
            complexTemplates.Add(new MatchTemplate().
                    Priority(20).PowerUp(DropType.FireworkHorizontal).
                    Add(SquarePosition.Down).
                    Add(SquarePosition.Self).
                    Add(SquarePosition.Up).
                    Add(SquarePosition.Up * 2));

            // Five in a row, horizontal here and vertical next, gives a Rainbow at priority 50,
            // above every four-cell and L/T shape.
            complexTemplates.Add(new MatchTemplate().
                    Priority(50).PowerUp(DropType.Rainbow).
                    Add(SquarePosition.Left * 2).
                    Add(SquarePosition.Left).
                    Add(SquarePosition.Self).
                    Add(SquarePosition.Right).
                    Add(SquarePosition.Right * 2));

            complexTemplates.Add(new MatchTemplate().
                    Priority(50).PowerUp(DropType.Rainbow).
                    Add(SquarePosition.Up * 2).
                    Add(SquarePosition.Up).
                    Add(SquarePosition.Self).
                    Add(SquarePosition.Down).
                    Add(SquarePosition.Down * 2));

            // These eight priority-15 variants are the 2x2 square plus one extra cell in different
            // spots; they outrank the bare square, so the Plane consumes the larger group.
            complexTemplates.Add(new MatchTemplate().
                Priority(15).PowerUp(DropType.Plane).
                Add(SquarePosition.Self).
                Add(SquarePosition.Right).
                Add(SquarePosition.Left).
                Add(SquarePosition.Right + SquarePosition.Up).
                Add(SquarePosition.Up));

            complexTemplates.Add(new MatchTemplate().
                Priority(15).PowerUp(DropType.Plane).
                Add(SquarePosition.Self).
                Add(SquarePosition.Right).
                Add(SquarePosition.Right + SquarePosition.Right).
                Add(SquarePosition.Right + SquarePosition.Up).
                Add(SquarePosition.Up));

            complexTemplates.Add(new MatchTemplate().
                Priority(15).PowerUp(DropType.Plane).
                Add(SquarePosition.Self).
                Add(SquarePosition.Right).
                Add(SquarePosition.Left + SquarePosition.Up).
                Add(SquarePosition.Right + SquarePosition.Up).
                Add(SquarePosition.Up));

            complexTemplates.Add(new MatchTemplate().
                Priority(15).PowerUp(DropType.Plane).
                Add(SquarePosition.Self).
                Add(SquarePosition.Right).
                Add(SquarePosition.Right + SquarePosition.Right + SquarePosition.Up).
                Add(SquarePosition.Right + SquarePosition.Up).
                Add(SquarePosition.Up));

            complexTemplates.Add(new MatchTemplate().
                Priority(15).PowerUp(DropType.Plane).
                Add(SquarePosition.Self).
                Add(SquarePosition.Right).
                Add(SquarePosition.Up + SquarePosition.Up).
                Add(SquarePosition.Right + SquarePosition.Up).
                Add(SquarePosition.Up));

            complexTemplates.Add(new MatchTemplate().
                Priority(15).PowerUp(DropType.Plane).
                Add(SquarePosition.Self).
                Add(SquarePosition.Right).
                Add(SquarePosition.Up + SquarePosition.Up + SquarePosition.Right).
                Add(SquarePosition.Right + SquarePosition.Up).
                Add(SquarePosition.Up));

            complexTemplates.Add(new MatchTemplate().
                Priority(15).PowerUp(DropType.Plane).
                Add(SquarePosition.Self).
                Add(SquarePosition.Right).
                Add(SquarePosition.Down).
                Add(SquarePosition.Right + SquarePosition.Up).
                Add(SquarePosition.Up));

            complexTemplates.Add(new MatchTemplate().
                Priority(15).PowerUp(DropType.Plane).
                Add(SquarePosition.Self).
                Add(SquarePosition.Right).
                Add(SquarePosition.Down + SquarePosition.Right).
                Add(SquarePosition.Right + SquarePosition.Up).
                Add(SquarePosition.Up));

            // L shapes, two arms of three sharing a corner, give a Bomb at priority 30; the four
            // variants cover each corner orientation.
            complexTemplates.Add(new MatchTemplate().
                    Priority(30).PowerUp(DropType.Bomb).
                    Add(SquarePosition.Self).Add(SquarePosition.Up).Add(SquarePosition.Up * 2).Add(SquarePosition.Right).Add(SquarePosition.Right * 2));

            complexTemplates.Add(new MatchTemplate().
                    Priority(30).PowerUp(DropType.Bomb).
                    Add(SquarePosition.Self).Add(SquarePosition.Up).Add(SquarePosition.Up * 2).Add(SquarePosition.Left).Add(SquarePosition.Left * 2));

            complexTemplates.Add(new MatchTemplate().
                    Priority(30).PowerUp(DropType.Bomb).
                    Add(SquarePosition.Self).Add(SquarePosition.Down).Add(SquarePosition.Down * 2).Add(SquarePosition.Right).Add(SquarePosition.Right * 2));

            complexTemplates.Add(new MatchTemplate().
                    Priority(30).PowerUp(DropType.Bomb).
                    Add(SquarePosition.Self).Add(SquarePosition.Down).Add(SquarePosition.Down * 2).Add(SquarePosition.Left).Add(SquarePosition.Left * 2));

            // T shapes, a line of three with a two-cell stem from its middle, outrank L shapes at
            // priority 40.
            complexTemplates.Add(new MatchTemplate().
                    Priority(40).PowerUp(DropType.Bomb).
                    Add(SquarePosition.Self).Add(SquarePosition.Left).Add(SquarePosition.Right).Add(SquarePosition.Down).Add(SquarePosition.Down * 2));

            complexTemplates.Add(new MatchTemplate().
                    Priority(40).PowerUp(DropType.Bomb).
                    Add(SquarePosition.Self).Add(SquarePosition.Left).Add(SquarePosition.Right).Add(SquarePosition.Up).Add(SquarePosition.Up * 2));

            complexTemplates.Add(new MatchTemplate().
                    Priority(40).PowerUp(DropType.Bomb).
                    Add(SquarePosition.Self).Add(SquarePosition.Up).Add(SquarePosition.Down).Add(SquarePosition.Right).Add(SquarePosition.Right * 2));

            complexTemplates.Add(new MatchTemplate().
                    Priority(40).PowerUp(DropType.Bomb).
                    Add(SquarePosition.Self).Add(SquarePosition.Up).Add(SquarePosition.Down).Add(SquarePosition.Left).Add(SquarePosition.Left * 2));

            // Six-cell shapes that add a cell to an L or T give a Bomb at priority 45, so the
            // bigger group wins over its T or L subset.
            complexTemplates.Add(new MatchTemplate().
                    Priority(45).PowerUp(DropType.Bomb).
                    Add(SquarePosition.Self).Add(SquarePosition.Up).Add(SquarePosition.Up * 2).Add(SquarePosition.Left).Add(SquarePosition.Right).Add(SquarePosition.Right * 2));

            complexTemplates.Add(new MatchTemplate().
                    Priority(45).PowerUp(DropType.Bomb).
                    Add(SquarePosition.Self).Add(SquarePosition.Up).Add(SquarePosition.Up * 2).Add(SquarePosition.Left).Add(SquarePosition.Right).Add(SquarePosition.Left * 2));

            complexTemplates.Add(new MatchTemplate().
                    Priority(45).PowerUp(DropType.Bomb).
                    Add(SquarePosition.Self).Add(SquarePosition.Down).Add(SquarePosition.Down * 2).Add(SquarePosition.Right).Add(SquarePosition.Left).Add(SquarePosition.Right * 2));

            complexTemplates.Add(new MatchTemplate().
                    Priority(45).PowerUp(DropType.Bomb).
                    Add(SquarePosition.Self).Add(SquarePosition.Down).Add(SquarePosition.Down * 2).Add(SquarePosition.Left).Add(SquarePosition.Right).Add(SquarePosition.Left * 2));

            complexTemplates.Add(new MatchTemplate().
                    Priority(45).PowerUp(DropType.Bomb).
                    Add(SquarePosition.Self).Add(SquarePosition.Up).Add(SquarePosition.Up * 2).Add(SquarePosition.Down).Add(SquarePosition.Right).Add(SquarePosition.Right * 2));

            complexTemplates.Add(new MatchTemplate().
                    Priority(45).PowerUp(DropType.Bomb).
                    Add(SquarePosition.Self).Add(SquarePosition.Up).Add(SquarePosition.Up * 2).Add(SquarePosition.Down).Add(SquarePosition.Left).Add(SquarePosition.Left * 2));

            complexTemplates.Add(new MatchTemplate().
                    Priority(45).PowerUp(DropType.Bomb).
                    Add(SquarePosition.Self).Add(SquarePosition.Down).Add(SquarePosition.Down * 2).Add(SquarePosition.Up).Add(SquarePosition.Right).Add(SquarePosition.Right * 2));

            complexTemplates.Add(new MatchTemplate().
                    Priority(45).PowerUp(DropType.Bomb).
                    Add(SquarePosition.Self).Add(SquarePosition.Down).Add(SquarePosition.Down * 2).Add(SquarePosition.Up).Add(SquarePosition.Left).Add(SquarePosition.Left * 2));

            // Seven-cell shapes, a line of five with a two-cell stem, give a Rainbow at priority
            // 60, the highest of all.
            complexTemplates.Add(new MatchTemplate().
                    Priority(60).PowerUp(DropType.Rainbow).
                    Add(SquarePosition.Self).Add(SquarePosition.Left).Add(SquarePosition.Left * 2).Add(SquarePosition.Right).Add(SquarePosition.Right * 2).Add(SquarePosition.Down).Add(SquarePosition.Down * 2));

            complexTemplates.Add(new MatchTemplate().
                    Priority(60).PowerUp(DropType.Rainbow).
                    Add(SquarePosition.Self).Add(SquarePosition.Left).Add(SquarePosition.Left * 2).Add(SquarePosition.Right).Add(SquarePosition.Right * 2).Add(SquarePosition.Up).Add(SquarePosition.Up * 2));

            complexTemplates.Add(new MatchTemplate().
                    Priority(60).PowerUp(DropType.Rainbow).
                    Add(SquarePosition.Self).Add(SquarePosition.Up).Add(SquarePosition.Up * 2).Add(SquarePosition.Down).Add(SquarePosition.Down * 2).Add(SquarePosition.Right).Add(SquarePosition.Right * 2));

            complexTemplates.Add(new MatchTemplate().
                    Priority(60).PowerUp(DropType.Rainbow).
                    Add(SquarePosition.Self).Add(SquarePosition.Up).Add(SquarePosition.Up * 2).Add(SquarePosition.Down).Add(SquarePosition.Down * 2).Add(SquarePosition.Left).Add(SquarePosition.Left * 2));

            // Sorted in descending order of priority; List.Sort is not stable, so the order among
            // equal priorities is not fixed.
            primitiveTemplates.Sort((x, y) => { return y.priority.CompareTo(x.priority); });
            complexTemplates.Sort((x, y) => { return y.priority.CompareTo(x.priority); });

            allTemplates.AddRange(primitiveTemplates);
            allTemplates.AddRange(complexTemplates);
            // FitTemplates returns the first template that fits, so this descending order decides
            // which shape wins when several fit.
            allTemplates.Sort((x, y) => { return y.priority.CompareTo(x.priority); });
        }

        /// <summary>
        /// Returns null when any covered cell is not stable in GravityManager, so no match is
        /// resolved while drops in its area are still settling.
        /// </summary>
        public FittedTemplate FindFittedTemplate(SquarePosition position)
        {
            var fittedTemplate = FitTemplates(position, allTemplates, true);
            if (fittedTemplate != null)
            {
                foreach (var matchPosition in fittedTemplate.template.positions)
                {
                    // A template cell maps to the board as position + offset − offsetPosition; for
                    // a horizontal three fitted with offsetPosition Right, the cells are
                    // position−Right, position and position+Right.
                    var relativePosition = position + matchPosition - fittedTemplate.offsetPosition;
                    if (!GravityManager.Instance.IsStable(relativePosition))
                    {
                        return null;
                    }
                }
            }

            return fittedTemplate;
        }

        /// <summary>
        /// Returns false, before locking anything, when any covered cell has no drop; otherwise it
        /// resolves the match and returns true.
        /// </summary>
        public bool ApplyMatch(SquarePosition position, FittedTemplate fittedTemplate)
        {
            // Captured before any drop moves; its pos is the source of every fly tween in the
            // power-up branch.
            SquareModel primarySquare = BoardManager.Instance.GetSquare(position);

            var positionsToRemove = new List<SquarePosition>();
            foreach (var matchPosition in fittedTemplate.template.positions)
            {
                var relativePosition = position + matchPosition - fittedTemplate.offsetPosition;
                positionsToRemove.Add(relativePosition);
            }

            foreach (var posToRemove in positionsToRemove)
            {
                if (!posToRemove.squareModel.HasDrop())
                {
                    return false;
                }
            }

            foreach (var localPos in positionsToRemove)
            {
                // Every lock and unlock for this match uses the same key built from the anchor
                // position, so each unlock pairs with its lock.
                BoardManager.Instance.LockSquare(localPos, position.ToString() + "Match");
            }

            var obstaclePositions = new List<SquarePosition>();
            var dropPositions = new List<SquarePosition>();
            var dropTypes = new Dictionary<SquarePosition, DropType>();
            // Cells with an obstacle go to obstaclePositions and the rest to dropPositions; every
            // cell's drop type is recorded before any trigger runs, so later lookups use the types
            // present at match time.
            foreach (var localPos in positionsToRemove)
            {
                SquareModel square = BoardManager.Instance.GetSquare(localPos);
                if (square.HasObstacle() == true)
                {
                    obstaclePositions.Add(localPos);
                }
                else
                {
                    dropPositions.Add(localPos);
                }

                dropTypes.Add(localPos, square.container.drop.type);
            }

            // Called with every covered cell before any trigger fires.
            CarpetManager.Instance.TryCreateCarpets(positionsToRemove);

            foreach (var localPos in obstaclePositions)
            {
                // Obstacle cells get a Merge trigger only, while plain drop cells get a Match
                // trigger plus Neighbor triggers around them.
                TriggerRouter.Trigger(localPos, TriggerSource.Merge, dropTypes[localPos]);
            }

            foreach (var localPos in dropPositions)
            {
                TriggerRouter.Trigger(localPos, TriggerSource.Match, dropTypes[localPos]);
                TriggerRouter.TriggerAround(localPos, TriggerSource.Neighbor, dropTypes[localPos]);
            }

            // When every cell held an obstacle, the removal loop below has no callback that would
            // unlock the squares, so they are unlocked here.
            if (dropPositions.Count == 0)
            {
                foreach (var localPos in positionsToRemove)
                {
                    BoardManager.Instance.UnlockSquare(localPos, position.ToString() + "Match");
                }
            }

            // Power-up branch: the drops merge into a new power-up at the anchor position.
            if (fittedTemplate.template.GetPowerUpType() != DropType.None)
            {
                Match3SoundManager.Instance.PlayMergeSound();
                MetricsManager.Instance.RecordCreatedPowerUp();
                StateManager.Instance.RegisterOrangeEventMerge(position, fittedTemplate.template.GetPowerUpType());

                // Each drop moves toward the anchor with an empty completion callback; unlocking
                // waits for CreatePowerUp instead.
                foreach (var localPos in dropPositions)
                {
                    DropManager.Instance.MergeDrop(
                        localPos, position, () =>
                        {
                        });
                }

                // The merge lock on the anchor is lifted only by CreatePowerUp's second callback.
                PowerUpManager.Instance.SetMergeLock(position);

                // The first callback unlocks every covered square and rechecks gravity for them,
                // and the second removes the merge lock set above.
                DropManager.Instance.CreatePowerUp(position, fittedTemplate.template.GetPowerUpType(), false, () =>
                {
                    foreach (var localPos in positionsToRemove)
                    {
                        BoardManager.Instance.UnlockSquare(localPos, position.ToString() + "Match");
                    }
                    GravityManager.Instance.CheckSquareGravities(positionsToRemove);
                },
                () =>
                {
                    PowerUpManager.Instance.RemoveMergeLock(position);
                });

                // The anchor is always among the covered cells, so dropTypes holds its type; it is
                // added here when its square held an obstacle, so one tween runs for every drop
                // cell plus the anchor.
                DOTween.Sequence().AppendInterval(0.1f).OnComplete(() =>
                {
                    int k = 0;
                    if (!dropPositions.Contains(position))
                        dropPositions.Add(position);
                    foreach (var localPos in dropPositions)
                    {
                        // With three positions, k = 0, 1, 2 passes (0.1, −0.5), (0.0, −0.3) and
                        // (−0.1, −0.1) as the last two arguments.
                        TargetManager.Instance.CreateDropTween(primarySquare.pos, dropTypes[localPos], (dropPositions.Count - k) * 0.1f - 0.2f, -0.5f + k * 0.2f);
                        k++;
                    }
                });

            }
            else
            {
                // Plain-match branch: each drop is removed in place, and the match sound steps up
                // with the combo.
                Match3SoundManager.Instance.PlayMatchSound();
                int i = 0;
                int animationCount = 0;
                // Drops are handled in descending column order, which sets their tween timing by
                // index below.
                dropPositions.Sort((SquarePosition d1, SquarePosition d2) => { return d2.col.CompareTo(d1.col); });

                foreach (var localPos in dropPositions)
                {
                    DropManager.Instance.RemoveDrop(localPos, () =>
                    {
                        // The counter is shared by every removal callback; only the last one to
                        // finish, such as the third of three, unlocks the squares and rechecks
                        // gravity.
                        animationCount += 1;
                        if (animationCount == dropPositions.Count)
                        {
                            foreach (var posToUnlock in positionsToRemove)
                            {
                                BoardManager.Instance.UnlockSquare(posToUnlock, position.ToString() + "Match");
                            }
                            GravityManager.Instance.CheckSquareGravities(positionsToRemove);
                        }
                    },
                    () => { }, true);

                    // Same timing formula as the power-up branch, with each tween starting from
                    // its own cell.
                    TargetManager.Instance.CreateDropTween(localPos, dropTypes[localPos], (dropPositions.Count - i) * 0.1f - 0.2f, -0.5f + i * 0.2f);

                    i++;
                }
            }

            // Also returned when every cell held an obstacle and only triggers ran.
            return true;
        }

        /// <summary>
        /// Runs a full search with pre-check and the stability test, and applies the match only
        /// when one fits.
        /// </summary>
        public bool CheckLocalMatch(SquarePosition position)
        {
            FittedTemplate fittedTemplate = FindFittedTemplate(position);
            if (fittedTemplate != null)
            {
                return ApplyMatch(position, fittedTemplate);
            }
            return false;
        }

        /// <summary>
        /// Builds its own power-up-free copies of the three primitive shapes and reports only
        /// whether one fits, with no pre-check, stability test or match applied.
        /// </summary>
        public bool CheckInitialBoardMatches(SquarePosition position)
        {
            List<MatchTemplate> templates = new List<MatchTemplate>();
            templates.Add(new MatchTemplate().
                    Priority(0).
                    Add(SquarePosition.Self).Add(SquarePosition.Right).Add(SquarePosition.Right * 2));

            templates.Add(new MatchTemplate().
                    Priority(0).
                    Add(SquarePosition.Self).Add(SquarePosition.Up).Add(SquarePosition.Up * 2));

            templates.Add(new MatchTemplate().
                    Priority(10).
                    Add(SquarePosition.Self).
                    Add(SquarePosition.Right).
                    Add(SquarePosition.Right + SquarePosition.Up).
                    Add(SquarePosition.Up));

            var fittedTemplate = FitTemplates(position, templates, false);
            return fittedTemplate != null;
        }

        /// <summary>
        /// Squares locked by a match applied earlier in the same pass fail the IsLocked test and
        /// are skipped.
        /// </summary>
        public void CheckAll()
        {
            foreach (SquareModel square in BoardManager.Instance)
            {
                if (!BoardManager.Instance.IsLocked(square.pos) && !square.IsEmpty())
                {
                    CheckLocalMatch(square.pos);
                }
            }
        }

        /// <summary>
        /// The anchor must be unlocked, non-empty, hold a matchable drop and have either no
        /// obstacle or a prior obstacle that allows matching; each template is then tried with
        /// every one of its cells placed on this position.
        /// </summary>
        public FittedTemplate FitTemplates(SquarePosition position, List<MatchTemplate> searchTemplates, bool enablePreCheck = false)
        {
            var square = BoardManager.Instance.GetSquare(position);

            // Cleared before the early returns so no call reads a cache from an earlier board
            // state.
            validDict.Clear();

            if (BoardManager.Instance.IsLocked(position) || square.IsEmpty())
            {
                return null;
            }

            if  (square.container.HasObstacle() && !ObstacleManager.Instance.GetPriorObstacle(position).allowMatch)
           {
               return null;       
           }

            if (!square.HasDrop() || !square.container.drop.isMatchable)
            {
                return null;
            }

            // Only the CheckLocalMatch path enables this; CheckInitialBoardMatches passes false.
            if (enablePreCheck && !PreCheck(square))
            {
                return null;
            }

            foreach (var match in searchTemplates)
            {
                foreach (var matchPosition in match.positions)
                {
                    int lookUpCounter = 0;
                    foreach (var searchPosition in match.positions)
                    {
                        // For template Self, Right, Right*2 with matchPosition Right, the lookups
                        // are position−Right, position and position+Right, which puts this square
                        // in the middle.
                        var lookUpPosition = position + searchPosition - matchPosition;
                        if (CheckLookUpPosition(square, lookUpPosition))
                        {
                            lookUpCounter++;
                        }
                        else
                        {
                            // Stops at the first failing cell, so the counter reaches the template
                            // size only when all cells pass.
                            break;
                        }
                    }

                    if (lookUpCounter == match.positions.Count)
                    {
                        var fittedTemplate = new FittedTemplate();
                        fittedTemplate.template = match;
                        // Records which template cell sits on this position, so callers map cells
                        // with position + offset − offsetPosition.
                        fittedTemplate.offsetPosition = matchPosition;
                        return fittedTemplate;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// A quick filter before the template search: true when two matching drops continue in a
        /// straight line from the square, or when any two of its four direct neighbours match. For
        /// example, a match on the right and below but not on the left or above gives counter 1 at
        /// Right, fails Right*2 and Up, then reaches 2 at Down.
        /// </summary>
        bool PreCheck(SquareModel square)
        {
            var matchCounter = 0;

            // The left side is checked first; the counter cannot exceed 1 here, so only a second
            // cell further left can return true.
            var lookUpPositionLeft = square.pos + SquarePosition.Left;
            if (CheckLookUpPosition(square, lookUpPositionLeft))
            {
                matchCounter += 1;
                lookUpPositionLeft += SquarePosition.Left;
                if (CheckLookUpPosition(square, lookUpPositionLeft))
                {
                    return true;
                }
            }

            var lookUpPositionRight = square.pos + SquarePosition.Right;
            if (CheckLookUpPosition(square, lookUpPositionRight))
            {
                matchCounter += 1;
                if (matchCounter > 1)
                {
                    return true;
                }
                lookUpPositionRight += SquarePosition.Right;
                if (CheckLookUpPosition(square, lookUpPositionRight))
                {
                    return true;
                }
            }

            var lookUpPositionUp = square.pos + SquarePosition.Up;
            if (CheckLookUpPosition(square, lookUpPositionUp))
            {
                matchCounter += 1;
                if (matchCounter > 1)
                {
                    return true;
                }
                lookUpPositionUp += SquarePosition.Up;
                if (CheckLookUpPosition(square, lookUpPositionUp))
                {
                    return true;
                }
            }

            var lookUpPositionDown = square.pos + SquarePosition.Down;
            if (CheckLookUpPosition(square, lookUpPositionDown))
            {
                matchCounter += 1;
                if (matchCounter > 1)
                {
                    return true;
                }
                lookUpPositionDown += SquarePosition.Down;
                if (CheckLookUpPosition(square, lookUpPositionDown))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Eligibility (on the board, unlocked, non-empty, square type not None, obstacle absent or
        /// allowing match, matchable drop) is cached per position, but IsMatch against the anchor's
        /// drop runs on every call.
        /// </summary>
        bool CheckLookUpPosition(SquareModel selfSquare, SquarePosition lookUpPosition)
        {
            if (!validDict.ContainsKey(lookUpPosition))
            {
                bool result = false;
                if (BoardManager.Instance.ValidatePosition(lookUpPosition))
                {
                    var square = BoardManager.Instance.GetSquare(lookUpPosition);
                    result = !BoardManager.Instance.IsLocked(lookUpPosition) &&
                             square.type != SquareType.None &&
                             !square.IsEmpty() &&
                             (!square.container.HasObstacle() || ObstacleManager.Instance.GetPriorObstacle(lookUpPosition).allowMatch) && 
                             square.container.HasDrop()  &&
                             square.container.drop.isMatchable;
                }
                validDict.Add(lookUpPosition, result);
            }

            if (validDict[lookUpPosition])
            {
                var square = BoardManager.Instance.GetSquare(lookUpPosition);
                return selfSquare.container.drop.IsMatch(square.container.drop);
            }

            return false;
        }
    }

    /// <summary>
    /// Pairs the template that fit with offsetPosition, the template cell that lies on the searched
    /// position; ApplyMatch and FindFittedTemplate use it to map every cell onto the board.
    /// </summary>
    public class FittedTemplate
    {
        public MatchTemplate template;
        public SquarePosition offsetPosition;
    }
}
