/*
 * Builds ToolData values, the descriptors the level editor uses for tool buttons and for reading
 * one layer of a square. Create reads a SquareData for a given layer through the smaller New
 * methods. It then asks ServiceLocator's ToolButtons for sprite, size and anchor, passing the
 * filled-in instance so the lookup sees every field set before it. Wall obstacles go through
 * CreateWall instead, which returns one entry per wall because a square can hold several. The
 * portal, gnome, block and cloth overloads look up visuals themselves; the rest leave that to
 * Create.
 */
using System;
using System.Collections.Generic;
using Match3;
using UnityEngine;

namespace Match3Editor
{
    public static class ToolDataFactory
    {
        static Predicate<ObstacleData> are;
        /// <summary>
        /// A Base square tool with no sprite; callers such as WallItem.Init set the sprite
        /// themselves.
        /// </summary>
        public static ToolData NewDefault()
        {
            return new ToolData() { SquareType = SquareType.Base };
        }
        
        /// <summary>
        /// This overload and the SquareType and ObstacleType ones set only that one field; Create
        /// fills sprite, size and anchor afterward.
        /// </summary>
        internal static ToolData New(DropType dropType)
        {
            return new ToolData() { DropType = dropType };
        }
        internal static ToolData New(SquareType squareType)
        {
            return new ToolData() { SquareType = squareType };
        }
        /// <summary>
        /// With false the instance is returned as constructed, so the square reads as having no
        /// spawn; NewExit, NewNoJam and NewNoShuffle follow the same pattern.
        /// </summary>
        internal static ToolData NewSpawn(bool spawn)
        {
            var instance = new ToolData();
            if (spawn)
            {
                instance.MetaType = EditorMetaType.Spawn;
            }
            return instance;
        }
        internal static ToolData NewExit(bool exit)
        {
            var instance = new ToolData();
            if (exit)
            {
                instance.MetaType = EditorMetaType.Exit;
            }
            return instance;
        }
        internal static ToolData NewNoJam(bool jam)
        {
            var instance = new ToolData();
            if (jam)
            {
                instance.NoJam = true;
            }
            return instance;
        }
        internal static ToolData NewNoShuffle(bool shuffle)
        {
            var instance = new ToolData();
            if (shuffle)
            {
                instance.NoShuffle = true;
            }
            return instance;
        }
        /// <summary>
        /// portalIn picks PortalIn or PortalOut. Meta type and index are set before the lookups
        /// because ToolButtons receives the instance and picks visuals from its fields.
        /// </summary>
        internal static ToolData New(int portalIndex, bool portalIn)
        {
            var instance = new ToolData();
            if (portalIn)
            {
                instance.MetaType = EditorMetaType.PortalIn;
            }
            else
            {
                instance.MetaType = EditorMetaType.PortalOut;
            }
            instance.PortalIndex = portalIndex;
            instance.Sprite = ServiceLocator.Instance.ToolButtons.GetSprite(instance);
            instance.Size = ServiceLocator.Instance.ToolButtons.GetSize(instance);
            instance.Anchor = ServiceLocator.Instance.ToolButtons.GetAnchor(instance);
            return instance;
        }
        internal static ToolData New(ObstacleType obstacleType)
        {
            var instance = new ToolData() { ObstacleType = obstacleType };
            return instance;
        }
        internal static ToolData New(GnomeType gnomeType)
        {
            var instance = new ToolData();
            instance.GnomeType = gnomeType;
            instance.Sprite = ServiceLocator.Instance.ToolButtons.GetSprite(instance);
            instance.Size = ServiceLocator.Instance.ToolButtons.GetSize(instance);
            instance.Anchor = ServiceLocator.Instance.ToolButtons.GetAnchor(instance);
            return instance;

        }

        /// <summary>
        /// The drop list is copied, so later edits to the caller's list don't change this tool; a
        /// null list makes the List constructor throw ArgumentNullException.
        /// </summary>
        internal static ToolData New(BlockType blockData, int amount, List<DropType> drops)
        {
            var instance = new ToolData();

            instance.BlockType = blockData;
            instance.BlockAmount = amount;
            instance.BlockDrops = new List<DropType>(drops);
            instance.Sprite = ServiceLocator.Instance.ToolButtons.GetSprite(instance);
            instance.Size = ServiceLocator.Instance.ToolButtons.GetSize(instance);
            instance.Anchor = ServiceLocator.Instance.ToolButtons.GetAnchor(instance);
            return instance;
        }

        /// <summary>
        /// Size comes straight from the arguments rather than from ToolButtons; for example, sizeX
        /// 2 and sizeY 3 give Vector2(2, 3). Sprite and anchor are still looked up.
        /// </summary>
        internal static ToolData NewCloth(BlockType blockData, int amount, TargetType target, int sizeX, int sizeY)
        {
            var instance = new ToolData();

            instance.BlockType = blockData;
            instance.BlockAmount = amount;
            instance.TargetType = target;
            instance.Sprite = ServiceLocator.Instance.ToolButtons.GetSprite(instance);
            instance.Size = new Vector2(sizeX, sizeY);
            instance.Anchor = ServiceLocator.Instance.ToolButtons.GetAnchor(instance);
            return instance;
        }
        /// <summary>
        /// Each wall obstacle on the square becomes one entry keeping its own obstacle type, but
        /// every entry gets the sprite looked up for a WallLeft tool, and Size and Anchor stay
        /// unset. A square with no walls yields an empty list.
        /// </summary>
        public static List<ToolData> CreateWall(SquareData squareData)
        {
            var list = new List<ToolData>();
            var wallObstacleDataList = squareData.obstacles.FindAll(obstacleData => obstacleData.obstacleType.IsWall());
            foreach (var obstacleData in wallObstacleDataList)
            {
                var toolData = ToolDataFactory.New(obstacleData.obstacleType);
                toolData.Sprite = ServiceLocator.Instance.ToolButtons.GetSprite(ToolDataFactory.New(ObstacleType.WallLeft));
                list.Add(toolData);
            }

            return list;
        }
        public static ToolData Create(Layer layer, SquareData squareData)
        {
            var toolData = (ToolData)null;
            switch (layer)
            {
                case Layer.Grid:
                    toolData = ToolDataFactory.New(squareData.squareType);
                    break;
                // On the Drop layer the tool carries both the drop type and any obstacle that
                // DataMaps maps to the Drop layer; if several match, the last one in the list
                // wins.
                case Layer.Drop:
                    toolData = ToolDataFactory.New(squareData.drop.dropType);
                    foreach (var obstacleData in squareData.obstacles)
                    {
                        if (DataMaps.ObstacleLayerMap[obstacleData.obstacleType] == layer)
                        {
                            toolData.ObstacleType = obstacleData.obstacleType;
                        }
                    }
                    break;
                // Wall is rejected here because its data comes from CreateWall as a list.
                case Layer.Wall:
                    throw new ArgumentException("Layer cannot be wall use CreateWall", nameof(layer));
                case Layer.MetaEnter:
                    toolData = ToolDataFactory.NewSpawn(squareData.spawn);
                    break;
                case Layer.MetaExit:
                    toolData = ToolDataFactory.NewExit(squareData.exitPoint);
                    break;
                case Layer.NoJam:
                    toolData = ToolDataFactory.NewNoJam(squareData.disableJamSpread);
                    break;
                case Layer.NoShuffle:
                    toolData = ToolDataFactory.NewNoShuffle(squareData.disableShuffle);
                    break;
                case Layer.Gnome:
                case Layer.Floor:
                case Layer.UpperDrop:
                case Layer.Top:
                // Gnome, Floor, UpperDrop, Top and any other layer start from a blank ToolData and
                // take the last obstacle mapped to this layer; with none, ObstacleType keeps its
                // constructed value.
                default:
                    toolData = new ToolData();
                    foreach (var obstacleData in squareData.obstacles)
                    {
                        if (DataMaps.ObstacleLayerMap[obstacleData.obstacleType] == layer)
                        {
                            toolData.ObstacleType = obstacleData.obstacleType;
                        }
                    }
                    break;
            }
            // Every branch that returns reaches these lookups, so each result carries a sprite,
            // size and anchor that match its fields.
            toolData.Sprite = ServiceLocator.Instance.ToolButtons.GetSprite(toolData);
            toolData.Size = ServiceLocator.Instance.ToolButtons.GetSize(toolData);
            toolData.Anchor = ServiceLocator.Instance.ToolButtons.GetAnchor(toolData);
            return toolData;
        }
    }
}
