/*
 * Works out where pieces fall. FindPathForEmpty searches upward from an empty square for the
 * nearest movable piece or spawn point that can refill it, and FindPathForMovable works out how
 * far a piece drops straight down or which lower diagonal it slides into. Both judge every
 * one-square step with IsFallable, which consults the board, spawn and wall managers for locks,
 * spawn points, portals and walls. The fields current, found and count are scratch state shared by
 * all the searches and overwritten by each call, and the searches that walk the board give up
 * after 100 steps.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Match3
{
    public class GravityPathSearcher
    {
        /// <summary>
        /// Cursor, flag and step counter reused by every search; their values only mean something
        /// during the call that last set them.
        /// </summary>
        private SquarePosition current;
        private bool found;
        private int count;

        /// <summary>
        /// Work stack for the depth-first search in FindPathForEmpty; each entry is a step from a
        /// candidate source square to the square it would fill.
        /// </summary>
        private Stack<FallEmptyTuple> emptySearchStack = new Stack<FallEmptyTuple>();
        /// <summary>
        /// Stores a step as plain column and row numbers and rebuilds SquarePosition objects on
        /// demand through SquarePosition.New.
        /// </summary>
        private struct FallEmptyTuple
        {
            public int fromCol;
            public int fromRow;
            public int toCol;
            public int toRow;

            public FallEmptyTuple(int fromCol, int fromRow, int toCol, int toRow)
            {
                this.fromCol = fromCol;
                this.fromRow = fromRow;
                this.toCol = toCol;
                this.toRow = toRow;
            }

            public FallEmptyTuple(SquarePosition from, SquarePosition to)
            {
                this.fromCol = from.col;
                this.fromRow = from.row;
                this.toCol = to.col;
                this.toRow = to.row;
            }

            public SquarePosition GetFrom()
            {
                return SquarePosition.New(fromCol, fromRow);
            }

            public SquarePosition GetTo()
            {
                return SquarePosition.New(toCol, toRow);
            }
        }


        /// <summary>
        /// Reused buffer holding the two lower diagonal targets in the order they are tried.
        /// </summary>
        private List<SquarePosition> randomBottomSideDirections = new List<SquarePosition>();
        /// <summary>
        /// Per-square counter keyed by SquarePosition.hash, seeded with a random 0 or 1 on first
        /// use and incremented on every side-fall attempt, so its parity alternates which diagonal
        /// is tried first. For example, a seed of 1 tries bottom-right first, then bottom-left
        /// first on the next call for that square. Entries are never removed here.
        /// </summary>
        private Dictionary<int, int> sideIndexes = new Dictionary<int, int>();

        /// <summary>
        /// Returns the square whose piece or spawn point should refill emptyPosition, or null when
        /// none is reached. Each popped step is judged by CheckNode, and only a Continue result
        /// pushes further steps.
        /// </summary>
        public SquarePosition FindPathForEmpty(SquarePosition emptyPosition)
        {
            emptySearchStack.Clear();
            SquarePosition fillerPosition = null;

            /*
             * TR = TopRight
             * TL = TopLeft
             * U  = Up
             * 
             * To give a hint of the filling direction we pass relative squares as in a pyramid (from widest to smallest):
             * RandomSide(TR, TL), U
             */

            if (Random.Range(0, 2) == 0)
            {
                emptySearchStack.Push(new FallEmptyTuple(GetTopLeftPosition(emptyPosition), emptyPosition));
                emptySearchStack.Push(new FallEmptyTuple(GetTopRightPosition(emptyPosition), emptyPosition));
            }
            else
            {
                emptySearchStack.Push(new FallEmptyTuple(GetTopRightPosition(emptyPosition), emptyPosition));
                emptySearchStack.Push(new FallEmptyTuple(GetTopLeftPosition(emptyPosition), emptyPosition));
            }

            // Up is pushed last, so it is popped first; with the first branch above, the order
            // tried is Up, then top-right, then top-left.
            emptySearchStack.Push(new FallEmptyTuple(GetUpPosition(emptyPosition), emptyPosition));

            count = 0;
            found = false;

            FallEmptyTuple foundCase = new FallEmptyTuple(0, 0, 0, 0);

            // The search also ends after 100 popped steps; if nothing was Found by then, the
            // method returns null.
            while (emptySearchStack.Count > 0 && count < 100)
            {
                count++;
                foundCase = emptySearchStack.Pop();

                CheckResult checkResult = CheckNode(foundCase.GetFrom(), foundCase.GetTo());

                // The source square is empty but passable, so the search continues from it in the
                // same up-then-random-side order. The straight-up line is therefore explored as
                // deep as it goes before any diagonal is backed into.
                if (checkResult == CheckResult.Continue)
                {
                    if (Random.Range(0, 2) == 0)
                    {
                        emptySearchStack.Push(new FallEmptyTuple(GetTopLeftPosition(foundCase.GetFrom()), foundCase.GetFrom()));
                        emptySearchStack.Push(new FallEmptyTuple(GetTopRightPosition(foundCase.GetFrom()), foundCase.GetFrom()));
                    }
                    else
                    {
                        emptySearchStack.Push(new FallEmptyTuple(GetTopRightPosition(foundCase.GetFrom()), foundCase.GetFrom()));
                        emptySearchStack.Push(new FallEmptyTuple(GetTopLeftPosition(foundCase.GetFrom()), foundCase.GetFrom()));
                    }

                    emptySearchStack.Push(new FallEmptyTuple(GetUpPosition(foundCase.GetFrom()), foundCase.GetFrom()));
                }
                else if (checkResult == CheckResult.Found)
                {
                    found = true;
                    break;
                }
            }

            // foundCase holds the last popped step, which is the answer only when found is set;
            // once the stack runs out it is merely the last dead end.
            if (found)
            {
                fillerPosition = foundCase.GetFrom();
            }

            return fillerPosition;
        }

        /// <summary>
        /// Returns a path for the piece at movablePosition, or null when it should stay where it
        /// is. A straight fall is preferred; a diagonal slide, marked isSide, is tried only when
        /// the square directly below cannot be entered.
        /// </summary>
        public GravityPath FindPathForMovable(SquarePosition movablePosition)
        {
            GravityPath result = new GravityPath();
            result.from = movablePosition;

            found = false;

            current = movablePosition;

            /*
             * D  = Down
             * BL = BottomLeft
             * BR = BottomRight
             * 
             * RandomSide(BL, BR), D
             */

            if (IsFallable(current, GetDownPosition(current)))
            {
                // Keeps stepping down while the next square can be entered, so result.to ends at
                // the lowest square of one straight drop. For example, with three empty playable
                // squares below and then a blocked one, the piece moves three rows. The loop has
                // no step cap and ends only when IsFallable refuses, for instance at a square of
                // type None.
                current = GetDownPosition(current);

                result.to = current;

                while (!found)
                {
                    if (IsFallable(current, GetDownPosition(current)))
                    {
                        current = GetDownPosition(current);
                    }
                    else
                    {
                        found = true;
                    }
                }

                if (found)
                {
                    result.to = current;
                }

                return result;
            }
            else
            {
                // When the column below will still open up, as judged by SearchBasicEmpty, the
                // piece does not slide and waits to fall straight instead.
                if (SearchBasicEmpty(current))
                {
                    return null;
                }

                result.isSide = true;

                if (!sideIndexes.ContainsKey(movablePosition.hash))
                {
                    sideIndexes.Add(movablePosition.hash, Random.Range(0, 2));
                }

                randomBottomSideDirections.Clear();

                if (sideIndexes[movablePosition.hash] % 2 == 0)
                {
                    randomBottomSideDirections.Add(GetBottomLeftPosition(movablePosition));
                    randomBottomSideDirections.Add(GetBottomRightPosition(movablePosition));
                }
                else
                {
                    randomBottomSideDirections.Add(GetBottomRightPosition(movablePosition));
                    randomBottomSideDirections.Add(GetBottomLeftPosition(movablePosition));
                }

                sideIndexes[movablePosition.hash]++;

                // A diagonal is taken only if the step itself is allowed and nothing above the
                // target would fill it straight down. The preferred side is tried before the
                // other.
                if (IsFallable(movablePosition, randomBottomSideDirections[0]) && IsSideFallAvailable(movablePosition, randomBottomSideDirections[0]))
                {
                    result.to = randomBottomSideDirections[0];

                    return result;
                }

                else if (IsFallable(movablePosition, randomBottomSideDirections[1]) && IsSideFallAvailable(movablePosition, randomBottomSideDirections[1]))
                {
                    result.to = randomBottomSideDirections[1];

                    return result;
                }

                return null;
            }
        }

        /// <summary>
        /// Decides whether one step from from into to is allowed. Both squares need a model, and
        /// the target must be empty, playable (not None) and unlocked. A diagonal one-row step,
        /// with from.row one more than to.row and different columns, may not land on a spawn point,
        /// and no wall may stand between the two squares. Whether from actually holds a piece is
        /// not checked here.
        /// </summary>
        public bool IsFallable(SquarePosition from, SquarePosition to)
        {
            if (to.squareModel == null) return false;

            if (from.squareModel == null) return false;

            if (!to.squareModel.IsEmpty())
            {
                return false;
            }

            if (to.squareModel.type == SquareType.None)
            {
                return false;
            }

            if (BoardManager.Instance.IsLocked(to))
            {
                return false;
            }

            if (from.row - to.row == 1 && from.col != to.col && SpawnManager.Instance.IsSpawnPoint(to))
            {
                return false;
            }

            if (WallManager.Instance.IsWallBlockingBetween(to, from))
            {
                return false;
            }

            return true;
        }

        private enum CheckResult
        {
            Continue,
            Found,
            NotFound,
        }

        /// <summary>
        /// Classifies a candidate source square. The result is NotFound if the step is blocked or
        /// the square's piece cannot move, and Found if it holds a movable piece or is a plain
        /// spawn point. It is Continue if the square is empty, so the search goes on above it. A
        /// spawn point that is also a portal exit gives Continue, because GetUpPosition then leads
        /// on to the portal entry.
        /// </summary>
        private CheckResult CheckNode(SquarePosition from, SquarePosition to)
        {
            if (!IsFallable(from, to))
            {
                return CheckResult.NotFound;
            }

            if (!from.squareModel.IsEmpty())
            {
                if (!from.squareModel.CanMove())
                {
                    return CheckResult.NotFound;
                }

                return CheckResult.Found;
            }

            if (SpawnManager.Instance.IsSpawnPoint(from))
            {
                if (SpawnManager.Instance.IsPortalOutPoint(from))
                {
                    return CheckResult.Continue;
                }
                return CheckResult.Found;
            }

            return CheckResult.Continue;
        }

        /// <summary>
        /// A diagonal target qualifies only if it is playable and empty and SearchBasicMovable
        /// finds nothing above it that would fall straight in.
        /// </summary>
        private bool IsSideFallAvailable(SquarePosition movablePosition, SquarePosition position)
        {
            if (position.squareModel.type != SquareType.None && position.squareModel.IsEmpty())
            {
                return !SearchBasicMovable(position);
            }

            return false;
        }

        /// <summary>
        /// Walks up the column from position and reports whether something would fill it from
        /// above. It returns true on reaching a movable piece, and for an empty spawn point it
        /// returns that square's isSpawnPoint flag. It returns false at a None square, a fixed
        /// piece, a wall below the next square up, or after 100 steps. At a portal exit it jumps to
        /// the matching portal entry and keeps walking from there.
        /// </summary>
        public bool SearchBasicMovable(SquarePosition position)
        {
            current = position;
            count = 0;

            while (count < 100)
            {
                count++;

                if (current.squareModel.type == SquareType.None)
                {
                    return false;
                }

                if (current.squareModel.IsEmpty())
                {
                    if (SpawnManager.Instance.IsSpawnPoint(current))
                    {
                        if (SpawnManager.Instance.IsPortalOutPoint(current))
                        {
                            current = SpawnManager.Instance.GetPortalInPointOf(current);
                        }
                        else
                        {
                            return current.squareModel.isSpawnPoint;
                        }
                    }
                    else if (WallManager.Instance.IsWallBlockingBetween(current + SquarePosition.Up, current))
                    {
                        return false;
                    }
                    else
                    {
                        current += SquarePosition.Up;
                    }
                }
                else
                {
                    if (current.squareModel.CanMove())
                    {
                        return true;
                    }

                    return false;
                }
            }

            return false;
        }

        /// <summary>
        /// Walks down from position through squares holding movable pieces and returns true at the
        /// first empty square. The square below that one must be playable, must not hold a fixed
        /// piece and must not be walled off. Because the square below is checked before emptiness,
        /// an empty square directly above a None square gives false. It also returns false at a
        /// None square or after 100 steps.
        /// </summary>
        private bool SearchBasicEmpty(SquarePosition position)
        {
            current = position;
            found = false;
            count = 0;

            while (!found && count < 100)
            {
                count++;

                if (current.squareModel.type != SquareType.None)
                {
                    SquarePosition downPosition = current + SquarePosition.Down;

                    if (downPosition.squareModel.type == SquareType.None)
                    {
                        return false;
                    }

                    if (!downPosition.squareModel.IsEmpty() && !downPosition.squareModel.CanMove())
                    {
                        return false;
                    }

                    if (WallManager.Instance.IsWallBlockingBetween(downPosition, current))
                    {
                        return false;
                    }

                    if (current.squareModel.IsEmpty())
                    {
                        return true;
                    }
                }
                else
                {
                    return false;
                }

                current += SquarePosition.Down;
            }

            return false;
        }

        /// <summary>
        /// Upward step used by the refill search; at a portal exit it continues from the portal
        /// entry instead of the square above.
        /// </summary>
        private SquarePosition GetUpPosition(SquarePosition position)
        {
            if (SpawnManager.Instance.IsPortalOutPoint(position))
            {
                return SpawnManager.Instance.GetPortalInPointOf(position);
            }
            return position + SquarePosition.Up;
        }

        private SquarePosition GetDownPosition(SquarePosition position)
        {
            return position + SquarePosition.Down;
        }

        private SquarePosition GetBottomLeftPosition(SquarePosition position)
        {
            return position + SquarePosition.BottomLeft;
        }

        private SquarePosition GetBottomRightPosition(SquarePosition position)
        {
            return position + SquarePosition.BottomRight;
        }

        private SquarePosition GetTopLeftPosition(SquarePosition position)
        {
            return position + SquarePosition.TopLeft;
        }

        private SquarePosition GetTopRightPosition(SquarePosition position)
        {
            return position + SquarePosition.TopRight;
        }
    }
}
