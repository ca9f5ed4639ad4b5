/*
 * Manages blocks, board pieces that cover several squares, each with a BlockModel and a
 * BlockController. Every covered square (templatePositions) maps to the same model in blockModels,
 * while blockControllers is keyed by the block's mainPosition alone. Creating a model also places
 * a BlockPlaceholder obstacle on each covered square. Creating the view spawns the prefab at the
 * main square's container and hides the containers and ice beneath. DecreaseBlockDurability is the
 * hit path: it filters by trigger source and a per-block delay and lowers durability. On the last
 * hit it locks the squares, removes obstacles and model entries, and restores the views beneath
 * while the destroy animation runs.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Match3
{
    public class BlockManager : MonoBehaviour
    {
        public static BlockManager Instance;

        public Transform blockTransformRoot;
        public Transform itemTransformRoot;

        /// <summary>
        /// One model is stored under several keys, one per covered square, so iterating Values
        /// yields the same model more than once.
        /// </summary>
        public Dictionary<SquarePosition, BlockModel> blockModels = new Dictionary<SquarePosition, BlockModel>();
        /// <summary>
        /// Only the main square is a key here, so a lookup starting from any other covered square
        /// has to go through the model's mainPosition.
        /// </summary>
        private Dictionary<SquarePosition, BlockController> blockControllers = new Dictionary<SquarePosition, BlockController>();

        public GameObject cupcakeBlockPrefab;
        public GameObject smoothieBlockPrefab;
        public GameObject tableClothBlockPrefab;
        public GameObject pieBlockPrefab;

        void Awake()
        {
            Instance = this;
        }

        public void InitLevel(LevelModel levelModel)
        {
            foreach (BlockModel blockModel in levelModel.blocks)
            {
                CreateBlockObjectFromModel(blockModel);
            }
        }

        /// <summary>
        /// BlockType.None is ignored. The block gets an empty drop list, and the model is read back
        /// by position, so position must be one of the model's template positions or the indexer
        /// throws.
        /// </summary>
        public void CreateBlock(SquarePosition position, BlockType blockType, int itemAmount)
        {
            if (blockType != BlockType.None)
            {
                CreateBlockModel(position, blockType, itemAmount, new List<DropType>());
                CreateBlockObjectFromModel(blockModels[position]);
            }
        }

        public BlockModel CreateBlockModel(SquarePosition position, BlockType blockType, int itemAmount, List<DropType> dropTypes)
        {
            if (blockType != BlockType.None)
            {
                BlockModel model = BlockModelFactory.Create(blockType, position, itemAmount, dropTypes);
                // Dictionary.Add throws on a key that is already present, so a new block cannot
                // take a square that is already registered. Every square is registered before any
                // placeholder obstacle is created.
                foreach (SquarePosition pos in model.templatePositions)
                {
                    blockModels.Add(pos, model);
                }

                foreach (SquarePosition pos in model.templatePositions)
                {
                    ObstacleManager.Instance.CreateObstacleModel(pos.squareModel, ObstacleType.BlockPlaceholder);
                }

                return model;
            }

            return null;
        }

        public BlockModel CreateTableClothBlockModel(TableClothData tableClothData)
        {
            // Table cloth blocks are built from explicit primary and secondary positions, then
            // registered and given placeholders in the same way as CreateBlockModel.
            SquarePosition primaryPosition = SquarePosition.New(tableClothData.primaryX, tableClothData.primaryY);
            SquarePosition secondaryPosition = SquarePosition.New(tableClothData.secondaryX, tableClothData.secondaryY);
            BlockModel blockModel = BlockModelFactory.CreateTableCloth(primaryPosition, secondaryPosition, tableClothData.targetType, tableClothData.amount);

            foreach (SquarePosition pos in blockModel.templatePositions)
            {
                blockModels.Add(pos, blockModel);
            }

            foreach (SquarePosition pos in blockModel.templatePositions)
            {
                ObstacleManager.Instance.CreateObstacleModel(pos.squareModel, ObstacleType.BlockPlaceholder);
            }

            return blockModel;
        }

        public void CreateBlockObjectFromModel(BlockModel blockModel)
        {
            // The view is placed at the container of the main square, so that container object is
            // created first and its position is read from it.
            SquareModel squareModel = BoardManager.Instance.GetSquare(blockModel.mainPosition);

            ContainerManager.Instance.CreateContainerObjFromModel(squareModel);

            Vector3 pos = ContainerManager.Instance.GetContainerObject(squareModel).transform.position;
            GameObject obj = TrashMan.spawn(GetBlockPrefab(blockModel.type), pos, Quaternion.identity);
            obj.transform.SetParent(blockTransformRoot);

            BlockController blockController = obj.GetComponent<BlockController>();
            blockController.SetModel(blockModel);
            blockController.SetOrderLayer(blockModel.mainPosition);
            blockControllers.Add(blockModel.mainPosition, blockController);

            // Containers and ice under each covered square are hidden while the block sits on
            // them; DecreaseBlockDurability shows them again when the block is destroyed.
            foreach (SquarePosition pos2 in blockModel.templatePositions)
            {
                ContainerController containerController = ContainerManager.Instance.GetContainerController(pos2);
                if (containerController != null)
                {
                    ContainerManager.Instance.GetContainerController(pos2).gameObject.SetActive(false);
                }
                GnomeManager.Instance.HideIce(pos2);
            }
        }

        public BlockModel GetBlock(SquarePosition position)
        {
            if (blockModels.ContainsKey(position))
            {
                return blockModels[position];
            }

            return null;
        }

        /// <summary>
        /// Works for a model found from any of its squares, because the controller is looked up by
        /// the model's mainPosition.
        /// </summary>
        public BlockController GetBlockController(BlockModel block)
        {
            if (blockControllers.ContainsKey(block.mainPosition))
            {
                return blockControllers[block.mainPosition];
            }

            return null;
        }

        /// <summary>
        /// Returns Pass when no block is at the position. Returns Deny when the block rejects the
        /// source or was hit too recently. Returns Hit when durability went down.
        /// </summary>
        public TriggerResult DecreaseBlockDurability(SquarePosition position, TriggerSource source, int sourceId, DropType sourceType = DropType.None)
        {
            BlockModel block = GetBlock(position);
            if (block != null)
            {
                if (block.CheckTriggerSource(source, sourceId, sourceType))
                {
                    // Per-block cooldown: with triggerDelay 0.5 and the last hit at 10.0 s, a hit
                    // at 10.25 s is denied and one at 10.5 s goes through. Denied hits do not move
                    // lastHitTime.
                    if (Time.timeSinceLevelLoad - block.lastHitTime < block.triggerDelay)
                    {
                        return TriggerResult.Deny;
                    }
                    block.lastHitTime = Time.timeSinceLevelLoad;

                    // Only the hit that takes durability from 1 to 0 destroys the block; any other
                    // value just decrements and plays the decrease animation.
                    if (block.durability == 1)
                    {
                        block.durability--;

                        // locks for board adaptation
                        foreach (SquarePosition pos in block.templatePositions)
                        {
                            // Each covered square gets a lock labelled "<pos> BlockRemove". It
                            // holds until the first AnimateDestroy callback releases the same
                            // labels and runs gravity on those squares.
                            BoardManager.Instance.LockSquare(pos, pos.ToString() + " BlockRemove");
                        }

                        // fast obstacle remove
                        foreach (SquarePosition pos in block.templatePositions)
                        {
                            // The placeholder obstacles go at once, while the block's view is
                            // despawned only in the second animation callback.
                            ObstacleManager.Instance.RemoveObstacle(pos);
                        }

                        blockControllers[block.mainPosition].AnimateDecrease(sourceType);
                        // The first callback unlocks the squares and checks gravity; the second
                        // clears and despawns the controller and removes its entry. Both read the
                        // controller through mainPosition, so that entry must still exist when
                        // they run.
                        blockControllers[block.mainPosition].AnimateDestroy(
                            () =>
                            {
                                // locks for board adaptation
                                foreach (SquarePosition pos in block.templatePositions)
                                {
                                    BoardManager.Instance.UnlockSquare(pos, pos.ToString() + " BlockRemove");
                                }
                                GravityManager.Instance.CheckSquareGravities(block.templatePositions);
                            },
                            () =>
                            {
                                // slow remove
                                blockControllers[block.mainPosition].Clear();
                                TrashMan.despawn(blockControllers[block.mainPosition].gameObject);
                                blockControllers.Remove(block.mainPosition);
                            }
                        );

                        // Model entries are removed right after the animation is started, so
                        // GetBlock returns null for these squares while the view is still
                        // animating.
                        foreach (SquarePosition pos in block.templatePositions)
                        {
                            blockModels.Remove(pos);
                        }

                        // Gnome views, garland borders, containers, the obstacles in them and the
                        // ice are each refreshed for every square the block covered.
                        foreach (SquarePosition pos in block.templatePositions)
                        {
                            GnomeManager.Instance.CheckGnomeView(pos);
                        }

                        foreach (SquarePosition pos in block.templatePositions)
                        {
                            ObstacleManager.Instance.garlandBorderController.UpdateBordersAt(pos);
                        }

                        foreach (SquarePosition pos in block.templatePositions)
                        {
                            ContainerController containerController = ContainerManager.Instance.GetContainerController(pos);
                            if (containerController != null)
                            {
                                ContainerManager.Instance.GetContainerController(pos).gameObject.SetActive(true);

                                // Each obstacle controller in the container redraws its view,
                                // since it was hidden along with the container.
                                if (containerController.containerModel != null && containerController.containerModel.HasObstacle())
                                {
                                    foreach (ObstacleModel obstacleModel in containerController.containerModel.obstacles)
                                    {
                                        containerController.obstacleControllers[obstacleModel].UpdateView();
                                    }
                                }
                            }

                            GnomeManager.Instance.ShowIce(pos);
                        }
                    }
                    else
                    {
                        block.durability--;
                        blockControllers[block.mainPosition].AnimateDecrease(sourceType);
                    }

                    return TriggerResult.Hit;
                }
                return TriggerResult.Deny;
            }

            return TriggerResult.Pass;
        }

        /// <summary>
        /// Returns null for a type with no prefab, including BlockType.None.
        /// </summary>
        public GameObject GetBlockPrefab(BlockType blockType)
        {
            switch (blockType)
            {
                case BlockType.CupcakeBlock:
                    return cupcakeBlockPrefab;
                case BlockType.SmoothieBlock:
                    return smoothieBlockPrefab;
                case BlockType.TableClothBlock:
                    return tableClothBlockPrefab;
                case BlockType.PieBlock:
                    return pieBlockPrefab;
            }

            return null;
        }

        public TargetType GetTargetTypeForBlock(BlockType blockType)
        {
            switch (blockType)
            {
                case BlockType.CupcakeBlock:
                    return TargetType.Cupcake;
                case BlockType.SmoothieBlock:
                    return TargetType.Smoothie;
                case BlockType.TableClothBlock:
                    return TargetType.None;
                case BlockType.PieBlock:
                    return TargetType.Pie;
            }

            return TargetType.None;
        }

        /// <summary>
        /// A block counts as a target only when its target type is in the level's targets and
        /// TargetManager can still add to it; table cloth and pie blocks never count.
        /// </summary>
        public bool IsTarget(BlockType blockType)
        {
            switch (blockType)
            {
                case BlockType.CupcakeBlock:
                    return TargetManager.Instance.IsTarget(TargetType.Cupcake) && TargetManager.Instance.CanAdd(TargetType.Cupcake);
                case BlockType.SmoothieBlock:
                    return TargetManager.Instance.IsTarget(TargetType.Smoothie) && TargetManager.Instance.CanAdd(TargetType.Smoothie);
                case BlockType.TableClothBlock:
                    return false;
                case BlockType.PieBlock:
                    return false;
            }

            return false;
        }

        /// <summary>
        /// Collects each distinct block model once, since a model is stored under every square it
        /// covers.
        /// </summary>
        public HashSet<BlockModel> GetBlocks(BlockType blockType)
        {
            HashSet<BlockModel> blocks = new HashSet<BlockModel>();

            foreach (BlockModel block in blockModels.Values)
            {
                if (!blocks.Contains(block))
                {
                    blocks.Add(block);
                }
            }

            return blocks;
        }

        public void Clear()
        {
            foreach (BlockController blockController in blockControllers.Values)
            {
                TrashMan.despawn(blockController.gameObject);
            }

            blockModels.Clear();
            blockControllers.Clear();
        }
    }
}
