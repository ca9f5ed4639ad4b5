/*
 * Performs the edit chosen by the debug action mode when a board square is clicked. The edits are
 * using the hammer boosters, placing power-up drops, replacing the square's contents with an
 * obstacle, adding walls or carpet, or erasing. SetSquare must be called before the first click,
 * because every branch reads the stored model and its position. Most placement branches first
 * remove the square's container, either through ClearSquare, which checks that one exists, or by
 * calling RemoveContainerAt directly. A counter kept by each component cycles the random-drop mode
 * through six drop types.
 */
using UnityEngine;

namespace Match3
{
    public class SquareDebugActionComponent : MonoBehaviour
    {
        private SquareModel model;
        /// <summary>
        /// Counts random-drop clicks on this square only. It grows by one per click and selects the
        /// drop type by modulo.
        /// </summary>
        int randomDropIndex = 0;

        public void SetSquare(SquareModel model)
        {
            this.model = model;
        }
        /// <summary>
        /// Each click tests the mode against the branches in order, and only the first matching
        /// branch runs.
        /// </summary>
        private void OnMouseDown()
        {
            // On success this uses the hammer, calls ToggleHammerColliders(true) and returns; the
            // return keeps the not-usable tween from also playing.
            if (DebugManager.Instance.actionMode == DebugActionMode.Hammer)
            {
                if (BoosterManager.Instance.CanUseHammerOn(model.pos))
                {
                    BoosterManager.Instance.UseHammerOn(model.pos);
                    BoardManager.Instance.ToggleHammerColliders(true);
                    return;
                }
                BoosterManager.Instance.CreateHammerNotUsableTween(model.pos);
            }
            else if (DebugManager.Instance.actionMode == DebugActionMode.RainbowHammer)
            {
                if (BoosterManager.Instance.CanUseRainbowHammerOn(model.pos))
                {
                    BoosterManager.Instance.UseRainbowHammerOn(model.pos);
                    BoardManager.Instance.ToggleHammerColliders(true);
                    return;
                }
                BoosterManager.Instance.CreateRainbowHammerNotUsableTween(model.pos);
            }
            else if (DebugManager.Instance.actionMode == DebugActionMode.Bomb)
            {
                // ClearSquare removes whatever container is present, drop or obstacle, so the new
                // drop replaces the square's previous contents.
                ClearSquare();
                DropManager.Instance.CreateDrop(model.pos, DropType.Bomb, true);
            }
            else if (DebugManager.Instance.actionMode == DebugActionMode.FireworkH)
            {
                ClearSquare();
                DropManager.Instance.CreateDrop(model.pos, DropType.FireworkHorizontal, true);
            }
            else if (DebugManager.Instance.actionMode == DebugActionMode.FireworkV)
            {
                ClearSquare();
                DropManager.Instance.CreateDrop(model.pos, DropType.FireworkVertical, true);
            }
            else if (DebugManager.Instance.actionMode == DebugActionMode.Rainbow)
            {
                ClearSquare();
                DropManager.Instance.CreateDrop(model.pos, DropType.Rainbow, true);
            }
            else if (DebugManager.Instance.actionMode == DebugActionMode.Plane)
            {
                ClearSquare();
                DropManager.Instance.CreateDrop(model.pos, DropType.Plane, true);
            }
            else if (DebugManager.Instance.actionMode == DebugActionMode.RandomDrop)
            {
                ClearSquare();
                // Index 0 gives (DropType)1 and index 5 gives 6; index 6 wraps back to 1. Enum
                // values 1 through 6 therefore cycle in order.
                DropManager.Instance.CreateDrop(model.pos, (DropType)(randomDropIndex % 6 + 1), true);
                randomDropIndex++;
            }
            else if (DebugManager.Instance.actionMode == DebugActionMode.Obstacle)
            {
                // Removes the container only when it holds an obstacle. A container holding just a
                // drop stays in place before the new obstacle is created.
                if (model.HasObstacle())
                {
                    ContainerManager.Instance.DestroyContainerOf(ContainerManager.Instance.RemoveContainerAt(model));
                }

                ObstacleManager.Instance.CreateObstacle(model.pos, ObstacleType.Box4);
            }
            else if (DebugManager.Instance.actionMode == DebugActionMode.BlackBox)
            {
                if (model.HasObstacle())
                {
                    ContainerManager.Instance.DestroyContainerOf(ContainerManager.Instance.RemoveContainerAt(model));
                }

                ObstacleManager.Instance.CreateObstacle(model.pos, ObstacleType.BlackBox4);
            }
            else if (DebugManager.Instance.actionMode == DebugActionMode.IceCube)
            {
                if (model.HasObstacle())
                {
                    ContainerManager.Instance.DestroyContainerOf(ContainerManager.Instance.RemoveContainerAt(model));
                }

                ObstacleManager.Instance.CreateObstacle(model.pos, ObstacleType.IceCube2);
            }
            else if (DebugManager.Instance.actionMode == DebugActionMode.BreadsterDouble)
            {
                // Unlike the obstacle branches above, this removes the container whatever it
                // holds, with no HasObstacle or HasContainerAt check first.
                ContainerManager.Instance.DestroyContainerOf(ContainerManager.Instance.RemoveContainerAt(model));
                ObstacleManager.Instance.CreateObstacle(model.pos, ObstacleType.BreadsterDouble1);
            }
            else if (DebugManager.Instance.actionMode == DebugActionMode.BreadsterSingle)
            {
                ContainerManager.Instance.DestroyContainerOf(ContainerManager.Instance.RemoveContainerAt(model));
                ObstacleManager.Instance.CreateObstacle(model.pos, ObstacleType.BreadsterSingle);
            }
            else if (DebugManager.Instance.actionMode == DebugActionMode.Chain)
            {
                if (model.HasObstacle())
                {
                    ContainerManager.Instance.DestroyContainerOf(ContainerManager.Instance.RemoveContainerAt(model));
                }

                ObstacleManager.Instance.CreateObstacle(model.pos, ObstacleType.Chain2);
            }
            else if (DebugManager.Instance.actionMode == DebugActionMode.Coconut)
            {
                if (model.HasObstacle())
                {
                    ContainerManager.Instance.DestroyContainerOf(ContainerManager.Instance.RemoveContainerAt(model));
                }

                ObstacleManager.Instance.CreateObstacle(model.pos, ObstacleType.Coconut3);
            }
            else if (DebugManager.Instance.actionMode == DebugActionMode.Stone)
            {
                // Stone clears the whole square, drop included, whereas Box, Chain and similar
                // branches only remove a container that holds an obstacle.
                ClearSquare();
                ObstacleManager.Instance.CreateObstacle(model.pos, ObstacleType.Stone3);
            }
            else if (DebugManager.Instance.actionMode == DebugActionMode.Barrel)
            {
                ClearSquare();
                ObstacleManager.Instance.CreateObstacle(model.pos, ObstacleType.Barrel3);
            }
            else if (DebugManager.Instance.actionMode == DebugActionMode.Honey)
            {
                if (model.HasObstacle())
                {
                    ContainerManager.Instance.DestroyContainerOf(ContainerManager.Instance.RemoveContainerAt(model));
                }

                ObstacleManager.Instance.CreateObstacle(model.pos, ObstacleType.Honey6);
            }
            else if (DebugManager.Instance.actionMode == DebugActionMode.Almond)
            {
                // Places the almond drop first and then a Honey1 obstacle on the same square.
                ClearSquare();
                DropManager.Instance.CreateDrop(model.pos, DropType.Almond, true);
                ObstacleManager.Instance.CreateObstacle(model.pos, ObstacleType.Honey1);
            }
            else if (DebugManager.Instance.actionMode == DebugActionMode.Jam)
            {
                ClearSquare();
                ObstacleManager.Instance.CreateObstacle(model.pos, ObstacleType.Jam1);
            }
            else if (DebugManager.Instance.actionMode == DebugActionMode.Carpet)
            {
                // Carpet leaves the square's existing container untouched.
                CarpetManager.Instance.CreateCarpetAt(model.pos);
            }
            else if (DebugManager.Instance.actionMode == DebugActionMode.Garland)
            {
                ClearSquare();
                ObstacleManager.Instance.CreateObstacle(model.pos, ObstacleType.Garland4);
            }
            else if (DebugManager.Instance.actionMode == DebugActionMode.Candle)
            {
                ContainerManager.Instance.DestroyContainerOf(ContainerManager.Instance.RemoveContainerAt(model));
                ObstacleManager.Instance.CreateObstacle(model.pos, ObstacleType.Candle2);
            }
            else if (DebugManager.Instance.actionMode == DebugActionMode.IceCream)
            {
                ContainerManager.Instance.DestroyContainerOf(ContainerManager.Instance.RemoveContainerAt(model));

                ObstacleManager.Instance.CreateObstacle(model.pos, ObstacleType.IceCream2);
            }
            else if (DebugManager.Instance.actionMode == DebugActionMode.IceCreamSpecial)
            {
                ContainerManager.Instance.DestroyContainerOf(ContainerManager.Instance.RemoveContainerAt(model));

                ObstacleManager.Instance.CreateObstacle(model.pos, ObstacleType.IceCreamSpecial2);
            }
            else if (DebugManager.Instance.actionMode == DebugActionMode.WallBottom)
            {
                // Each wall branch calls InjectWallChecker before CreateWall, and the wall side
                // comes from the ObstacleType passed.
                WallManager.Instance.InjectWallChecker();
                WallManager.Instance.CreateWall(model.pos, ObstacleType.WallDown);
            }
            else if (DebugManager.Instance.actionMode == DebugActionMode.WallLeft)
            {
                WallManager.Instance.InjectWallChecker();
                WallManager.Instance.CreateWall(model.pos, ObstacleType.WallLeft);
            }
            else if (DebugManager.Instance.actionMode == DebugActionMode.WallRight)
            {
                WallManager.Instance.InjectWallChecker();
                WallManager.Instance.CreateWall(model.pos, ObstacleType.WallRight);
            }
            else if (DebugManager.Instance.actionMode == DebugActionMode.WallUp)
            {
                WallManager.Instance.InjectWallChecker();
                WallManager.Instance.CreateWall(model.pos, ObstacleType.WallUp);
            }
            else if (DebugManager.Instance.actionMode == DebugActionMode.EraseAll)
            {
                // Removes the container whether it holds a drop, an obstacle or both.
                ContainerManager.Instance.DestroyContainerOf(ContainerManager.Instance.RemoveContainerAt(model));
            }
            else if (DebugManager.Instance.actionMode == DebugActionMode.EraseDrop)
            {
                // Removes only the drop. If there is no obstacle, the whole container goes.
                // Otherwise the drop controller is cleared, despawned and detached, and the
                // obstacle stays.
                if(model.HasDrop())
                {
                    if(!model.HasObstacle())
                    {
                        ClearSquare();
                        // The return skips the controller path below, because that container no
                        // longer exists.
                        return;
                    }

                    ContainerController controller = ContainerManager.Instance.GetContainerController(model);
                    controller.dropController.Clear();
                    // The drop object goes back to the TrashMan pool instead of being destroyed.
                    TrashMan.despawn(controller.dropController.gameObject);
                    // Clears the reference on both the controller and the model so the view and
                    // the model both show no drop.
                    controller.dropController = null;
                    model.container.drop = null;
                }
            }
        }
        /// <summary>
        /// Checks HasContainerAt first, so on an empty square RemoveContainerAt is never called.
        /// </summary>
        private void ClearSquare()
        {
            if (ContainerManager.Instance.HasContainerAt(model.pos))
            {
                ContainerManager.Instance.DestroyContainerOf(ContainerManager.Instance.RemoveContainerAt(model));
            }
        }
    }
}
