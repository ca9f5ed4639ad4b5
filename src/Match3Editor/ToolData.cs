/*
 * Describes what an editor tool paints: the layer it targets, the content types it places and
 * extra values such as block amount, size, anchor and portal index. Name and Sprite exist only at
 * runtime and are skipped by serialization. GetRubber derives an eraser from a tool, Equals
 * compares tools by what they place, and IsDefaultForLayer tells whether the tool leaves a given
 * layer empty.
 */
using System;
using System.Collections.Generic;
using Match3;
using UnityEngine;

namespace Match3Editor
{
    [Serializable]
    public class ToolData : System.ICloneable
    {
        /// <summary>
        /// Shared by all tools; GetRubber gives every eraser this sprite.
        /// </summary>
        public static Sprite DefaultAlphaSprite;
        [NonSerialized] public string Name;
        [NonSerialized] public Sprite Sprite;
        public Layer TargetLayer;
        public bool AllLayers ;
        public EditorMetaType MetaType;
        public SquareType SquareType;
        public DropType DropType;
        public ObstacleType ObstacleType;
        public GnomeType GnomeType;
        public BlockType BlockType;
        public int BlockAmount;
        public List<DropType> BlockDrops;
        public TargetType TargetType;
        public bool NoJam;
        public bool NoShuffle;
        public Vector2 Size=Vector2.one;
        public Vector2 Anchor=Vector2.one;
        public int PortalIndex = -1;

        public ToolData GetRubber()
        {
            // MemberwiseClone is shallow, so the eraser shares the BlockDrops list with this tool
            // and keeps its TargetLayer, AllLayers, Size, Anchor and BlockAmount; only the content
            // fields below are cleared.
            ToolData newToolData = MemberwiseClone() as ToolData;

            newToolData.SquareType = SquareType.None;
            newToolData.DropType = DropType.None;
            newToolData.ObstacleType = ObstacleType.None;
            newToolData.GnomeType = GnomeType.None;
            newToolData.BlockType = BlockType.None;
            newToolData.MetaType = EditorMetaType.None;
            newToolData.TargetType = TargetType.None;
            newToolData.PortalIndex = -1;
            newToolData.Name += "Rubber";
            newToolData.Sprite = DefaultAlphaSprite;
            newToolData.NoJam = false;
            newToolData.NoShuffle = false;

            return newToolData;
        }

        public object Clone()
        {
            return MemberwiseClone();
        }

        public override bool Equals(object obj)
        {
            // obj must be a ToolData, otherwise b is null and the comparisons throw.
            ToolData a = this;
            ToolData b = obj as ToolData;
            bool result = a.MetaType == b.MetaType &&
                          a.SquareType == b.SquareType &&
                          a.DropType == b.DropType &&
                          a.ObstacleType == b.ObstacleType &&
                          a.GnomeType == b.GnomeType &&
                          a.BlockType == b.BlockType &&
                          a.NoJam == b.NoJam &&
                          a.NoShuffle == b.NoShuffle;

            // BlockAmount counts only for pie blocks: two pie tools with amounts 2 and 4 differ,
            // while two table cloth tools with those amounts are equal. Name, Sprite, layer, size,
            // anchor, target type, portal index and block drops are never compared.
            if (a.BlockType == BlockType.PieBlock)
            {
                result = result &&
                         a.BlockAmount == b.BlockAmount;
            }

            return result;
        }

        public bool IsDefaultForLayer(Layer layer)
        {
            switch (layer)
            {
                case Layer.Grid:
                    if (SquareType == SquareType.None)
                    {
                        return true;
                    }

                    break;
                case Layer.Drop:
                    // A tool without a drop type still counts as occupying the Drop layer when
                    // ObstacleLayerMap places its obstacle type there.
                    if (DropType == DropType.None && DataMaps.ObstacleLayerMap[this.ObstacleType]!=Layer.Drop)
                    {
                        return true;
                    }

                    break;
                case Layer.Wall:
                    // Wall is never reported as default, and layers not listed here also fall
                    // through to false.
                    return false;
                case Layer.MetaEnter:
                case Layer.MetaExit:
                    if (MetaType == EditorMetaType.None)
                    {
                        return true;
                    }

                    break;
                case Layer.Floor:
                case Layer.UpperDrop:
                case Layer.Top:
                    if (ObstacleType == ObstacleType.None)
                    {
                        return true;
                    }

                    break;
                case Layer.Gnome:
                    if (GnomeType == GnomeType.None)
                    {
                        return true;
                    }

                    break;
                case Layer.Cover:
                    if (BlockType == BlockType.None)
                    {
                        return true;
                    }

                    break;
                case Layer.NoJam:
                    if (!NoJam)
                    {
                        return true;
                    }
                    break;
                case Layer.NoShuffle:
                    if (!NoShuffle)
                    {
                        return true;
                    }
                    break;
            }

            return false;
        }
    }
}
