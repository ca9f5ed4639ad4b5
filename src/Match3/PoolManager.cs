/*
 * Prepares object pools for a level before play, using the TrashMan recycle bins. InitPool first
 * registers a bin for each configured prefab that has none. It then counts playable squares and
 * obstacles per base type from the level data. Cell-sized bins are cleared and preallocated to the
 * number of playable squares, and particle bins are sized from the obstacle counts up to fixed
 * caps.
 */
using System.Collections.Generic;
using UnityEngine;
using Zenject;

[System.Serializable]
public class GameObjectIntDictionary : SerializableDictionary<GameObject, PoolConfig> { }

namespace Match3
{
    public class PoolManager : MonoBehaviour
    {
        public static PoolManager Instance;
        public GameObjectIntDictionary poolTuples;

        /// <summary>
        /// Obstacles per base type in the current level, rebuilt on every InitPool call.
        /// </summary>
        private Dictionary<ObstacleType, int> obstacleCounts = new Dictionary<ObstacleType, int>();

        private void Awake()
        {
            Instance = this;
        }

        public void InitPool(LevelData levelData)
        {
            obstacleCounts.Clear();
            foreach (GameObject prefab in poolTuples.Keys)
            {
                // Only prefabs without a bin are registered, so later InitPool calls reuse
                // existing bins rather than adding them again. Excess instances are culled only
                // when maintainCount is above zero.
                if (TrashMan.recycleBinForGameObject(prefab) == null)
                {
                    TrashMan.manageRecycleBin(new TrashManRecycleBin
                    {
                        prefab = prefab,
                        instancesToPreallocate = poolTuples[prefab].initialCount,
                        cullExcessPrefabs = poolTuples[prefab].maintainCount > 0,
                        cullInterval = poolTuples[prefab].cullDelay
                    });
                }
            }

            int cellCount = 0;

            foreach (var data in levelData.squares)
            {
                // Squares of type None are holes and count neither as cells nor for obstacles.
                if (data.squareType != SquareType.None)
                {
                    cellCount++;
                    if (data.obstacles != null)
                    {
                        foreach (var obstacleData in data.obstacles)
                        {
                            // Counts are keyed by base type, so every variant of an obstacle adds
                            // to one entry.
                            if (obstacleCounts.ContainsKey(obstacleData.obstacleType.GetBaseType()) == false)
                            {
                                obstacleCounts.Add(obstacleData.obstacleType.GetBaseType(), 0);
                            }
                            obstacleCounts[obstacleData.obstacleType.GetBaseType()]++;
                        }
                    }
                }
            }
            // Each per-cell bin is emptied, then preallocated to one instance per playable square.
            // A level with 60 playable squares gets 60 drops, 60 containers and 60 highlights.
            TrashManRecycleBin binDrop = TrashMan.recycleBinForGameObjectName("ColorDrop");
            binDrop.clearBin(true);
            binDrop.instancesToPreallocate = cellCount;
            binDrop.initialize();
            TrashManRecycleBin binContainer = TrashMan.recycleBinForGameObjectName("Container");
            binContainer.clearBin(true);
            binContainer.instancesToPreallocate = cellCount;
            binContainer.initialize();
            TrashManRecycleBin binCells = TrashMan.recycleBinForGameObjectName("SquareHighlightAnimation");
            binCells.clearBin(true);
            binCells.instancesToPreallocate = cellCount;
            binCells.initialize();

            InitObstacleParticlePool(ObstacleType.Biscuit1, "IceParticle", 50);
            InitObstacleParticlePool(ObstacleType.Box1, "BoxParticle", 50);
            InitObstacleParticlePool(ObstacleType.Chain1, "ChainParticle", 50);
            InitObstacleParticlePool(ObstacleType.Coconut1, "CoconutParticle", 50);
            InitObstacleParticlePool(ObstacleType.Honey1, "HoneyParticle", 50);
            InitObstacleParticlePool(ObstacleType.IceCream1, "IceCreamParticle", 50);
            InitObstacleParticlePool(ObstacleType.IceCube1, "JellyParticle", 50);
            InitObstacleParticlePool(ObstacleType.Jam1, "JamParticle", 10);
            InitObstacleParticlePool(ObstacleType.Garland1, "GarlandParticle", 50);
            // Shares the bin named "IceCreamParticle" with the IceCream1 call above. Each call
            // clears and resizes that bin, so this later call sets its final size.
            InitObstacleParticlePool(ObstacleType.IceCreamSpecial1, "IceCreamParticle", 50);

            InitWallParticlePool();
        }

        /// <summary>
        /// The type is looked up as given, so it must equal the base-type key used in counting or
        /// the bin gets 0 instances. For example, 30 Box1 obstacles give min(30, 50) = 30, and 70
        /// give 50.
        /// </summary>
        private void InitObstacleParticlePool(ObstacleType type, string binName, int maxCount)
        {
            TrashManRecycleBin bin;
            bin = TrashMan.recycleBinForGameObjectName(binName);
            bin.clearBin(true);
            if (obstacleCounts.ContainsKey(type))
            {
                bin.instancesToPreallocate = Mathf.Min(obstacleCounts[type], maxCount);
            }
            else
            {
                bin.instancesToPreallocate = 0;
            }
            bin.initialize();
        }

        private void InitWallParticlePool()
        {
            // Adds up all four wall directions. For example, 3 WallDown and 8 WallLeft make 11,
            // which caps at 10 for each particle bin.
            int count = 0;
            if (obstacleCounts.ContainsKey(ObstacleType.WallDown))
            {
                count += obstacleCounts[ObstacleType.WallDown];
            }
            if (obstacleCounts.ContainsKey(ObstacleType.WallLeft))
            {
                count += obstacleCounts[ObstacleType.WallLeft];
            }
            if (obstacleCounts.ContainsKey(ObstacleType.WallRight))
            {
                count += obstacleCounts[ObstacleType.WallRight];
            }
            if (obstacleCounts.ContainsKey(ObstacleType.WallUp))
            {
                count += obstacleCounts[ObstacleType.WallUp];
            }

            // With no walls both wall bins are left as they were, neither cleared nor resized.
            if (count > 0)
            {
                TrashManRecycleBin bin;
                bin = TrashMan.recycleBinForGameObjectName("WallParticlesHorizontal");
                bin.clearBin(true);
                bin.instancesToPreallocate = Mathf.Min(count, 10);
                bin.initialize();
                bin = TrashMan.recycleBinForGameObjectName("WallParticlesVertical");
                bin.clearBin(true);
                bin.instancesToPreallocate = Mathf.Min(count, 10);
                bin.initialize();
            }
        }

        public void Clear()
        {
        }
    }
}
