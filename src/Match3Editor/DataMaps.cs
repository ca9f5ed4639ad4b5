/*
 * Holds static lookup tables for the editor, filled once in the static constructor: the layer each
 * obstacle type is drawn on, the extra cells each multi-cell gnome takes, the cells of a block and
 * the colour name of each drop. Every table is a public static field, so any code can read or
 * change it without an instance.
 */
using Match3;
using UnityEngine;
using System.Collections.Generic;

namespace Match3Editor {
    public class DataMaps : MonoBehaviour {
        static DataMaps() {
            // Each obstacle type is listed once; looking up a type that isn't listed throws
            // KeyNotFoundException.
            ObstacleLayerMap = new Dictionary<ObstacleType, Layer> {
                {ObstacleType.None, Layer.Grid},
                {ObstacleType.Biscuit1, Layer.Floor},
                {ObstacleType.Biscuit2, Layer.Floor},
                {ObstacleType.Biscuit3, Layer.Floor},
                {ObstacleType.Box1, Layer.Top},
                {ObstacleType.Box2, Layer.Top},
                {ObstacleType.Box3, Layer.Top},
                {ObstacleType.Box4, Layer.Top},
                {ObstacleType.Box5, Layer.Top},
                {ObstacleType.Honey1, Layer.UpperDrop},
                {ObstacleType.Honey2, Layer.UpperDrop},
                {ObstacleType.Honey3, Layer.UpperDrop},
                {ObstacleType.Honey4, Layer.UpperDrop},
                {ObstacleType.Honey5, Layer.UpperDrop},
                {ObstacleType.Honey6, Layer.UpperDrop},
                {ObstacleType.Chain1, Layer.Top},
                {ObstacleType.Chain2, Layer.Top},
                {ObstacleType.Coconut1, Layer.Drop},
                {ObstacleType.Coconut2, Layer.Drop},
                {ObstacleType.Coconut3, Layer.Drop},
                {ObstacleType.Candle1, Layer.Drop},
                {ObstacleType.Candle2, Layer.Drop},
                {ObstacleType.Stone1, Layer.Drop},
                {ObstacleType.Stone2, Layer.Drop},
                {ObstacleType.Stone3, Layer.Drop},
                {ObstacleType.IceCube1, Layer.UpperDrop},
                {ObstacleType.IceCube2, Layer.UpperDrop},
                {ObstacleType.BreadsterDouble1, Layer.Drop},
                {ObstacleType.BreadsterDouble2, Layer.Drop},
                {ObstacleType.BreadsterSingle, Layer.Drop},
                {ObstacleType.IceCream1, Layer.Drop},
                {ObstacleType.IceCream2, Layer.Drop},
                {ObstacleType.IceCreamSpecial1, Layer.Drop},
                {ObstacleType.IceCreamSpecial2, Layer.Drop},
                {ObstacleType.Jam1, Layer.UpperDrop},
                {ObstacleType.WallLeft, Layer.Wall},
                {ObstacleType.WallRight, Layer.Wall},
                {ObstacleType.WallUp, Layer.Wall},
                {ObstacleType.WallDown, Layer.Wall},
                {ObstacleType.Carpet1, Layer.Floor},
                {ObstacleType.Garland1, Layer.Top},
                {ObstacleType.Garland2, Layer.Top},
                {ObstacleType.Garland3, Layer.Top},
                {ObstacleType.Garland4, Layer.Top},
            };
            
            // Offsets are relative to the gnome's anchor cell, and the anchor itself isn't listed.
            // Gnome3x1H covers the anchor plus the cells at x - 1 and x - 2. Gnome5x2H adds nine
            // offsets to make a 5 by 2 block over x 0..-4 and y 0..-1, and Gnome5x2V covers x 0..1
            // and y 0..-4.
            GnomeSizeMap = new Dictionary<GnomeType, List<Vector2Int>> {
                {GnomeType.Gnome2x1H, new List<Vector2Int> {v2(-1, 0)}},
                {GnomeType.Gnome2x1V, new List<Vector2Int> {v2(0, -1)}},
                {GnomeType.Gnome3x1H, new List<Vector2Int> {v2(-1, 0), v2(-2, 0)}},
                {GnomeType.Gnome3x1V, new List<Vector2Int> {v2(0, -1), v2(0, -2)}},
                {GnomeType.Gnome5x2H, new List<Vector2Int> {v2(0, -1), v2(-1, -1), v2(-2, -1), v2(-3, -1), v2(-4, -1), v2(-1, 0), v2(-2, 0), v2(-3, 0), v2(-4, 0)}},
                {GnomeType.Gnome5x2V, new List<Vector2Int> {v2(1, 0), v2(1, -1), v2(1, -2), v2(1, -3), v2(1, -4), v2(0, -1), v2(0, -2), v2(0, -3), v2(0, -4)}}
            };

            // With the anchor, the three offsets make a 2 by 2 area that reaches +x and -y.
            Block = new List<Vector2Int> {v2(1, 0), v2(1, -1), v2(0, -1)};

            // Only Color1 to Color6 have names, so a lookup for any other DropType throws.
            DropColors = new Dictionary<DropType, string> {
                {DropType.Color1, "blue"},
                {DropType.Color2, "green"},
                {DropType.Color3, "yellow"},
                {DropType.Color4, "purple"},
                {DropType.Color5, "red"},
                {DropType.Color6, "cyan"},
            };
        }
        
        public static Dictionary<ObstacleType, Layer> ObstacleLayerMap;
        public static Dictionary<GnomeType, List<Vector2Int>> GnomeSizeMap;
        public static List<Vector2Int> Block;
        public static Dictionary<DropType, string> DropColors;
        /// <summary>
        /// Short helper that keeps the offset lists above compact.
        /// </summary>
        public static Vector2Int v2(int x, int y) {
            return new Vector2Int(x, y);
        }
    }
}
