/*
 * BlockData is the serializable per-block record stored in a level, and BlockModel is the runtime
 * state built from it. BlockModel tracks durability together with a set of pending decrease
 * commits: CommitDecrease reserves a hit and returns its id, RemoveCommit releases that id, and
 * GetCommitedDurability subtracts the number of still-pending commits from durability. Subclasses
 * decide which trigger sources affect the block by overriding CheckTriggerSource.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Match3
{
    /// <summary>
    /// Used in levels to save the data of blocks in that level
    /// </summary>
    [Serializable]
    public class BlockData
    {
        public int x;
        public int y;
        public BlockType blockType;
        public int itemAmount;

        /// <summary>
        /// For smoothie type only
        /// </summary>
        public List<DropType> dropTypes = new List<DropType>();

        public BlockData()
        {

        }

        public BlockData(int x, int y, BlockType blockType, int itemAmount)
        {
            this.x = x;
            this.y = y;
            this.blockType = blockType;
            this.itemAmount = itemAmount;
        }
        public override string ToString()
        {
            return String.Concat("[", x, ",", y, "] ", blockType.ToString());
        }
    }

    /// <summary>
    /// This is the main data source for blocks
    /// </summary>
    public class BlockModel
    { 
        public BlockType type;
        public SquarePosition mainPosition;
        public List<SquarePosition> templatePositions = new List<SquarePosition>();
        public int durability;
        public float lastHitTime;
        public float triggerDelay = 0.5f;
        public List<DropType> dropTypes = new List<DropType>();

        /// <summary>
        /// Ids of decreases that are committed but not yet removed; each one counts against
        /// durability in GetCommitedDurability.
        /// </summary>
        HashSet<int> commits = new HashSet<int>();

        int commitIdGenerator = 0;

        public BlockModel()
        {
            // Starts the hit clock at creation, measured in seconds since the current level
            // loaded.
            lastHitTime = UnityEngine.Time.timeSinceLevelLoad;
        }

        public virtual bool CheckTriggerSource(TriggerSource source, int sourceId, DropType sourceType = DropType.None)
        {
            // The base model rejects every trigger source; only subclasses accept any.
            return false;
        }

        public int CommitDecrease()
        {
            // Ids are handed out in increasing order from 0, so each call on one model gets a new
            // id until the counter wraps.
            int thisId = commitIdGenerator;
            commitIdGenerator++;
            commits.Add(thisId);
            return thisId;
        }

        /// <summary>
        /// returns if commit was removed successfully.
        /// </summary>
        /// <param name="commitId"></param>
        /// <returns></returns>
        public bool RemoveCommit(int commitId)
        {
            // Returns false for an id that was never issued or was already removed, so a second
            // removal of the same id has no effect.
            return commits.Remove(commitId);
        }

        public int GetCommitedDurability()
        {
            // Example: durability 3 with two pending commits gives 1; the result goes negative if
            // the pending commits outnumber durability.
            return durability - commits.Count;
        }
    }
}
