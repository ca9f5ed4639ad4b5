/*
 * Gives each editor Layer a fixed drawing order, from Grid (0) to NoShuffle (11); ItemSpawner uses
 * these values as sibling indices.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Match3Editor
{
    public static class LayerExtansions
    {
        public static Dictionary<Layer, int> LayerOrders = new Dictionary<Layer, int>
        {
            { Layer.Grid, 0 },
            { Layer.Gnome, 1 },
            { Layer.Floor, 2 },
            { Layer.Drop, 3 },
            { Layer.UpperDrop, 4 },
            { Layer.Top, 5 },
            { Layer.Wall, 6 },
            { Layer.Cover, 7 },
            { Layer.MetaEnter, 8 },
            { Layer.MetaExit, 9 },
            { Layer.NoJam, 10 },
            { Layer.NoShuffle, 11 }
        };

        /// <summary>
        /// Looks up the table with the indexer, so a layer missing from it throws.
        /// </summary>
        public static int GetOrder(this Layer layer)
        {
            return LayerOrders[layer];
        }
    }

}
