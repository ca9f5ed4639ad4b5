/*
 * Serializable record of a rectangular board area: an index, start and end corner coordinates and
 * a separated flag. Each setter overwrites one or two of these fields and does nothing else.
 */
using System;
using UnityEngine;

namespace Match3
{
    [Serializable]
    public class BoardAreaData
    {
        public int index;
        public int startX;
        public int startY;
        public int endX;
        public int endY;
        public bool isSeparated;

        public BoardAreaData()
        {
            
        }
        
        /// <summary>
        /// The in parameters fill the start fields and the out parameters fill the end fields, so
        /// the area runs from (inX, inY) to (outX, outY). Nothing checks which corner is smaller.
        /// </summary>
        public BoardAreaData(int index, int inX, int inY, int outX, int outY, bool isSeparated)
        {
            this.index = index;
            this.startX = inX;
            this.startY = inY;
            this.endX = outX;
            this.endY = outY;
            this.isSeparated = isSeparated;
        }

        public void SetIndex(int index)
        {
            this.index = index;
        }
        
        public void SetStartPosition(int inX,int inY)
        {
            this.startX = inX;
            this.startY = inY;
        }

        public void SetEndPosition(int outX,int outY)
        {
            this.endX = outX;
            this.endY = outY;
        }

        public void SetSeperated(bool isSeparated)
        {
            this.isSeparated = isSeparated;
        }
    }
}
