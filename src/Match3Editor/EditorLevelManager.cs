/*
 * Moves a level between the editor scene, the match-3 scene and stored JSON. Static fields carry
 * the current Level and two load flags across scene loads. New sets them and reloads the editor
 * scene, and the fresh instance's Start reads them to pick one of three paths: build the board
 * from the held level, restore the last started level from PlayerPrefs, or leave a blank board.
 * GenerateLevel gathers LevelData from the board, target, drop-set, background, tool, tutorial and
 * multi-board components, and GenerateBoard pushes LevelData back into the same components.
 * StartMatch3 stores the gathered level under "LastStartedLevel", and LoadLast reads it back and
 * pads it with ExpandLevelData.
 */
using DG.Tweening;
using Match3;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Match3Editor
{
    public class EditorLevelManager : MonoBehaviour
    {
        [SerializeField] ServerLoadPanel ServerLoadPanel;
        [SerializeField] Board Board;
        [SerializeField] TargetArea Targets;
        [SerializeField] DropSets DropSets;
        [SerializeField] BackgroundDropdown BackgroundDropdown;
        [SerializeField] Text LevelNameText;

        /// <summary>
        /// Set by New(Level, bool) so that the next editor Start builds the board from the static
        /// _level instead of the stored last level; Start clears it after one use.
        /// </summary>
        static bool IsLoadStaticData;
        /// <summary>
        /// Starts true so the first editor load restores the last played level; New(Level, bool)
        /// clears it for one reload and Start sets it back.
        /// </summary>
        static bool IsLoadLast = true;
        /// <summary>
        /// Level currently being edited. It is static, so it survives the scene reload that New
        /// triggers and is read by the next instance's Start; it also holds the id used by SaveNow.
        /// </summary>
        static Level _level;



        /// <summary>
        /// Runs after each editor scene load. A held level takes priority over the stored last
        /// level. If neither flag is set, the board stays empty and IsLoadLast is re-armed so the
        /// next load restores the last level again.
        /// </summary>
        void Start()
        {
            LevelNameText.text = "New Level";

            if (IsLoadStaticData)
            {
                // Only levels with a positive id get the id/number/group title; others keep "New
                // Level".
                if (_level.id > 0)
                {
                    LevelNameText.text = "Panel id:" + _level.id + " Level no:" + _level.levelNo + string.Empty + _level.group;
                }

                GenerateBoard(_level.data);
                IsLoadStaticData = false;
                // Re-armed so a later plain scene reload falls back to the last started level.
                IsLoadLast = true;
            }
            else if (IsLoadLast)
            {
                LoadLast();
            }
            else
            {
                IsLoadLast = true;
            }
        }

        /// <summary>
        /// Builds LevelData by reading each editor component in turn. Width and height come from
        /// the board first because the square, portal and tablecloth readers take them as bounds.
        /// The elapsed real time is logged.
        /// </summary>
        public LevelData GenerateLevel()
        {
            float time = Time.realtimeSinceStartup;

            LevelData level = new LevelData()
            {
                width = ServiceLocator.Instance.Board.GetDataWidth(),
                height = ServiceLocator.Instance.Board.GetDataHeight(),
                moveLimit = Targets.GetLimit(),
                activateBoostersAt = Targets.GetBoosterActivationMove(),
                targets = Targets.GetTargets(),
                dropSet = DropSets.GetDropSet(),
                backgroundId = BackgroundDropdown.GetSelectedIndex(),
            };
            Board.GetSquaresAndGnomes(level.width, level.height, out level.squares, out level.gnomes, out level.blocks);
            Board.GetPortals(level.width, level.height, out level.portals);
            Board.GetTableCloths(level.width, level.height, out level.tableCloths);

            level.limitData = ServiceLocator.Instance.ToolButtons.GetLimitData();
            level.tutorials = ServiceLocator.Instance.TutorialPanel.GetTutorialData();
            level.boardAreas = ServiceLocator.Instance.MultiBoardPanel.GetData();

            Debug.Log("Leveldata generated in " + (Time.realtimeSinceStartup - time) + " seconds.");
            return level;
        }

        /// <summary>
        /// Inverse of GenerateLevel: writes each LevelData field into the component that
        /// GenerateLevel reads it from. The background grid is initialised with the level size
        /// before any content setter runs, and the limit panel is hidden because no tool button is
        /// selected after a load.
        /// </summary>
        public void GenerateBoard(LevelData level)
        {
            ServiceLocator.Instance.BoardBackground.InitBoard(level.width, level.height);
            ServiceLocator.Instance.LimitArea.gameObject.SetActive(false);

            float startTime = Time.realtimeSinceStartup;

            Targets.SetLimit(level.moveLimit);
            Targets.SetBoosterActivationMove(level.activateBoostersAt);
            Targets.SetTargets(level.targets);
            DropSets.SetDropSet(level.dropSet);
            BackgroundDropdown.SetSelectedIndex(level.backgroundId);
            Board.SetSquares(level.squares);
            Board.SetGnomes(level.gnomes);
            Board.SetBlocks(level.blocks);
            Board.SetPortals(level.portals);
            Board.SetTableCloths(level.tableCloths);
            ServiceLocator.Instance.TutorialPanel.SetTutorialData(level.tutorials);
            ServiceLocator.Instance.ToolButtons.SetLimitData(level.limitData);
            ServiceLocator.Instance.MultiBoardPanel.SetData(level.boardAreas);

            Debug.Log("Board generated in " + (Time.realtimeSinceStartup - startTime) + " seconds.");
        }

        /// <summary>
        /// Creates a Level on first use, so an id of 0 marks a level never saved to the server. The
        /// JSON is written to PlayerPrefs and saved before the scene switch so LoadLast can restore
        /// it when the editor scene comes back.
        /// </summary>
        public void StartMatch3()
        {
            if (_level == null)
            {
                _level = new Level();
            }
            _level.data = GenerateLevel();
            var path = Application.persistentDataPath + "/Last.json";
            string json = JsonConvert.SerializeObject(_level, Formatting.Indented);

            PlayerPrefs.SetString("LastStartedLevel", json);
            PlayerPrefs.Save();

            // The match-3 scene gets the LevelData object itself through the service provider, not
            // the JSON.
            ServiceProvider.Instance.LevelManager.editorLevelData = _level.data;
            SceneManager.LoadScene("Match3Scene");
            // Passing a null texture resets the mouse cursor to the system default.
            Cursor.SetCursor(null, Vector2.zero, CursorMode.Auto);
        }

        /// <summary>
        /// Makes level the current level and reloads the editor scene, where Start calls
        /// GenerateBoard with it. Set expandLevel for data that still needs the one-cell border
        /// that LoadLast also adds.
        /// </summary>
        public void New(Level level, bool expandLevel)
        {
            if (expandLevel)
            {
                level.data = ExpandLevelData(level.data);
            }
            IsLoadLast = false;
            IsLoadStaticData = true;
            _level = level;

            SceneManager.LoadScene("Match3EditorScene");
            Cursor.SetCursor(null, Vector2.zero, CursorMode.Auto);
        }

        /// <summary>
        /// Builds a fresh width by height level. Every cell is a Base square with no drop. The
        /// level starts with one Color1 target of 15 and a limit of 15 moves, and boosters activate
        /// at move 0. It then loads the level through New(Level, false), so no border is added.
        /// </summary>
        public void New(int width, int height)
        {
            _level = new Level();
            _level.data = new LevelData();
            _level.data.width = width;
            _level.data.height = height;
            _level.data.limitData = new LimitData();
            _level.data.dropSet = DropSet.DefaultSet();
            _level.data.targets.Add(new TargetData(TargetType.Color1, 15));
            _level.data.moveLimit = 15;
            _level.data.activateBoostersAt = 0;

            for (int i = 0; i < width; i++)
            {
                for (int j = 0; j < height; j++)
                {
                    var squareData = new SquareData(i, j, SquareType.Base);
                    squareData.drop = new DropData(DropType.None);
                    _level.data.squares.Add(squareData);
                }
            }

            New(_level, false);
        }

        /// <summary>
        /// Reloads the editor scene with IsLoadLast set, so Start restores the level stored under
        /// "LastStartedLevel".
        /// </summary>
        public void New()
        {
            IsLoadLast = true;
            IsLoadStaticData = false;

            SceneManager.LoadScene("Match3EditorScene");
            Cursor.SetCursor(null, Vector2.zero, CursorMode.Auto);
        }

        /// <summary>
        /// Restores the JSON written by StartMatch3, replaces _level with it, pads its data with
        /// ExpandLevelData and builds the board. With no stored key it only logs, and _level and
        /// the board are left as they were.
        /// </summary>
        public void LoadLast()
        {
            if (PlayerPrefs.HasKey("LastStartedLevel"))
            {
                string json = PlayerPrefs.GetString("LastStartedLevel");
                _level = JsonConvert.DeserializeObject<Level>(json);
                if (_level.id > 0)
                {
                    LevelNameText.text = "Panel id:" + _level.id + " Level no:" + _level.levelNo + string.Empty + _level.group;
                }

                _level.data = ExpandLevelData(_level.data);

                GenerateBoard(_level.data);
            }
            else
            {
                Debug.Log("There is no last file.");
            }
        }

        /// <summary>
        /// Replaces the current level without rebuilding the board; only the title text changes,
        /// and only for a positive id.
        /// </summary>
        public void SetLevel(Level level)
        {
            _level = level;

            if (_level.id > 0)
            {
                LevelNameText.text = "Panel id:" + _level.id + " Level no:" + _level.levelNo + string.Empty + _level.group;
            }
        }

        public Level GetLevel()
        {
            return _level;
        }

        /// <summary>
        /// Opens the server panel, pre-filled with the current level when one exists.
        /// </summary>
        public void OpenServerPanel()
        {
            if (_level != null)
            {
                ServerLoadPanel.Init(_level);
            }
            else
            {
                ServerLoadPanel.Init();
            }
            ServerLoadPanel.gameObject.SetActive(true);
        }

        /// <summary>
        /// A positive id means the level already has a server record, so it is saved or updated
        /// directly. Otherwise the server panel opens so the user can handle the save there.
        /// </summary>
        public void SaveNow()
        {
            if (_level != null && _level.id > 0)
            {
                ServerLoadPanel.SaveOrUpdate(_level);
            }
            else
            {
                OpenServerPanel();
            }
        }

        /// <summary>
        /// Available from the component's context menu; logs the stored last-started JSON so it can
        /// be inspected.
        /// </summary>
        [ExecuteInEditMode]
        [ContextMenu("PrintLastStartedData")]
        public void PrintLastStartedData()
        {
            if (PlayerPrefs.HasKey("LastStartedLevel"))
            {
                string json = PlayerPrefs.GetString("LastStartedLevel");
                Debug.Log(json);
            }
            else
            {
                Debug.Log("Data not found.");
            }
        }

        /// <summary>
        /// Changes levelData in place and returns the same object. The size grows by 2 on each
        /// axis, every positioned element moves by (+1, +1), and each new outer cell gets a None
        /// square. For example, a 7x9 level becomes 9x11, a square at (0,0) moves to (1,1), and
        /// 2*(9+11)-4 = 36 border squares are added.
        /// </summary>
        public LevelData ExpandLevelData(LevelData levelData)
        {
            levelData.width += 2;
            levelData.height += 2;

            foreach (var square in levelData.squares)
            {
                square.x += 1;
                square.y += 1;
            }
            foreach (var gnome in levelData.gnomes)
            {
                gnome.x += 1;
                gnome.y += 1;
            }
            foreach (var block in levelData.blocks)
            {
                block.x += 1;
                block.y += 1;
            }
            foreach (var portal in levelData.portals)
            {
                portal.inX += 1;
                portal.inY += 1;
                portal.outX += 1;
                portal.outY += 1;
            }
            foreach (var tableCloth in levelData.tableCloths)
            {
                tableCloth.primaryX += 1;
                tableCloth.primaryY += 1;
                tableCloth.secondaryX += 1;
                tableCloth.secondaryY += 1;
            }

            // The loop runs over the enlarged size, so the added cells form the outermost ring.
            for (int i = 0; i < levelData.width; i++)
            {
                for (int j = 0; j < levelData.height; j++)
                {
                    if (i == 0 || i == levelData.width - 1 || j == 0 || j == levelData.height - 1)
                    {
                        levelData.squares.Add(new SquareData(i, j, SquareType.None));
                    }
                }
            }

            return levelData;
        }
    }
}
