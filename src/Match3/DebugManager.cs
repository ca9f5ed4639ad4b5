/*
 * Backs a debug panel for the match-3 board. Dropdown and button handlers choose which drop sprite
 * set, board sprite set and background are shown, toggle per-square debug views, print board
 * locks, running animations or drop probabilities into a text field, and step between levels.
 * Views read the chosen sprite sets through the GetSelected methods, so each change refreshes the
 * affected views at once. Other handlers place random power-ups, unlock boosters and open popups
 * through managers injected by Zenject.
 */
using System.Collections.Generic;
using UnityEngine;
using Zenject;
using UnityEngine.UI;
using com.calnero.managers.exchangeManager;

using Dropdown = UnityEngine.UI.Dropdown;

namespace Match3
{
    /// <summary>
    /// Serializable so the inspector can fill a list of drop sprites and a matching list of glow
    /// sprites.
    /// </summary>
    [System.Serializable]
    public class DropViewSet
    {
        public List<Sprite> sprites;
        public List<Sprite> glows;
    }

    [System.Serializable]
    public class BoardSet
    {
        public List<Sprite> sprites;
    }

    /// <summary>
    /// Scene singleton set in Awake; manager fields marked [Inject] are filled by Zenject.
    /// </summary>
    public class DebugManager : MonoBehaviour
    {
        [Inject] private PopupManager _popupManager;
        [Inject] private UnlockManager _unlockManager;
        [Inject] private LevelManager _levelManager;
        [Inject] private WeeklyEventManager _weeklyEventManager;
        [Inject] private MockScoreManager _mockScoreManager;
        [Inject] private ExchangeManager exchangeManager;
        [Inject] private RewardPackManager rewardPackManager;

        public static DebugManager Instance;
        public GameObject DebugUI;

        public LevelNameView levelName;

        public Dropdown emptyProbabilityDropdown;
        public Dropdown obstacleProbabilityDropdown;

        public Dropdown dropSetDropdown;
        public Dropdown boardSetDropdown;
        public Dropdown backgroundDropdown;

        public Text locksText;

        public DebugActionMode actionMode;

        /// <summary>
        /// Default of 10; the probability dropdown handlers overwrite these with the dropdown index
        /// times ten.
        /// </summary>
        public int emptySquareProbability = 10;
        public int obstacleSquareProbability = 10;

        public bool enableSquareDebug = false;
        public bool enablePlaneTargetDebug = false;

        public int x = 0;
        public int y = 0;

        public List<DropViewSet> dropViewSets = new List<DropViewSet>();
        public List<BoardSet> boardSets = new List<BoardSet>();

        /// <summary>
        /// Indexes into dropViewSets and boardSets taken straight from dropdown values, so a
        /// dropdown may offer no more options than its list has entries.
        /// </summary>
        private int selectedDropSet;
        private int selectedBoardSet;
        private int selectedBackground;

        private GravityPathSearcher p = new GravityPathSearcher();

        /// <summary>
        /// Switches the drop set, resets hints, then refreshes every drop already on the board so
        /// the new sprites show without reloading the level.
        /// </summary>
        public void ChangeSelectedDropSet()
        {
            selectedDropSet = dropSetDropdown.value;
            HintManager.Instance.Reset();
            foreach (var square in _levelManager.currentLevel.squares.Values)
            {
                if (square.HasDrop())
                {
                    ContainerManager.Instance.GetContainerController(square).dropController.view.RefreshView();
                }
            }
        }

        public void ChangeSelectedBoardSet()
        {
            selectedBoardSet = boardSetDropdown.value;
            HintManager.Instance.Reset();
            BoardManager.Instance.RefreshBoardViews();
        }

        /// <summary>
        /// Loads the sprite by index from Resources, e.g. option 3 loads
        /// "Textures/Match3Backgrounds/bg3", and applies it to every background image.
        /// </summary>
        public void ChangeSelectedBackground()
        {
            selectedBackground = backgroundDropdown.value;
            foreach(Image image in BoardManager.Instance.backgroundImages)
            {
                image.sprite = Resources.Load<Sprite>("Textures/Match3Backgrounds/bg" + selectedBackground);
            }
        }

        public List<Sprite> GetSelectedDropViewSprites()
        {
            return dropViewSets[selectedDropSet].sprites;
        }

        public List<Sprite> GetSelectedDropViewGlows()
        {
            return dropViewSets[selectedDropSet].glows;
        }

        public List<Sprite> GetSelectedBoardSprites()
        {
            return boardSets[selectedBoardSet].sprites;
        }

        private void Awake()
        {
            Instance = this;
        }

        public void ShowDebugUI()
        {
            // Flips the panel's visibility and refreshes the shown level number on both opening
            // and closing.
            DebugUI.SetActive(!DebugUI.activeSelf);
            levelName.Set(_levelManager.currentLevelNo.ToString());
        }

        /// <summary>
        /// Both debug modes share each square's squareDebugView, so turning one on forces the other
        /// flag off; the views follow the flag just toggled.
        /// </summary>
        public void ToggleSquareDebug()
        {
            enableSquareDebug = !enableSquareDebug;
            enablePlaneTargetDebug = false;
            foreach (var square in BoardManager.Instance.boardSquaresController.boardSquaresView.squareObjects.Values)
            {
                square.squareDebugView.enabled = enableSquareDebug;
            }
        }

        public void TogglePlaneTargetDebug()
        {
            enableSquareDebug = false;
            enablePlaneTargetDebug = !enablePlaneTargetDebug;
            foreach (var square in BoardManager.Instance.boardSquaresController.boardSquaresView.squareObjects.Values)
            {
                square.squareDebugView.enabled = enablePlaneTargetDebug;
            }
        }

        public void PrintLocks()
        {
            string lockOn = BoardManager.Instance.PrintLocks();
            locksText.text = lockOn;
        }

        public void PrintAnimations()
        {
            string lockOn = AnimationTracker.Instance.PrintAnimations();
            locksText.text = lockOn;
        }

        /// <summary>
        /// Prints each drop type with its probability, one per line; dropTypes is read at the same
        /// index as dropProbabilities, so it needs at least as many entries.
        /// </summary>
        public void PrintProbabilities()
        {
            string print = string.Empty;
            for (int i = 0; i < _levelManager.currentLevel.dropSetModel.dropProbabilities.Count; i++)
            {
                print += _levelManager.currentLevel.dropSetModel.dropTypes[i].ToString() + " " + _levelManager.currentLevel.dropSetModel.dropProbabilities[i].ToString() + System.Environment.NewLine;
            }
            locksText.text = print;
        }

        public void StartTutorials()
        {
            Match3TutorialManager.Instance.StartTutorials();
        }

        /// <summary>
        /// Turns up to three random base squares that have containers into power-ups, skipping
        /// squares whose drop already is one. Each chosen container goes through both removal
        /// phases before a stable power-up drop is created at its position.
        /// </summary>
        public void RandomPowerUps()
        {
            List<SquareModel> squaresWithDrops = new List<SquareModel>();

            foreach (SquareModel square in BoardManager.Instance)
            {
                if (square.type == SquareType.Base && ContainerManager.Instance.HasContainerAt(square.pos))
                {
                    if (square.HasDrop() && PowerUpManager.Instance.IsPowerUp(square.container.drop))
                    {
                        continue;
                    }

                    squaresWithDrops.Add(square);
                }
            }

            squaresWithDrops.Shuffle();
            int shuffleLimit = Mathf.Min(squaresWithDrops.Count, 3);

            for (int i = 0; i < shuffleLimit; i++)
            {
                SquareModel square = squaresWithDrops[i];
                ContainerManager.Instance.DestroyContainerOf(ContainerManager.Instance.RemoveContainerAt(square));

                // Integer Random.Range leaves out the upper bound, giving 0 to 12: bomb 4 in 13,
                // horizontal firework 4 in 13, vertical firework 2 in 13, rainbow 2 in 13, plane 1
                // in 13.
                int powerUpType = UnityEngine.Random.Range(0, 13);

                if (powerUpType < 4)
                {
                    DropManager.Instance.CreateDrop(square.pos, DropType.Bomb, true);
                }
                else if (powerUpType < 8)
                {
                    DropManager.Instance.CreateDrop(square.pos, DropType.FireworkHorizontal, true);
                }
                else if (powerUpType < 10)
                {
                    DropManager.Instance.CreateDrop(square.pos, DropType.FireworkVertical, true);
                }
                else if (powerUpType < 12)
                {
                    DropManager.Instance.CreateDrop(square.pos, DropType.Rainbow, true);
                }
                else
                {
                    DropManager.Instance.CreateDrop(square.pos, DropType.Plane, true);
                }
            }
        }

        public void OpenLevelSelectionPopup()
        {
            _popupManager.Show<LevelSelectionPopup>();
        }

        public void NextLevel()
        {
            // Steps forward, capped at the debug level count, then skips numbers with no level
            // data until one is found or 500 is reached. Example: at level 10 with 20 levels and
            // no data for 11, level 12 is loaded.
            int nextNo = Mathf.Min(_levelManager.currentLevelNo + 1, _levelManager.GetDebugLevelCount(LevelType.Master));
            for (; _levelManager.GetLevelData(nextNo, LevelType.Master) == null && nextNo < 500; nextNo++)
            {
            }
            _levelManager.LoadLevel(nextNo, LevelType.Master);
            levelName.Set(nextNo.ToString());
        }

        public void PreviousLevel()
        {
            // Steps back, no lower than 1, then skips numbers with no level data while the number
            // stays above 0.
            int nextNo = Mathf.Max(_levelManager.currentLevelNo - 1, 1);
            for (; _levelManager.GetLevelData(nextNo, LevelType.Master) == null && nextNo > 0; nextNo--)
            {
            }
            _levelManager.LoadLevel(nextNo, LevelType.Master);
            levelName.Set(nextNo.ToString());
        }

        public void ChangeActionMode()
        {
            var popup = _popupManager.Show<ActionSelectionPopup>();
        }

        public void ChangeEmptyProbability()
        {
            // Example: dropdown index 3 gives 30.
            emptySquareProbability = emptyProbabilityDropdown.value * 10;
        }

        public void ChangeObstacleProbability()
        {
            obstacleSquareProbability = obstacleProbabilityDropdown.value * 10;
        }

        /// <summary>
        /// Unlocks five boosters by numeric id.
        /// </summary>
        public void UnlockBoosters()
        {
            _unlockManager.Unlock(UnlockType.Booster, 4);
            _unlockManager.Unlock(UnlockType.Booster, 3);
            _unlockManager.Unlock(UnlockType.Booster, 5);
            _unlockManager.Unlock(UnlockType.Booster, 1);
            _unlockManager.Unlock(UnlockType.Booster, 2);
        }

        public void LoadTestLevel()
        {
            _levelManager.LoadTestLevel();
        }
    }
}
