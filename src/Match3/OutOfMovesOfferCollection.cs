/*
 * Stores, as a ScriptableObject asset, offers for a player who runs out of moves; each entry has
 * ordering, test group flags, a minimum level, a coin price and the moves and boosters granted.
 */
namespace Match3
{
    using System.Collections.Generic;
    using UnityEngine;
    public class OutOfMovesOfferCollection : ScriptableObject
    {
        /// <summary>
        /// Initialized so a new asset starts with an empty list rather than null.
        /// </summary>
        public List<OutOfMovesOfferInfo> OutOfMovesOffers = new List<OutOfMovesOfferInfo>();
    }
    [System.Serializable]
    public class OutOfMovesOfferInfo
    {
        public int id;
        public int order;
        public bool testGroupA;
        public bool testGroupB;
        public bool testGroupC;
        public bool testGroupD;
        public int minLevel;
        public int coinPrice;

        public int moveAmount;
        public int bombAmount;
        public int fireworkAmount;
        public int planeAmount;
        public int rainbowAmount;
    }
}
