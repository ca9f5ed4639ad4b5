/*
 * Holds the current level's squares and runs the board camera, the background and movement between
 * a level's board areas. activeBoardAreaIndex picks the area in play; ValidatePosition and
 * enumerating the manager pass only that area's squares, or any area's while the index is 0.
 * Moving to the next area locks user input and waits for the AnimationTracker to go idle. It
 * triggers walls and obstacles when the area is not separated, then slides Match3Roots by the
 * difference of the area start positions. It also keeps named square locks and converts between
 * grid cells and world positions centred on the level.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace Match3
{
    public class BoardManager : MonoBehaviour, IEnumerable
    {
        public static BoardManager Instance;

        public BoardBordersController boardBordersController;
        public BoardSquaresController boardSquaresController;
        public BoardAreaMaskController boardAreaMaskController;
        public List<Image> backgroundImages;
        public Camera boardCamera;
        public BackgroundFitter backgroundFitter;
        public Transform Match3Roots;
        public Transform animationsRoot;

        /// <summary>
        /// Added to the area centre when placing the camera, shifting it 1.25 units toward negative
        /// x.
        /// </summary>
        public Vector3 cameraOffset = new Vector3(-1.25f, 0f, 0f);

        private LevelModel currentLevel;

        /// <summary>
        /// Set only at runtime, so it is kept out of serialization.
        /// </summary>
        [System.NonSerialized]
        public int activeBoardAreaIndex;

        /// <summary>
        /// Keyed by SquarePosition.hash. A square is locked while its label set is non-empty, and
        /// an emptied set is removed, so having a key means being locked.
        /// </summary>
        private Dictionary<int, HashSet<string>> locks = new Dictionary<int, HashSet<string>>();

        /// <summary>
        /// Non-null while a board move is running; NextBoardArea will not start a second one, and
        /// Clear stops it.
        /// </summary>
        private Coroutine boardMoveCoroutine = null;

        void Awake()
        {
            Instance = this;
        }

        public void RefreshBoardViews()
        {
            boardBordersController.Clear();
            boardBordersController.SetBorders();
            boardSquaresController.Clear();
            boardSquaresController.SetSquares();
        }

        /// <summary>
        /// The index starts at the last board area and the camera is placed for that area.
        /// StartMultipleBoardAnimation later steps the board back from there.
        /// </summary>
        public void InitBoard(LevelModel currentLevel)
        {
            UpdateLevelModel(currentLevel);

            activeBoardAreaIndex = currentLevel.boardAreas.Count - 1;
            boardCamera.transform.position = CalculateCameraPosition(activeBoardAreaIndex);

            // InitBg waits one frame before fitting the background and initialising the masks.
            StartCoroutine(InitBg());

            foreach (Image bgImage in backgroundImages)
            {
                // The sprite path ends in the level's backgroundId, e.g. id 3 loads
                // "Textures/Match3Backgrounds/bg3".
                bgImage.sprite = Resources.Load<Sprite>("Textures/Match3Backgrounds/bg" + currentLevel.backgroundId);
            }

            boardBordersController.SetBorders();
            boardSquaresController.SetSquares();
        }

        protected IEnumerator InitBg()
        {
            yield return null;
            backgroundFitter.FitBackgroundImage();
            boardAreaMaskController.InitMasks(false, true);
        }

        public void UpdateLevelModel(LevelModel currentLevel)
        {
            this.currentLevel = currentLevel;
        }

        public void NextBoardArea()
        {
            // Advances only when a later area exists and no move is already running.
            if (currentLevel.boardAreas.Count - 1 > activeBoardAreaIndex && boardMoveCoroutine == null)
            {
                boardMoveCoroutine = StartCoroutine(WaitAndMoveBoard());
            }
        }

        /// <summary>
        /// Tweening the camera to its own position for one second acts as a pause before the area
        /// steps begin. Input, hints and colliders are restored only after the last step.
        /// </summary>
        public void StartMultipleBoardAnimation(System.Action onComplete)
        {
            HintManager.Instance.DisableHints();
            StateManager.Instance.LockUserActions();
            PlayerControlManager.Instance.CancelSelection();
            ToggleColliders(false);

            boardCamera.transform.DOMove(boardCamera.transform.position, 1f).OnComplete(() =>
            {
                MultipleBoardStartAnimation(() =>
                {
                    boardAreaMaskController.EnableMask();
                    StateManager.Instance.UnlockUserActions();
                    HintManager.Instance.EnableHints();
                    ToggleColliders(true);
                    onComplete();
                });
            });
        }

        /// <summary>
        /// Waits one second, then polls every 0.25 s until no animation is registered. This makes
        /// the move start only after pending board animations finish.
        /// </summary>
        IEnumerator WaitAndMoveBoard()
        {
            HintManager.Instance.DisableHints();
            StateManager.Instance.LockUserActions();
            PlayerControlManager.Instance.CancelSelection();

            yield return new WaitForSeconds(1f);

            while (AnimationTracker.Instance.GetRegisteredAnimaitonCount() != 0)
            {
                yield return new WaitForSeconds(0.25f);
            }

            // When the area is not separated, every wall and obstacle is triggered before leaving
            // it. The second wait lets the animations these triggers start finish before the
            // slide.
            if (!currentLevel.boardAreas[activeBoardAreaIndex].isSeparated)
            {
                WallManager.Instance.TriggerAllWalls();
                TriggerObstacles();
            }

            while (AnimationTracker.Instance.GetRegisteredAnimaitonCount() != 0)
            {
                yield return new WaitForSeconds(0.25f);
            }

            ToggleColliders(false);

            boardAreaMaskController.InitMasks(true, false);

            // The index is raised before the slide, so BoardMoveAnimation gets the old area as
            // index - 1 and the new one as index.
            activeBoardAreaIndex++;

            BoardMoveAnimation(
                activeBoardAreaIndex - 1,
                activeBoardAreaIndex,
                () =>
                {
                    boardAreaMaskController.InitMasks(true, true);
                    StateManager.Instance.UnlockUserActions();
                    HintManager.Instance.EnableHints();
                    ToggleColliders(true);
                    MatchManager.Instance.CheckAll();

                    // Cleared in the completion callback, so another NextBoardArea can start only
                    // after the slide ends.
                    boardMoveCoroutine = null;
                }
            );
        }

        /// <summary>
        /// Steps back one area per slide and calls itself until the index reaches 1. E.g. with
        /// areas 0 to 3 and the index at 3, it slides 3→2, then 2→1, then runs completeCallback.
        /// </summary>
        void MultipleBoardStartAnimation(System.Action completeCallback)
        {
            boardAreaMaskController.InitMasks(true, false);

            activeBoardAreaIndex--;

            BoardMoveAnimation(
                activeBoardAreaIndex + 1,
                activeBoardAreaIndex,
                () =>
                {
                    boardAreaMaskController.InitMasks(true, true);

                    if (activeBoardAreaIndex == 1)
                    {
                        completeCallback();
                    }
                    else
                    {
                        MultipleBoardStartAnimation(completeCallback);
                    }
                }
            );
        }

        /// <summary>
        /// Moves Match3Roots relative to where it is by old start minus new start, and
        /// SetSpeedBased makes the 5 a speed in units per second. E.g. an old start at row 0 and a
        /// new one at row 9 move it by (0, -9), which takes 1.8 s.
        /// </summary>
        void BoardMoveAnimation(int oldIndex, int newIndex, System.Action callback)
        {
            SquarePosition oldBoardStartPos = currentLevel.boardAreas[oldIndex].startPosition;
            SquarePosition newBoardStartPos = currentLevel.boardAreas[newIndex].startPosition;
            Vector3 animation = new Vector3((oldBoardStartPos.col - newBoardStartPos.col), (oldBoardStartPos.row - newBoardStartPos.row));

            boardAreaMaskController.EnableMask();
            Match3Roots.transform.DOMove(animation, 5f).SetRelative().SetSpeedBased().SetEase(Ease.Linear).OnComplete(() =>
            {
                callback();
            });
        }

        /// <summary>
        /// Enumerating the manager covers only the active area's squares. Honey and garland
        /// obstacles get one PowerUp trigger per point of durability, and Jam1 gets a single
        /// trigger.
        /// </summary>
        private void TriggerObstacles()
        {
            foreach (SquareModel square in this)
            {
                if (square.HasObstacle())
                {
                    ObstacleModel model = ObstacleManager.Instance.GetPriorObstacle(square);
                    if (model != null)
                    {
                        if (ObstacleManager.Instance.IsHoney(model.type) || ObstacleManager.Instance.IsGarland(model.type))
                        {
                            for (int i = 0; i < model.durability; i++)
                            {
                                TriggerRouter.Trigger(square.pos, TriggerSource.PowerUp);
                            }
                        }
                        else if (model.type == ObstacleType.Jam1)
                        {
                            TriggerRouter.Trigger(square.pos, TriggerSource.PowerUp);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Switches every 3D and 2D collider under Match3Roots, inactive children included. The
        /// hammer colliders are then turned off whatever enable is.
        /// </summary>
        private void ToggleColliders(bool enable)
        {
            Collider[] colliders = Match3Roots.GetComponentsInChildren<Collider>(true);
            foreach (Collider collider in colliders)
            {
                collider.enabled = enable;
            }

            Collider2D[] colliders2D = Match3Roots.GetComponentsInChildren<Collider2D>(true);
            foreach (Collider2D collider in colliders2D)
            {
                collider.enabled = enable;
            }

            ToggleHammerColliders(false);
        }

        public void ToggleHammerColliders(bool enable)
        {
            boardSquaresController.SetColliders(enable);
        }

        /// <summary>
        /// Sets the orthographic size to fit the area as a side effect and returns the camera
        /// position. Each axis is padded to at least 8 squares, and the larger need wins. E.g. an
        /// area 10×9 at aspect 0.5625: height needs 4.75 and width needs 10/2+0.25+2.5 = 7.75.
        /// Since 4.75×0.5625 ≈ 2.67 &lt; 7.75, the size becomes 7.75/0.5625 ≈ 13.78.
        /// </summary>
        private Vector3 CalculateCameraPosition(int boardAreaIndex)
        {
            float worldScreenHeight = boardCamera.orthographicSize * 2f;
            float worldScreenWitdh = worldScreenHeight * boardCamera.aspect;

            SquarePosition boardAreaStartPos = currentLevel.boardAreas[boardAreaIndex].startPosition;
            SquarePosition boardAreaEndPos = currentLevel.boardAreas[boardAreaIndex].endPosition;

            int boardWidth = boardAreaEndPos.col - boardAreaStartPos.col + 1;
            int boardHeight = boardAreaEndPos.row - boardAreaStartPos.row + 1;

            Vector3 boardStartPosWorld = SquarePositionToRealGlobalPosition(boardAreaStartPos);
            Vector3 boardEndPosWorld = SquarePositionToRealGlobalPosition(boardAreaEndPos);

            // The world-space centre of the area, halfway between its first and last squares.
            Vector3 center = (boardEndPosWorld + boardStartPosWorld) / 2f;
            int blockHeight = boardHeight;
            Vector3 generatorOffset = Vector3.zero;
            // A generator at the top adds one row to the fitted height and raises the camera by
            // 0.25.
            if (IsGeneratorOffsetExists(currentLevel, boardHeight))
            {
                blockHeight++;
                generatorOffset = new Vector3(0, 0.25f, 0);
            }

            int verticalPadding = Mathf.Max(blockHeight, 8);
            float idealOrthognalSize = (verticalPadding / 2f) + 0.25f;

            int horizontalPadding = Mathf.Max(boardWidth, 8);
            float idealWorldScreenWidth = horizontalPadding / 2f + 0.25f + 2.5f;

            if ((idealOrthognalSize * boardCamera.aspect) >= idealWorldScreenWidth)
            {
                boardCamera.orthographicSize = idealOrthognalSize;
            }
            else
            {
                boardCamera.orthographicSize = idealWorldScreenWidth / boardCamera.aspect;
            }

            Vector3 newCamPosition = center + cameraOffset + generatorOffset + new Vector3(0, 0, boardCamera.transform.position.z);

            return newCamPosition;
        }

        /// <summary>
        /// Only for heights above 6 rows. Scans every square of the level, not only the area, for a
        /// generator spawn point at row height-1 or above.
        /// </summary>
        private bool IsGeneratorOffsetExists(LevelModel level, int height)
        {
            if (height > 6)
            {
                foreach (SquareModel square in level.squares.Values)
                {
                    if (square.isSpawnPoint && square.spawnPattern != null && square.spawnPattern.isGenerator)
                    {
                        if (square.pos.row >= height - 1)
                        {
                            return (true);
                        }
                    }
                }
            }
            return (false);
        }

        public bool IsMultipleBoard()
        {
            return currentLevel.boardAreas.Count > 1;
        }

        #region square view
        
        public void AnimateSquareView(SquarePosition pos)
        {
            if (ValidatePosition(pos) && GetSquare(pos).type != SquareType.None)
            {
                boardSquaresController.boardSquaresView.AnimateSquare(pos);
            }
        }

        #endregion

        #region model helpers

        /// <summary>
        /// True for the active area's squares, or for any non-negative area index while area 0 is
        /// active.
        /// </summary>
        public bool ValidatePosition(SquarePosition pos)
        {
            return (pos.boardIndex == activeBoardAreaIndex) || (pos.boardIndex >= 0 && activeBoardAreaIndex == 0);
        }

        /// <summary>
        /// Also checks that (col, row) is in SquarePosition's range before building the position.
        /// </summary>
        public bool ValidatePosition(int col, int row)
        {
            return SquarePosition.Contains(col, row) && 
                ((SquarePosition.New(col, row).boardIndex == activeBoardAreaIndex) || (SquarePosition.New(col, row).boardIndex >= 0 && activeBoardAreaIndex == 0));
        }

        public int GetBoardAreaIndexOf(SquarePosition pos)
        {
            return pos.boardIndex;
        }

        public SquareModel GetSquare(SquarePosition pos)
        {
            return pos.squareModel;
        }

        /// <summary>
        /// Yields only squares that pass ValidatePosition, and nothing when no level is loaded.
        /// </summary>
        IEnumerator IEnumerable.GetEnumerator()
        {
            if (currentLevel != null)
            {
                foreach (SquareModel squareModel in currentLevel.squares.Values)
                {
                    if (ValidatePosition(squareModel.pos))
                    {
                        yield return squareModel;
                    }
                }
            }
        }

        public Dictionary<int, SquareModel> GetAllSquares()
        {
            if (currentLevel != null)
            {
                return currentLevel.squares;
            }
            return null;
        }

        public Vector2 SquarePositionToRealLocalPosition(SquarePosition pos)
        {
            return SquarePositionToRealLocalPosition(pos.col, pos.row);
        }

        public Vector2 SquarePositionToRealLocalPosition(int col, int row)
        {
            // Centres the grid with integer division: width 9 maps col 0 to -4 and col 8 to 4,
            // while width 8 maps col 0 to -4 and col 7 to 3.
            return new Vector2(col - currentLevel.width / 2, row - currentLevel.height / 2);
        }

        public Vector2 SquarePositionToRealGlobalPosition(SquarePosition pos)
        {
            return SquarePositionToRealGlobalPosition(pos.col, pos.row);
        }

        public Vector2 SquarePositionToRealGlobalPosition(int col, int row)
        {
            // Same as the local mapping plus the Match3Roots position, so results follow the board
            // as it slides.
            return new Vector2(Match3Roots.transform.position.x + col - currentLevel.width / 2, Match3Roots.transform.position.y + row - currentLevel.height / 2);
        }

        /// <summary>
        /// Inverse of the global mapping; each cell covers half a unit either side of its centre.
        /// E.g. width 9 with Match3Roots at x 0: x = -3.8 gives ceil(-3.8 + 4.5 - 1) = 0, which is
        /// col 0, centred at -4.
        /// </summary>
        public SquarePosition RealPositionToSquarePosition(Vector2 pos)
        {
            return SquarePosition.New(
                Mathf.CeilToInt(pos.x - Match3Roots.transform.position.x + currentLevel.width / 2f - (currentLevel.width % 2 == 0 ? .5f : 1f)),
                Mathf.CeilToInt(pos.y - Match3Roots.transform.position.y + currentLevel.height / 2f - (currentLevel.height % 2 == 0 ? .5f : 1f))
            );
        }

        #endregion

        #region Locks

        /// <summary>
        /// Labels form a set per square. Locking twice with the same label needs one unlock, but
        /// each different label needs its own unlock.
        /// </summary>
        public void LockSquare(SquarePosition pos, string label)
        {
            if (!locks.ContainsKey(pos.hash))
            {
                locks.Add(pos.hash, new HashSet<string>());
            }
            locks[pos.hash].Add(label);
        }

        public void LockSquares(List<SquarePosition> positions, string label)
        {
            foreach (SquarePosition pos in positions)
            {
                LockSquare(pos, label);
            }
        }

        /// <summary>
        /// Unlocking with a label the square does not hold does nothing. When the last label goes
        /// the entry is removed and IsLocked turns false.
        /// </summary>
        public void UnlockSquare(SquarePosition pos, string label)
        {
            if (locks.ContainsKey(pos.hash))
            {
                if (locks[pos.hash].Remove(label))
                {
                    if (locks[pos.hash].Count == 0)
                    {
                        locks.Remove(pos.hash);
                    }
                }
            }
        }

        public void UnlockSquares(List<SquarePosition> positions, string label)
        {
            foreach (SquarePosition pos in positions)
            {
                UnlockSquare(pos, label);
            }
        }

        public bool IsLocked(SquarePosition pos)
        {
            return locks.ContainsKey(pos.hash);
        }

        public int LockCount(SquarePosition pos)
        {
            if (locks.ContainsKey(pos.hash))
            {
                return locks[pos.hash].Count;
            }

            return 0;
        }

        /// <summary>
        /// The log shows hash and label, but the returned report holds only the labels.
        /// </summary>
        public string PrintLocks()
        {
            string report = string.Empty;
            foreach (int hash in locks.Keys)
            {
                foreach (string item in locks[hash])
                {
                    Debug.Log(hash + " - " + item);
                    report += item + System.Environment.NewLine;
                }
            }

            return report;
        }

        #endregion

        /// <summary>
        /// Stops a running board move and its tween, resets the area index, clears the views and
        /// locks, and detaches containers from the level's squares before dropping the level.
        /// </summary>
        public void Clear()
        {
            if (boardMoveCoroutine != null)
            {
                StopCoroutine(boardMoveCoroutine);
                Match3Roots.transform.DOKill();
                boardMoveCoroutine = null;
            }

            activeBoardAreaIndex = 0;

            boardBordersController.Clear();
            boardSquaresController.Clear();
            locks.Clear();
            if (currentLevel != null)
            {
                foreach (SquareModel squareModel in currentLevel.squares.Values)
                {
                    squareModel.container = null;
                }
            }
            currentLevel = null;
        }
    }
}
