/*
 * Spreads jam obstacles across the board, at most one new square per spread. RegisterMove
 * schedules ActionCoroutine, which waits until AnimationTracker is idle and then calls Act. If a
 * spread is already pending, RegisterMove cancels the wait and acts at once instead. Act picks a
 * jam square and a free neighbour, and CreateJam converts that neighbour while holding a square
 * lock and a tracked animation, releasing both when the animation ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Match3
{
    public class JamManager : MonoBehaviour
    {
        public static JamManager Instance;
        public GameObject jamActionPrefab;
        public GameObject jamActionExpPrefab;
        /// <summary>
        /// The pending ActionCoroutine, or null; cleared by the coroutine itself, by PreventAction
        /// and by Clear.
        /// </summary>
        private Coroutine action;

        private List<SquarePosition> jamPositions = new List<SquarePosition>();
        /// <summary>
        /// Direction offsets searched around each jam square, reordered on every Act.
        /// </summary>
        private List<SquarePosition> neigborLookUpPositions = new List<SquarePosition>();

        private void Awake()
        {
            Instance = this;
        }

        /// <summary>
        /// Fills the direction list that Act searches.
        /// </summary>
        public void InitLevel(LevelModel levelModel)
        {
            neigborLookUpPositions.Add(SquarePosition.Up);
            neigborLookUpPositions.Add(SquarePosition.Down);
            neigborLookUpPositions.Add(SquarePosition.Left);
            neigborLookUpPositions.Add(SquarePosition.Right);
        }

        public void RegisterMove()
        {
            // Nothing spreads once no Jam1 remains on the board or the level is complete or
            // failed.
            if (LimitManager.Instance.GetBoardCount(ObstacleType.Jam1) > 0 && StateManager.Instance.state != BoardState.Complete && StateManager.Instance.state != BoardState.Fail)
            {
                if (action == null)
                {
                    action = StartCoroutine(ActionCoroutine());
                }
                else
                {
                    // A spread is still waiting, so it runs now instead of being scheduled again;
                    // this call starts no new wait.
                    StopCoroutine(action);
                    action = null;
                    Act();
                }
            }
        }

        public void PreventAction()
        {
            if (action != null)
            {
                StopCoroutine(action);
                action = null;
            }
        }

        /// <summary>
        /// Waits in 0.25 s steps while any animation is registered, so the spread starts on a
        /// settled board.
        /// </summary>
        IEnumerator ActionCoroutine()
        {
            while (AnimationTracker.Instance.GetRegisteredAnimaitonCount() != 0)
            {
                yield return new WaitForSeconds(0.25f);
            }

            Act();
            action = null;
        }

        void Act()
        {
            if (LimitManager.Instance.GetBoardCount(ObstacleType.Jam1) > 0 && StateManager.Instance.state != BoardState.Complete && StateManager.Instance.state != BoardState.Fail)
            {
            }
            else
            {
                return;
            }

            // Only unlocked squares whose top obstacle is Jam1 can spread.
            jamPositions.Clear();
            foreach (SquareModel square in BoardManager.Instance)
            {
                ObstacleModel obstacle = ObstacleManager.Instance.GetPriorObstacle(square);
                if (obstacle != null && obstacle.type == ObstacleType.Jam1 &&
                    !BoardManager.Instance.IsLocked(square.pos))
                {
                    jamPositions.Add(square.pos);
                }
            }

            if (jamPositions.Count == 0) return;
            jamPositions.Shuffle();
            neigborLookUpPositions.Shuffle();
            // Stops at the first available neighbour, so each Act adds at most one jam square.
            foreach (var jamPosition in jamPositions)
            {
                foreach (var neighborPos in neigborLookUpPositions)
                {
                    if (IsAvailable(jamPosition, jamPosition + neighborPos))
                    {
                        CreateJam(jamPosition, jamPosition + neighborPos);
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// The target square stays locked and an animation stays registered until the spread
        /// animation completes, which also holds off HintTimer. An existing container is detached
        /// first, and its guid is kept so the container is destroyed only in the completion
        /// callback. The jam goal grows by one for each square created.
        /// </summary>
        private void CreateJam(SquarePosition from, SquarePosition to)
        {
            BoardManager.Instance.LockSquare(to, "JamCreation");
            string trackerKey =
                AnimationTracker.Instance.RegisterAnimation(from + "" + to +
                                                            " JamCreation");
            SquareModel toSquare = BoardManager.Instance.GetSquare(to);
            int guid = -1;
            if (ContainerManager.Instance.HasContainerAt(to))
            {
                guid = ContainerManager.Instance.RemoveContainerAt(toSquare);
            }

            if (toSquare.IsEmpty())
            {
                // A square emptied above, or empty before, gets a new container to hold the jam
                // obstacle.
                ContainerManager.Instance.CreateContainer(toSquare);
            }

            ObstacleManager.Instance.CreateObstacleModel(toSquare, ObstacleType.Jam1);
            ObstacleModel jamObstacle = toSquare.container.obstacles.Find(o => o.type == ObstacleType.Jam1);
            ObstacleManager.Instance.CreateObstacleObjectFromModel(to, jamObstacle, false);
            GnomeManager.Instance.CheckGnomeView(to);

            var jamActionExpAnimation = TrashMan.spawn(jamActionExpPrefab,
                BoardManager.Instance.SquarePositionToRealGlobalPosition(to), Quaternion.identity);
            jamActionExpAnimation.transform.SetParent(BoardManager.Instance.animationsRoot);
            jamActionExpAnimation.GetComponent<JamActionController>().Init(from, to);
            JamActionAnimationComponent ja = jamActionExpAnimation.GetComponent<JamActionAnimationComponent>();
            ja.RegisterHideDropEvent(() => { });
            ja.RegisterCheckBordersEvent(() => { });
            TargetManager.Instance.AddToGoal(TargetType.Jam, 1);
            ja.RegisterAnimationCompleteEvent(() =>
            {
                BoardManager.Instance.UnlockSquare(to, "JamCreation");
                ContainerManager.Instance.DestroyContainerOf(guid);
                ObstacleManager.Instance.jamBordersController.UpdateBordersAt(to);
                AnimationTracker.Instance.UnregisterAnimation(trackerKey);
                TrashMan.despawn(jamActionExpAnimation);
            });
        }

        /// <summary>
        /// Refuses None-type, no-spread, locked, off-board and walled-off squares. It then accepts
        /// an empty square, refuses any obstacle, and accepts a drop unless DropManager reports it
        /// as a cookie.
        /// </summary>
        bool IsAvailable(SquarePosition from, SquarePosition position)
        {
            SquareModel square = BoardManager.Instance.GetSquare(position);
            if (square.type == SquareType.None)
            {
                return false;
            }

            if (square.disableJamSpread)
            {
                return false;
            }

            if (BoardManager.Instance.IsLocked(position))
            {
                return false;
            }

            if (!BoardManager.Instance.ValidatePosition(position))
            {
                return false;
            }
            
            if (WallManager.Instance.IsWallBlockingBetween(from, position))
            {
                return false;
            }
            
            if (square.IsEmpty())
            {
                return true;
            }

            if (square.HasObstacle())
            {
                return false;
            }

            if (square.HasDrop() && !DropManager.Instance.IsCookie(square.container.drop.type))
            {
                return true;
            }
            

            return false;
        }

        /// <summary>
        /// Cancels a pending spread, as PreventAction does.
        /// </summary>
        public void Clear()
        {
            if (action != null)
            {
                StopCoroutine(action);
                action = null;
            }
        }
    }
}
