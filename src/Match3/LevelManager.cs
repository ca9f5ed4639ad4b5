/*
 * Loads level definitions from an asset bundle, turns a level's data into a runtime model, and
 * resets and initializes the board-related singleton managers around it. Initialization waits for
 * the data, configuration and score managers. PreloadAssets then stores the "levels" bundle that
 * InitializeManager and GetLevelData read from. Once the player's level passes the configured
 * MaxLevel, a random mode replays levels from a configured range and keeps a short history of
 * them, persisted under "RandomLevels" through LoadData and SaveData. Every level load calls
 * ClearAll, then PrepareLevelModel, then InitAll, so each manager is emptied before it receives
 * the new model.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using com.calnero.managers;
using DG.Tweening;
using Firebase;
using FluxCore.Collections;
using FluxCore.DataGenerator;
using Newtonsoft.Json;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Match3
{
    public sealed class LevelManager : ZenjectBaseManager<LevelManager>
    {
        #region Injections
        
        [Inject]
        private GameConfigurationManager _gameConfigurationManager;

        [Inject]
        private DataManager _dataManager;
        
        [Inject]
        private MockScoreManager _mockScoreManager;
        
        [Inject]
        private Match3ResultTracker _match3ResultTracker;

        #endregion
        
        /// <summary>
        /// Prefix of asset names inside the level bundle; GetLevelData appends the type folder, a
        /// Level_N folder and the file name.
        /// </summary>
        private const string BaseLevelPath = "Assets/_Sources/Collections/Levels/";
        private int levelToLoad = -1;
        [NonSerialized] public BoosterSelections selectedBoostersToLoad = new BoosterSelections();

        /// <summary>
        /// Raw data of the level last loaded; ResetCurrentLevel rebuilds the model from it, so it
        /// must stay set while a level can be restarted.
        /// </summary>
        [NonSerialized] public LevelData currentLevelData;

        /// <summary>
        /// Runtime model handed to every manager by InitAll; ClearAll sets it to null before a new
        /// one is prepared.
        /// </summary>
        [NonSerialized] public LevelModel currentLevel;

        /// <summary>
        /// Taken from the freshly created model in PrepareLevelModel, before drops and obstacles
        /// are added.
        /// </summary>
        [NonSerialized] public DropSetModel currentDropSetModel;

        /// <summary>
        /// Written only when LoadLevel finds data; editor, test and random loads leave the previous
        /// number. LimitManager passes it to the life and log calls on the first move.
        /// </summary>
        [NonSerialized] public int currentLevelNo;

        /// <summary>
        /// Any non-null value makes IsEditorMode true and is what LoadFromEditor loads.
        /// </summary>
        [NonSerialized] public LevelData editorLevelData;

        /// <summary>
        /// Level infos grouped by type and then by level number, filled once in InitializeManager.
        /// </summary>
        public LevelMapByType levelMap = new LevelMapByType();

        /// <summary>
        /// Stays null when the bundle has no LevelInfoCollection.json.
        /// </summary>
        private LevelInfoCollection levelInfoCollection;

        private AssetBundle _levelBundle;
        
        /// <summary>
        /// Recomputed on every PrepareLevelModel call.
        /// </summary>
        private bool isEasyMode;
        
        /// <summary>
        /// History of random-mode levels; the last entry is the level to be played next, and
        /// OnLevelSuccess keeps at most five entries.
        /// </summary>
        private List<int> randomLevelNumbers = new List<int>();

        #region Initialization

        /// <summary>
        /// Initialization waits until the data, configuration and score managers report ready,
        /// because LoadData and the random-mode rules read from them.
        /// </summary>
        protected override bool CanInitialize()
        {
            return base.CanInitialize() &&
                   _dataManager.IsReady() &&
                   _gameConfigurationManager.IsReady() &&
                   _mockScoreManager.IsReady();
        }

        /// <summary>
        /// The completion callback stores the bundle in _levelBundle; InitializeManager and
        /// GetLevelData load every level asset from it.
        /// </summary>
        protected override IEnumerator PreloadAssets()
        {
            GetAssetBundleLocked(service: "levels",
                identifier: "level_manager",
                completeCallback: bundle =>
                {
                    _levelBundle = bundle;
                });

            yield return WaitForAssets();
        }

        protected override IEnumerator InitializeManager()
        {
            // With this Unity setting, touches also raise Input mouse events.
            Input.simulateMouseWithTouches = true;
            
            var jsonText = _levelBundle.LoadAsset<TextAsset>("LevelInfoCollection.json");
            if (jsonText != null)
            {
                levelInfoCollection = JsonUtility.FromJson<LevelInfoCollection>(jsonText.text);
                // Sorting by levelNo makes each type's map fill in ascending level order.
                levelInfoCollection.levelInfos.Sort((d1, d2) => d1.levelNo.CompareTo(d2.levelNo));
            
                levelMap.Init();
            
                foreach (var level in levelInfoCollection.levelInfos)
                {
                    // The string group is parsed once here into testGroup.
                    level.testGroup = TestGroupUtility.FromString(level.group);
                    // Prepare is called for the level number before Get(...).Add puts the info
                    // under it, so several infos with the same type and number are kept together.
                    levelMap.Get(level.type).Prepare(level.levelNo);
                    levelMap.Get(level.type).Get(level.levelNo).Add(level);
                }

                LogExtraHandler.LogExtraDetailed.LevelVersionCode =
                    levelInfoCollection.versionCode;

                LogExtraHandler.LogExtraDetailed.LevelUpdateTime =
                    levelInfoCollection.updateTime;
            }

            // LoadData runs even when the collection JSON is missing, so the random history is
            // restored either way.
            LoadData();

            SetManagerReady();
            
            yield break;
        }

        #endregion
        
        public int GetLevelToLoad()
        {
            if (IsRandomMode())
                return GetRandomLevelNo();
            return _mockScoreManager.GetLevel();
        }
        
        public bool IsRandomMode()
        {
            // Example: with MaxLevel 100, a player at level 101 is in random mode and one at level
            // 100 is not.
            return _mockScoreManager.GetLevel() > GetLevelCount();
        }

        /// <summary>
        /// Returns the newest history entry, creating and saving a first one if the history is
        /// empty. Example: MaxLevel 100, RandomMinLevel 50 and RandomMaxLevel 50 give min 50 and
        /// max 100 - 50 = 50. The int Range upper bound is exclusive, hence the + 1, so Range(50,
        /// 51) yields 50.
        /// </summary>
        private int GetRandomLevelNo()
        {
            if (randomLevelNumbers.Count == 0)
            {
                var minLevelCount = _gameConfigurationManager.GetIntConfiguration("RandomMinLevel", 50);
                var maxLevelCount = GetLevelCount()  - _gameConfigurationManager.GetIntConfiguration("RandomMaxLevel", 50);
                var randomLevel = UnityEngine.Random.Range(minLevelCount, maxLevelCount + 1);
                randomLevelNumbers.Add(randomLevel);
                
                Save();
            }
            
            return randomLevelNumbers[randomLevelNumbers.Count - 1];
        }
        
        /// <summary>
        /// In random mode, drops the oldest entry once five are kept. It then collects every level
        /// in [RandomMinLevel, MaxLevel - RandomMaxLevel] that is not in the history, shuffles
        /// them, appends the first and saves. Example: MaxLevel 110 with both settings at 50 gives
        /// the range 50..60, 11 levels; with four entries left in the history, seven remain as
        /// candidates. Outside random mode nothing changes.
        /// </summary>
        public void OnLevelSuccess()
        {
            if (IsRandomMode())
            {
                if (randomLevelNumbers.Count >= 5)
                {
                    randomLevelNumbers.RemoveAt(0);
                }
                
                var minLevelCount = _gameConfigurationManager.GetIntConfiguration("RandomMinLevel", 50);
                var maxLevelCount = GetLevelCount()  - _gameConfigurationManager.GetIntConfiguration("RandomMaxLevel", 50);
                var availableLevels = new List<int>();
                for (var i = minLevelCount; i <= maxLevelCount; i++)
                {
                    if (randomLevelNumbers.Contains(i))
                        continue;
                    availableLevels.Add(i);
                }
                
                availableLevels.Shuffle();
                // If every level in the range is already in the history, or the range is empty,
                // a level is picked from the range the same way GetRandomLevelNo does.
                if (availableLevels.Count == 0)
                    availableLevels.Add(UnityEngine.Random.Range(minLevelCount, maxLevelCount + 1));
                // Appending makes this level the one GetRandomLevelNo returns next.
                randomLevelNumbers.Add(availableLevels[0]);
                
                Save();
            }
        }
        
        /// <summary>
        /// Filters the full collection rather than levelMap and returns a new list.
        /// </summary>
        public List<LevelInfo> GetLevelInfos(LevelType type = LevelType.Master)
        {
            return levelInfoCollection.levelInfos.FindAll(i => i.type == type);
        }

        /// <summary>
        /// Returns null for numbers of zero or less, for a type and number with no info, or when
        /// the asset is absent. Example: a Master level 12 whose info has group "A" loads
        /// "Assets/_Sources/Collections/Levels/Master/Level_12/12_A.json". Each call deserializes a
        /// new LevelData.
        /// </summary>
        public LevelData GetLevelData(int levelNo, LevelType type = LevelType.Master)
        {
            if (levelNo > 0)
            {
                var levelInfo = levelMap.Get(type, levelNo);
                if (levelInfo == null) return null;

                var path = $"{BaseLevelPath}{type}/Level_{levelNo}/{levelInfo.levelNo}_{levelInfo.group}.json";

                var jsonText = _levelBundle.LoadAsset<TextAsset>(path);
                if (jsonText != null)
                {
                    return JsonUtility.FromJson<LevelData>(jsonText.text);
                }
            }

            return null;
        }

        public bool IsHardLevel(int levelNo, LevelType type = LevelType.Master) => GetLevelDifficulty(levelNo, type) == LevelDifficultyType.HardLevel;

        public bool IsSuperHardLevel(int levelNo, LevelType type = LevelType.Master) => GetLevelDifficulty(levelNo, type) == LevelDifficultyType.SuperHardLevel;

        /// <summary>
        /// Levels without an info count as normal difficulty.
        /// </summary>
        public LevelDifficultyType GetLevelDifficulty(int levelNo, LevelType type = LevelType.Master)
        {
            return (levelMap
                        .Get(type, levelNo) == null)
                ? LevelDifficultyType.NormalLevel
                : levelMap.Get(type, levelNo).difficultyType;
        }

        public bool IsEditorMode()
        {
            return editorLevelData != null;
        }

        /// <summary>
        /// Returns a new list, empty when the level has no data.
        /// </summary>
        public List<TargetData> GetTargetsFor(int levelNo, LevelType type = LevelType.Master)
        {
            List<TargetData> target = new List<TargetData>();
            LevelData levelData = GetLevelData(levelNo, type);
            if (levelData != null)
            {
                target.AddRange(levelData.targets);
            }

            return target;
        }

        /// <summary>
        /// Loads editorLevelData with empty booster selections and leaves currentLevelNo unchanged.
        /// </summary>
        public void LoadFromEditor()
        {
            ClearAll();

            currentLevelData = editorLevelData;
            currentLevel = PrepareLevelModel(currentLevelData);
            InitAll();
        }

        /// <summary>
        /// The count comes from the MaxLevel configuration (default 100), not from the loaded
        /// collection; GetDebugLevelCount counts the loaded infos instead.
        /// </summary>
        public int GetLevelCount(LevelType type = LevelType.Master)
        {
            return _gameConfigurationManager.GetIntConfiguration("MaxLevel", 100);
        }

        public int GetDebugLevelCount(LevelType type = LevelType.Master)
        {
            return GetLevelInfos(type).Count;
        }

        public long GetLevelCollectionUpdateTime()
        {
            return levelInfoCollection.updateTime;
        }
        
        public int GetLevelCollectionVersion()
        {
            return levelInfoCollection.versionCode;
        }

        public void LoadLevel(int levelNo, LevelType type = LevelType.Master)
        {
            LoadLevel(levelNo, new BoosterSelections(), type);
        }

        /// <summary>
        /// When no data is found, a generated test level is loaded instead. Order matters: ClearAll
        /// nulls currentLevel, so the model is prepared after it and before InitAll passes it to
        /// the managers.
        /// </summary>
        public void LoadLevel(int levelNo, BoosterSelections selectedBoosters, LevelType type = LevelType.Master)
        {
            LevelData levelData = GetLevelData(levelNo, type);
            if (levelData != null)
            {
                ClearAll();
                currentLevelData = levelData;
                currentLevel = PrepareLevelModel(currentLevelData);
                TargetManager.Instance.levelNameView.Set(levelNo.ToString());
                currentLevelNo = levelNo;
                InitAll(selectedBoosters);
            }
            else
            {
                LoadTestLevel();
            }
        }

        public void LoadTestLevel()
        {
             ClearAll();

            DebugManager.Instance.emptySquareProbability = 0;
            DebugManager.Instance.obstacleSquareProbability = 0;

            currentLevelData = TestLevelGenerator.GenerateTestLevel();
            currentLevel = PrepareLevelModel(currentLevelData);

            InitAll();
        }

        public void GenerateRandomLevel()
        {
            ClearAll();

            currentLevelData = TestLevelGenerator.GenerateRandomLevel();
            currentLevel = PrepareLevelModel(currentLevelData);

            InitAll();
        }

        /// <summary>
        /// Rebuilds the model from the stored currentLevelData, so the level restarts from its
        /// original layout. Boosters whose activation move is zero are started through a coroutine
        /// right after InitAll.
        /// </summary>
        public void ResetCurrentLevel(BoosterSelections selectedBoosters)
        {
            ClearAll();

            currentLevel = PrepareLevelModel(currentLevelData);

            InitAll(selectedBoosters);

            if (selectedBoosters.selections.Count > 0 && BoosterManager.Instance.GetBoosterActivationMove() == 0)
            {
                StartCoroutine(BoosterManager.Instance.WaitAndActivateBoosters());
            }

            if (BoardManager.Instance.IsMultipleBoard())
            {
                BoardManager.Instance.StartMultipleBoardAnimation(() =>
                {
                });
            }
        }

        /// <summary>
        /// PoolManager is initialized from the data first. Easy mode is used only when the result
        /// tracker allows it and random mode is off. BoardManager receives the model before drops
        /// and obstacles are added to it.
        /// </summary>
        public LevelModel PrepareLevelModel(LevelData levelData)
        {
            PoolManager.Instance.InitPool(levelData);
            isEasyMode = _match3ResultTracker.IsEasyModeAvailable() && !IsRandomMode();
            LevelModel levelModel = LevelModelFactory.Create(levelData, isEasyMode);
            currentDropSetModel = levelModel.dropSetModel;
            BoardManager.Instance.UpdateLevelModel(levelModel);
            levelModel = LevelModelFactory.CreateDrops(levelModel, levelData);
            levelModel = LevelModelFactory.CreateObstacles(levelModel, levelData);
            return levelModel;
        }
        
        public bool IsEasyMode()
        {
            return isEasyMode;
        }

        public void InitAll()
        {
            InitAll(new BoosterSelections());
        }

        public void InitAll(BoosterSelections selectedBoosters)
        {
            // DOTween's capacity is set to 200 tweeners and 200 sequences before any manager
            // starts tweens.
            DOTween.SetTweensCapacity(200, 200);
            // User actions are unlocked first; the managers are then initialized in a fixed order,
            // all with the same currentLevel.
            StateManager.Instance.UnlockUserActions();
            BoosterManager.Instance.InitLevel(currentLevel, selectedBoosters);
            BoardManager.Instance.InitBoard(currentLevel);
            DropManager.Instance.InitLevel(currentLevel);
            ObstacleManager.Instance.InitLevel(currentLevel);
            GnomeManager.Instance.InitLevel(currentLevel);
            BlockManager.Instance.InitLevel(currentLevel);
            TargetManager.Instance.InitLevel(currentLevel);
            LimitManager.Instance.InitLevel(currentLevel);
            SpawnManager.Instance.Init(currentLevel);
            WallManager.Instance.InitLevel(currentLevel);
            HintManager.Instance.Init();
            Match3TutorialManager.Instance.Init(currentLevel);
            JamManager.Instance.InitLevel(currentLevel);
            CarpetManager.Instance.InitLevel(currentLevel);
            AutoPlayManager.Instance.Init();
            MetricsManager.Instance.Init();
            GravityManager.Instance.Init();
            PlayerControlManager.Instance.Init();
        }

        /// <summary>
        /// ContainerManager, PowerUpManager, ShuffleManager and AnimationTracker are cleared here
        /// but not initialized in InitAll, while DropManager and LimitManager are initialized there
        /// but not cleared here.
        /// </summary>
        public void ClearAll()
        {
            currentLevel = null;

            // DOTween.Clear(true) kills every running tween before the managers drop their
            // objects.
            DOTween.Clear(true);
            BoosterManager.Instance.Clear();
            BoardManager.Instance.Clear();
            ContainerManager.Instance.Clear();
            GnomeManager.Instance.Clear();
            ObstacleManager.Instance.Clear();
            BlockManager.Instance.Clear();
            TargetManager.Instance.Clear();
            AnimationTracker.Instance.Reset();
            HintManager.Instance.Clear();
            PowerUpManager.Instance.Clear();
            StateManager.Instance.Clear();
            SpawnManager.Instance.Clear();
            WallManager.Instance.Clear();
            Match3TutorialManager.Instance.Clear();
            ShuffleManager.Instance.Clear();
            JamManager.Instance.Clear();
            CarpetManager.Instance.Clear();
            AutoPlayManager.Instance.Clear();
            MetricsManager.Instance.Clear();
            GravityManager.Instance.Clear();
            PlayerControlManager.Instance.Clear();
        }

        /// <summary>
        /// Only hides the board visuals; no manager state is cleared.
        /// </summary>
        public void HideBoard()
        {
            BoardManager.Instance.Match3Roots.gameObject.SetActive(false);
            BoardManager.Instance.boardAreaMaskController.DisableMask();
            TargetManager.Instance.dropTweenContainer.gameObject.SetActive(false);
        }
        
        /// <summary>
        /// Replaces the in-memory history with the saved "RandomLevels" record when one exists;
        /// otherwise the list is left as it is.
        /// </summary>
        protected override void LoadData()
        {
            var fluxRandomLevelsData = _dataManager.GetData<FluxRandomLevelsData>("RandomLevels");
            if (fluxRandomLevelsData != null)
            {
                randomLevelNumbers.Clear();
                foreach (int levelNo in fluxRandomLevelsData.RandomLevelNumbers)
                {
                    randomLevelNumbers.Add(levelNo);
                }
            }
        }

        /// <summary>
        /// Writes only when a "RandomLevels" record already exists, copying the history into it and
        /// storing it back.
        /// </summary>
        protected override void SaveData(bool isImmediate)
        {
            var fluxRandomLevelsData = _dataManager.GetData<FluxRandomLevelsData>("RandomLevels");
            if (fluxRandomLevelsData != null)
            {
                fluxRandomLevelsData.RandomLevelNumbers.Clear();
                foreach (int levelNo in randomLevelNumbers)
                {
                    fluxRandomLevelsData.RandomLevelNumbers.Add(levelNo);
                }
                _dataManager.SetData("RandomLevels", fluxRandomLevelsData);
            }
        }
    }
}
