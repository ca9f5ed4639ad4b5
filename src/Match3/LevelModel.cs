/*
 * Runtime form of a level, built by LevelModelFactory: board size, drop set, background, squares
 * keyed by SquarePosition.hash, and one list per kind of board element. The 5 by 5 defaults are
 * replaced when the factory copies in the level's dimensions.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Match3
{
    public class LevelModel
    {
        public int width = 5;
        public int height = 5;
        public int backgroundId;
        public DropSetModel dropSetModel;
        public int activateBoostersAt;

        public Dictionary<int, SquareModel> squares = new Dictionary<int, SquareModel>();
        public List<GnomeModel> gnomes = new List<GnomeModel>();
        public List<BlockModel> blocks = new List<BlockModel>();
        public List<PortalModel> portals = new List<PortalModel>();
        public List<WallModel> walls = new List<WallModel>();
        public List<CarpetModel> carpets = new List<CarpetModel>();
        public List<TutorialModel> tutorials = new List<TutorialModel>();

        public List<BoardAreaModel> boardAreas = new List<BoardAreaModel>();
    }
}
