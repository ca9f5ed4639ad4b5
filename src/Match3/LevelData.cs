/*
 * Serializable level description plus the lookup tables that choose which level variant to play.
 * LevelData carries the board size, drop set, move limit and one list per kind of board element,
 * and LevelInfo carries per-level metadata. LevelMapByType maps a level type to a
 * LevelMapByNumber, which maps a level number to a LevelListByTestGroup, whose GetActiveLevelInfo
 * picks the entry for the active test group. Init must run before any Get, because Get indexes the
 * dictionary directly.
 */
using System.Collections.Generic;

namespace Match3
{
    [System.Serializable]
    public class LevelData
    {
        public int width;
        public int height;
        public DropSet dropSet;

        public int moveLimit;
        public int activateBoostersAt;
        public LimitData limitData;

        public int backgroundId;

        public List<TargetData> targets = new List<TargetData>();
        public List<SquareData> squares = new List<SquareData>();
        public List<GnomeData> gnomes = new List<GnomeData>();
        public List<BlockData> blocks = new List<BlockData>();
        public List<PortalData> portals = new List<PortalData>();
        public List<TableClothData> tableCloths = new List<TableClothData>();
        public List<TutorialData> tutorials = new List<TutorialData>();

        public List<BoardAreaData> boardAreas = new List<BoardAreaData>();
    }

    [System.Serializable]
    public class LevelInfo
    {
        public int id;
        public int levelNo;
        public LevelType type;
        public string owner;
        public string name;
        public string group;
        public int loadingHintId;
        public int status;
        public long updatedAt;
        public LevelDifficultyType difficultyType;

        /// <summary>
        /// Not serialized, so after loading it keeps its default value unless it is set elsewhere.
        /// </summary>
        [System.NonSerialized]
        public TestGroup testGroup;
    }

    [System.Serializable]
    public class LevelInfoCollection
    {
        public long updateTime;
        public int versionCode;
        public List<LevelInfo> levelInfos = new List<LevelInfo>();
    }

    public class LevelListByTestGroup
    {
        public List<LevelInfo> list = new List<LevelInfo>();

        public void Add(LevelInfo levelInfo)
        {
            list.Add(levelInfo);
        }

        /// <summary>
        /// Returns the first entry in insertion order whose testGroup has every flag of the active
        /// group set, or null if none matches. Under Enum.HasFlag, an active group of zero matches
        /// the first entry.
        /// </summary>
        public LevelInfo GetActiveLevelInfo()
        {
            TestGroup activeTestGroup = TestGroupUtility.GetActiveTestGroup();

            foreach (LevelInfo levelInfo in list)
            {
                if (levelInfo.testGroup.HasFlag(activeTestGroup))
                {
                    return levelInfo;
                }
            }

            return null;
        }
    }

    public class LevelMapByNumber
    {
        public Dictionary<int, LevelListByTestGroup> map = new Dictionary<int, LevelListByTestGroup>();

        /// <summary>
        /// Creates the bucket for a level number only if it is missing; repeat calls keep the
        /// existing list.
        /// </summary>
        public void Prepare(int levelNumber)
        {
            if (!map.ContainsKey(levelNumber))
            {
                map.Add(levelNumber, new LevelListByTestGroup());
            }
        }

        public LevelListByTestGroup Get(int levelNumber)
        {
            if (map.ContainsKey(levelNumber))
            {
                return map[levelNumber];
            }

            return null;
        }
    }

    public class LevelMapByType
    {
        public Dictionary<LevelType, LevelMapByNumber> map = new Dictionary<LevelType, LevelMapByNumber>();

        public void Init()
        {
            map = new Dictionary<LevelType, LevelMapByNumber>();
            map.Add(LevelType.Master, new LevelMapByNumber());
            map.Add(LevelType.Test, new LevelMapByNumber());
            map.Add(LevelType.QA, new LevelMapByNumber());
        }

        /// <summary>
        /// Throws KeyNotFoundException for a type Init did not add; Init adds only Master, Test and
        /// QA.
        /// </summary>
        public LevelMapByNumber Get(LevelType type)
        {
            return map[type];
        }

        /// <summary>
        /// Null when the level number has no bucket or no entry matches the active test group.
        /// </summary>
        public LevelInfo Get(LevelType type, int levelNo)
        {
            if (Get(type).Get(levelNo) != null)
            {
                return Get(type).Get(levelNo).GetActiveLevelInfo();
            }

            return null;
        }
    }
}
