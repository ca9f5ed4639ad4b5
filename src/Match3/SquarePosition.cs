/*
 * Provides shared grid coordinates. Init builds one table of positions covering the level plus a
 * margin on every side, and New returns table entries by index. Equal coordinates from New
 * therefore give the same instance, with a precomputed hash, board-area index and label. Init must
 * run before New, Contains or the arithmetic operators. The neighbour offsets and PosFromVector2
 * results come from the private constructor, so they sit outside the table without a label or
 * board index.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Match3
{
    public class SquarePosition
    {
        public static readonly SquarePosition Self = new SquarePosition(0, 0);
        public static readonly SquarePosition Up = new SquarePosition(0, 1);
        public static readonly SquarePosition Down = new SquarePosition(0, -1);
        public static readonly SquarePosition Left = new SquarePosition(-1, 0);
        public static readonly SquarePosition Right = new SquarePosition(1, 0);
        public static readonly SquarePosition TopLeft = new SquarePosition(-1, 1);
        public static readonly SquarePosition TopRight = new SquarePosition(1, 1);
        public static readonly SquarePosition BottomLeft = new SquarePosition(-1, -1);
        public static readonly SquarePosition BottomRight = new SquarePosition(1, -1);

        public static readonly List<SquarePosition> FourNeighbours = new List<SquarePosition>() { Up, Down, Left, Right };
        public static readonly List<SquarePosition> EightNeighbours = new List<SquarePosition>() { Up, Down, Left, Right, TopLeft, TopRight, BottomLeft, BottomRight };

        /// <summary>
        /// These three values are replaced by Init with the level size plus twice the offset, and
        /// with the offset itself.
        /// </summary>
        private static int allocationWidth = 24;
        private static int allocationHeight = 24;
        private static int allocationOffset = 6;
        /// <summary>
        /// A flat table indexed by (col + offset) + (row + offset) * width; it stays null until
        /// Init runs.
        /// </summary>
        private static SquarePosition[] positions;

        public readonly int col;
        public readonly int row;
        /// <summary>
        /// Set by Init to the entry's table index.
        /// </summary>
        public int hash;
        /// <summary>
        /// Holds 0 on a single-area board, the 1-based area number when there are several areas,
        /// and -1 outside any area.
        /// </summary>
        public int boardIndex;
        public SquareModel squareModel;

        private string label;

        private SquarePosition(int col, int row)
        {
            this.col = col;
            this.row = row;
        }

        /// <summary>
        /// Example: a 9x9 level with offset 6 gives a 21x21 table, and columns and rows both run
        /// from -6 to 14.
        /// </summary>
        public static void Init(LevelData levelData, int allocationOffset)
        {
            int width = levelData.width + 2 * allocationOffset;
            int height = levelData.height + 2 * allocationOffset;
            allocationWidth = width;
            allocationHeight = height;
            SquarePosition.allocationOffset = allocationOffset;
            positions = new SquarePosition[width * height];
            for (int x = -allocationOffset; x < width - allocationOffset; x++)
            {
                for (int y = -allocationOffset; y < height - allocationOffset; y++)
                {
                    // With offset 6 and width 21, position (0,0) lands at 6 + 6*21 = 132.
                    var index = x + allocationOffset + ((y + allocationOffset) * width);
                    positions[index] = new SquarePosition(x, y);
                    positions[index].hash = index;
                    positions[index].boardIndex = GetActiveBoardIndex(x, y, levelData);
                    positions[index].label = "[" + x + "," + y + "]";
                }
            }
        }

        /// <summary>
        /// Coordinates must lie inside the range set by Init, because the index is computed without
        /// checking each coordinate.
        /// </summary>
        public static SquarePosition New(int col, int row)
        {
            int index = col + allocationOffset + ((row + allocationOffset) * allocationWidth);
            return positions[index];
        }

        /// <summary>
        /// Checks only that the flat index falls inside the array. With width 21 and offset 6,
        /// (15,0) gives 147 and passes, although that entry belongs to (-6,1).
        /// </summary>
        public static bool Contains(int col, int row)
        {
            int index = col + allocationOffset + ((row + allocationOffset) * allocationWidth);
            return index < positions.Length && index >= 0;
        }

        /// <summary>
        /// With more than one area, returns the 1-based index of the first area whose inclusive
        /// bounds contain the square, or -1. With zero or one area, returns 0 inside the level's
        /// width and height, and -1 outside.
        /// </summary>
        private static int GetActiveBoardIndex(int col, int row, LevelData levelData)
        {
            if (levelData.boardAreas.Count > 1)
            {
                for (int i=0; i < levelData.boardAreas.Count; i++)
                {
                    if (col >= levelData.boardAreas[i].startX && col <= levelData.boardAreas[i].endX && row >= levelData.boardAreas[i].startY && row <=levelData.boardAreas[i].endY)
                    {
                        return i+1;
                    }
                }
                return -1;
            }

            if (col >= 0 && col <= levelData.width - 1 && row >= 0 && row <= levelData.height - 1)
            {
                return 0;
            }

            return -1;
        }

        public static SquarePosition PosFromVector2(Vector2 vector)
        {
            // System.Math.Round rounds halves to even, so 2.5 gives 2. The result is a new
            // instance outside the table.
            return new SquarePosition((int)(System.Math.Round(vector.x)), (int)(System.Math.Round(vector.y)));
        }

        public Vector2 ToVector2()
        {
            return new Vector2(col, row);
        }

        /// <summary>
        /// Returns the same Vector2 as ToVector2.
        /// </summary>
        public Vector2 ToVector3()
        {
            return new Vector2(col, row);
        }

        public override string ToString()
        {
            // Returns null for instances created outside Init, because only Init sets the label.
            return label;
        }

        public override int GetHashCode()
        {
            // Uses the current static width and offset, so the value changes after Init runs again
            // with a different level.
            return col + allocationOffset + ((row + allocationOffset) * allocationWidth);
        }

        /// <summary>
        /// Equality compares coordinates, and GetHashCode derives the table index from them, so
        /// standalone instances hash the same as table instances.
        /// </summary>
        public override bool Equals(object obj)
        {
            // A null argument throws NullReferenceException, and a non-SquarePosition argument
            // throws InvalidCastException.
            return ((SquarePosition)obj).col == col && ((SquarePosition)obj).row == row;
        }

        public static SquarePosition operator +(SquarePosition c1, SquarePosition c2)
        {
            // Results come from New, so they are table instances and must fall inside the Init
            // range; the same applies to subtraction and scaling.
            return SquarePosition.New(c1.col + c2.col, c1.row + c2.row);
        }

        public static SquarePosition operator -(SquarePosition c1, SquarePosition c2)
        {
            return SquarePosition.New(c1.col - c2.col, c1.row - c2.row);
        }

        public static SquarePosition operator *(SquarePosition c1, int x)
        {
            return SquarePosition.New(c1.col * x, c1.row * x);
        }

        public float Magnitude()
        {
            return Mathf.Sqrt(col * col + row * row);
        }

        public float Angle()
        {
            // Atan2(0,0) is 0, so this is the direction in degrees from the positive column axis,
            // kept within -180 to 180. For example, Up (0,1) gives 90.
            return Mathf.DeltaAngle(Mathf.Atan2(0, 0) * Mathf.Rad2Deg, Mathf.Atan2(this.row, this.col) * Mathf.Rad2Deg); ;
        }

        public float EuclideanDistanceTo(SquarePosition distanceTo)
        {
            var x = this.col - distanceTo.col;
            var y = this.row - distanceTo.row;
            return Mathf.Sqrt(x * x + y * y);
        }

        public static float EuclideanDistanceBetween(SquarePosition a, SquarePosition b)
        {
            var x = a.col - b.col;
            var y = a.row - b.row;
            return Mathf.Sqrt(x * x + y * y);
        }

        public float SingleDistanceTo(SquarePosition distanceTo)
        {
            // Returns the larger of the column and row differences, so diagonal neighbours are 1
            // apart; (0,0) to (3,1) gives 3.
            return Mathf.Max(Mathf.Abs(this.col - distanceTo.col), Mathf.Abs(this.row - distanceTo.row));
        }
    }
}
