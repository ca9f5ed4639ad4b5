/*
 * Serializable layout of one table cloth: two corner positions, a target type and an amount, with
 * a setter for each corner.
 */
using System;
using UnityEngine;

namespace Match3
{
    [Serializable]
    public class TableClothData
    {
        public int primaryX;
        public int primaryY;
        public int secondaryX;
        public int secondaryY;
        public TargetType targetType;
        public int amount;

        public TableClothData()
        {
            
        }
        
        public TableClothData(int primaryX, int primaryY, int secondaryX, int secondaryY, TargetType targetType, int amount)
        {
            this.primaryX = primaryX;
            this.primaryY = primaryY;
            this.secondaryX = secondaryX;
            this.secondaryY = secondaryY;
            this.targetType = targetType;
            this.amount = amount;
        }

        public void SetPrimaryPosition(int primaryX,int primaryY)
        {
            this.primaryX = primaryX;
            this.primaryY = primaryY;
        }

        public void SetSecondaryPosition(int secondaryX, int secondaryY)
        {
            this.secondaryX = secondaryX;
            this.secondaryY = secondaryY;
        }

        public Vector2Int GetSize()
        {
            // Both spans are inclusive, and the secondary corner sits at the greater x and the
            // smaller y. For example, primary (2, 5) and secondary (4, 3) give a size of (3, 3).
            return new Vector2Int(secondaryX - primaryX + 1, primaryY - secondaryY + 1);
        }
    }
}
