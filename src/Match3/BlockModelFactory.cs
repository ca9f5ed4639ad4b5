/*
 * Builds runtime block models from level data. Create picks the model subclass by block type,
 * fills its footprint of template positions relative to the main position, sets the trigger delay,
 * and copies durability and drop types; smoothie blocks then get their durability recomputed from
 * those drop types. CreateTableCloth builds a rectangular footprint from two corner positions and
 * stores its size and target type on the table cloth model.
 */
using System.Collections.Generic;

namespace Match3
{
    public class BlockModelFactory
    {
        public static BlockModel Create(BlockType blockType, SquarePosition mainPosition, int itemAmount, List<DropType> dropTypes)
        {
            BlockModel blockModel = null;
            // These are separate ifs rather than else-ifs; a block type that matches none of them
            // leaves blockModel null, and the durability assignment below then throws.
            if (blockType == BlockType.CupcakeBlock)
            {
                blockModel = new CupcakeBlockModel();
                // A 2x2 footprint: the main square, the one to its right, the one below it and the
                // diagonal below-right.
                blockModel.templatePositions.Add(mainPosition + SquarePosition.Self);
                blockModel.templatePositions.Add(mainPosition + SquarePosition.Right);
                blockModel.templatePositions.Add(mainPosition + SquarePosition.Down);
                blockModel.templatePositions.Add(mainPosition + SquarePosition.BottomRight);
                blockModel.triggerDelay = 0f;
            }
            if (blockType == BlockType.SmoothieBlock)
            {
                blockModel = new SmoothieBlockModel();
                blockModel.templatePositions.Add(mainPosition + SquarePosition.Self);
                blockModel.templatePositions.Add(mainPosition + SquarePosition.Right);
                // Right * 2 extends the footprint to three squares in one row, starting at the
                // main position.
                blockModel.templatePositions.Add(mainPosition + SquarePosition.Right * 2);
                blockModel.triggerDelay = 0f;
            }
            if (blockType == BlockType.PieBlock)
            {
                blockModel = new PieBlockModel();
                blockModel.templatePositions.Add(mainPosition + SquarePosition.Self);
                blockModel.templatePositions.Add(mainPosition + SquarePosition.Right);
                blockModel.templatePositions.Add(mainPosition + SquarePosition.Down);
                blockModel.templatePositions.Add(mainPosition + SquarePosition.BottomRight);
                blockModel.triggerDelay = 0.75f;
            }

            blockModel.durability = itemAmount;
            blockModel.mainPosition = mainPosition;
            foreach (DropType dropType in dropTypes)
            {
                blockModel.dropTypes.Add(dropType);
            }

            // Smoothie durability ignores itemAmount and counts the non-None drop types instead;
            // for example, a list holding two real drop types and one None gives durability 2.
            if (blockType == BlockType.SmoothieBlock)
            {
                blockModel.durability = 0;
                foreach (DropType dropType in dropTypes)
                {
                    if (dropType != DropType.None)
                        blockModel.durability++;
                }
            }

            blockModel.type = blockType;
            return blockModel;
        }

        /// <summary>
        /// The primary position is the top-left corner and the secondary the bottom-right, since
        /// width grows with column and height grows as row falls. Example: primary col 2 row 5 and
        /// secondary col 4 row 3 give width 3 and height 3, so 9 template positions.
        /// </summary>
        public static BlockModel CreateTableCloth(SquarePosition primaryPosition, SquarePosition secondaryPosition, TargetType targetType, int amount)
        {
            BlockModel blockModel = new TableClothBlockModel();
            blockModel.mainPosition = primaryPosition;
            int width = secondaryPosition.col - primaryPosition.col + 1;
            int height = primaryPosition.row - secondaryPosition.row + 1;
            if(width <= 0 || height <= 0)
            {
                // Bad corners are only logged; the model is still built, and the loops below add
                // no positions when width or height is zero or less.
                UnityEngine.Debug.LogError("TableCloth positions wrong: " + primaryPosition + secondaryPosition);
            }
            // Positions are added column by column, each column from the primary row downward.
            for (int i = 0; i < width; i++)
            {
                for (int j = 0; j < height; j++)
                {
                    blockModel.templatePositions.Add(SquarePosition.New(primaryPosition.col + i, primaryPosition.row - j));
                }
            }

            (blockModel as TableClothBlockModel).targetType = targetType;
            (blockModel as TableClothBlockModel).width = width;
            (blockModel as TableClothBlockModel).heigth = height;
            blockModel.durability = amount;
            blockModel.type = BlockType.TableClothBlock;
            blockModel.triggerDelay = 0f;
            return blockModel;
        }
    }
}
