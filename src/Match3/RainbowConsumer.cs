/*
 * Runs the rainbow power-up and its rainbow-rainbow and rainbow-hammer combos: it picks target
 * squares, locks them, plays trail animations, then destroys, converts or triggers what sits on
 * each target. When there are targets, each consume method locks user actions, disables spawners
 * and gravity, and registers an animation key with AnimationTracker. The same method restores all
 * of that in a delayed DOTween sequence after the last target is handled.
 * GetRainbowTriggerPositions picks targets by drop type for the single rainbow and the hammer, and
 * GetRainbowComboTriggerPositions returns board squares for the rainbow-rainbow wave. The shared
 * rainbowComboActive flag makes ConsumeRainbow skip its own targets while a rainbow-rainbow wave
 * is running.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

namespace Match3
{
    public class RainbowConsumer : IPowerUpConsumer
    {
        /// <summary>
        /// Set at the start of ConsumeRainbowRainbow and cleared 0.5 s after its last wave target
        /// fires; while true, ConsumeRainbow empties its target list and waits only 0.1 s.
        /// </summary>
        private bool rainbowComboActive;

        /// <summary>
        /// Targets are drops of selectedType or, failing that, the most common eligible type
        /// (discardTargets and includeObstacles both true); secondaryPosition is triggered only
        /// when selectedType is a power-up type.
        /// </summary>
        public void ConsumeRainbow(SquarePosition position, SquarePosition secondaryPosition, DropType selectedType)
        {
            var positionsToRemove = GetRainbowTriggerPositions(selectedType, true, true);
            
            // On a completed board or during a rainbow-rainbow wave the target list is emptied, so
            // the rainbow only animates and triggers its own square.
            if (StateManager.Instance.state == BoardState.Complete || rainbowComboActive)
            {
                positionsToRemove.Clear();
            }
            
            // This id tags every lock made here, and each UnlockSquare below passes the same id to
            // release it.
            var id = position + "ConsumeRainbow";
            BoardManager.Instance.LockSquares(positionsToRemove, id);
            
            var key = AnimationTracker.Instance.RegisterAnimation(position + " Rainbow ");
            
            // Global locks are taken only when something will be removed; the release in the trail
            // branch sits under the same count check, so a lock is always paired with its release.
            if (positionsToRemove.Count > 0)
            {
                StateManager.Instance.LockUserActions();
                SpawnManager.Instance.DisableAllSpawners();
                GravityManager.Instance.DisableGravity();
            }

            // 3 s with targets, 1.5 s with none, 0.1 s during a combo; for example, an active
            // combo clears the list, the count becomes 0, and the delay is 0.1 s.
            var delay = 3f;

            if (positionsToRemove.Count == 0)
            {
                delay = rainbowComboActive ? 0.1f : 1.5f;
            }
            
            // AnimateRainbow receives the delay and three callbacks: the first resolves the
            // targets, the second re-checks gravity at the rainbow square only when there were no
            // targets, and the third does nothing.
            PowerUpManager.Instance.powerUpAnimationHelper.AnimateRainbow(position, delay, () =>
            {
                if (positionsToRemove.Count > 0)
                {
                    // Trails may land in any order, so each landed target is collected here and
                    // only the trail that brings the count up to the total starts resolution.
                    var finishedTrails = new List<SquareModel>();
                    
                    foreach (var positionToRemove in positionsToRemove)
                    {
                        PowerUpManager.Instance.powerUpAnimationHelper.AnimateRainbowTrail(position, positionToRemove,
                            () =>
                            {
                                CarpetManager.Instance.TryCreateCarpet(position, positionToRemove);
                                
                                var targetModel = BoardManager.Instance.GetSquare(positionToRemove);
                                
                                // With a power-up as the selected type, each target holding a drop
                                // and no obstacle is first stripped of its container and then
                                // given a new drop of that power-up type, which the later pass
                                // fires.
                                if (PowerUpManager.Instance.IsPowerUp(selectedType) && targetModel.HasDrop() && !targetModel.HasObstacle())
                                {
                                    if (ContainerManager.Instance.HasContainerAt(positionToRemove))
                                    {
                                        ContainerManager.Instance.DestroyContainerOf(
                                            ContainerManager.Instance.RemoveContainerAt(targetModel));
                                    }
                                    
                                    if (selectedType == DropType.FireworkHorizontal || selectedType == DropType.FireworkVertical)
                                    {
                                        // Random.Range with integer bounds excludes the upper
                                        // bound, so it returns 0 or 1 and each firework target
                                        // gets horizontal or vertical orientation at even odds.
                                        if (Random.Range(0, 2) == 0)
                                        {
                                            DropManager.Instance.CreateDrop(positionToRemove,
                                                DropType.FireworkHorizontal, true);
                                        }
                                        else
                                        {
                                            DropManager.Instance.CreateDrop(positionToRemove, DropType.FireworkVertical,
                                                true);
                                        }
                                    }
                                    else
                                    {
                                        DropManager.Instance.CreateDrop(positionToRemove, selectedType, true);
                                    }

                                    positionToRemove.squareModel.container.drop.isCreatedByCombo = true;
                                }

                                var targetContainerControl = ContainerManager.Instance.GetContainerController(targetModel);
                                
                                if (targetContainerControl != null && targetContainerControl.dropController != null)
                                {
                                    // The idle destroy animation plays on the target while the
                                    // other trails are still travelling.
                                    targetContainerControl.dropController.AnimateRainbowDestroyIdle();
                                }
                                
                                finishedTrails.Add(targetModel);
                                
                                // The count grows by one per landed trail, so only the last
                                // landing trail runs this block.
                                if (finishedTrails.Count >= positionsToRemove.Count)
                                {
                                    // A 1 s pause after the last trail lands, then every target is
                                    // resolved in sorted order.
                                    DOTween.Sequence().AppendInterval(1f).OnComplete(() =>
                                    {
                                        PlayerControlManager.Instance.OnRainbowAnimationEnd();
                                        
                                        // The order is row descending, then column ascending;
                                        // completeCount follows this order and staggers power-ups
                                        // by 0.1 s each. Non-power-up squares also advance it, so
                                        // power-ups at sorted index 0 and 3 fire at 0 s and 0.3 s.
                                        SortSquarePositions(finishedTrails);

                                        var completeCount = 0;
                                        foreach (var modelToDestroy in finishedTrails)
                                        {
                                            if (modelToDestroy.HasDrop())
                                            {
                                                if (!modelToDestroy.HasObstacle())
                                                {
                                                    if (PowerUpManager.Instance.IsPowerUp(modelToDestroy.pos))
                                                    {
                                                        // The power-up check is repeated after the delay
                                                        // because the square may have changed in the
                                                        // meantime; if it no longer holds a power-up, only
                                                        // its gravity is checked.
                                                        DOTween.Sequence().AppendInterval(completeCount * 0.1f).OnComplete(() =>
                                                        {
                                                            BoardManager.Instance.UnlockSquare(modelToDestroy.pos, id);
                                                            if (PowerUpManager.Instance.IsPowerUp(modelToDestroy.pos))
                                                            {
                                                                PowerUpManager.Instance.UsePowerUp(modelToDestroy.pos);
                                                            }
                                                            else
                                                            {
                                                                GravityManager.Instance.CheckSquareGravity(modelToDestroy.pos);
                                                            }
                                                        });
                                                    }
                                                    else
                                                    {
                                                        BoardManager.Instance.UnlockSquare(modelToDestroy.pos, id);
                                                    
                                                        // The drop type is read before the drop is
                                                        // destroyed, so that the target-tween callback and
                                                        // the neighbour trigger still have it.
                                                        var dropType = modelToDestroy.container.drop.type;
                                                    
                                                        DropManager.Instance.DestroyDropByRainbow(modelToDestroy.pos,
                                                            () => { TargetManager.Instance.CreateDropTween(modelToDestroy.pos, dropType); },
                                                            () => {  });
                                                    
                                                        // The square itself is hit as a rainbow power-up,
                                                        // and its neighbours are hit with the destroyed
                                                        // drop's type.
                                                        TriggerRouter.Trigger(modelToDestroy.pos, TriggerSource.PowerUp, DropType.Rainbow);
                                                        TriggerRouter.TriggerAround(modelToDestroy.pos, TriggerSource.Neighbor, dropType);
                                                    }
                                                }
                                                else if (ObstacleManager.Instance.GetPriorObstacle(modelToDestroy.pos) != null)
                                                {
                                                    BoardManager.Instance.UnlockSquare(modelToDestroy.pos, id);
                                                    // A covered drop is hit only through a prior
                                                    // obstacle; the drop's animation is reset because it
                                                    // was left in the idle destroy state.
                                                    TriggerRouter.Trigger(modelToDestroy.pos, TriggerSource.PowerUp, DropType.Rainbow);

                                                    ContainerManager.Instance.GetContainerController(modelToDestroy.pos).dropController.ResetAnimation();
                                                }
                                                else
                                                {
                                                    // An obstacle with no prior obstacle is only
                                                    // released, and nothing is triggered on it.
                                                    BoardManager.Instance.UnlockSquare(modelToDestroy.pos, id);
                                                }
                                            }
                                            else
                                            {
                                                BoardManager.Instance.UnlockSquare(modelToDestroy.pos, id);
                                            }
                                        
                                            completeCount++;
                                        }

                                        // Once every target is resolved, the rainbow's own square
                                        // and its neighbours are triggered.
                                        TriggerRouter.Trigger(position, TriggerSource.PowerUp, DropType.Rainbow);
                                   
                                        TriggerRouter.TriggerAround(position, TriggerSource.DropDestroy, DropType.Rainbow);
                                   
                                        if (PowerUpManager.Instance.IsPowerUp(selectedType))
                                        {
                                            TriggerRouter.Trigger(secondaryPosition, TriggerSource.PowerUp, DropType.Rainbow);
                                        }
                           
                                        // 0.5 s later the global locks are released and the
                                        // animation key is unregistered, which ends the tracked
                                        // animation.
                                        DOTween.Sequence().AppendInterval(0.5f).OnComplete(() =>
                                        {
                                            if (positionsToRemove.Count > 0)
                                            {                                       
                                                StateManager.Instance.UnlockUserActions();
                                                GravityManager.Instance.EnableGravity();
                                                SpawnManager.Instance.EnableAllSpawners();
                                            }

                                            AnimationTracker.Instance.UnregisterAnimation(key);
                                        });
                                    });
                                }
                            });
                    }
                }
                else
                {
                    if (positionsToRemove.Count > 0)
                    {
                        StateManager.Instance.UnlockUserActions();
                        GravityManager.Instance.EnableGravity();
                        SpawnManager.Instance.EnableAllSpawners();
                    }

                    // With no targets, the rainbow's square and its neighbours are triggered at
                    // once, with no trail phase.
                    TriggerRouter.Trigger(position, TriggerSource.PowerUp, DropType.Rainbow);
                    
                    TriggerRouter.TriggerAround(position, TriggerSource.DropDestroy, DropType.Rainbow);
                   
                    if (PowerUpManager.Instance.IsPowerUp(selectedType))
                    {
                        TriggerRouter.Trigger(secondaryPosition, TriggerSource.PowerUp, DropType.Rainbow);
                    }
                    
                    AnimationTracker.Instance.UnregisterAnimation(key);
                }
            }, () =>
            {
                // Gravity at the rainbow square is checked here only in the no-target case;
                // otherwise gravity stays disabled until the trail branch re-enables it.
                if (positionsToRemove.Count == 0)
                {
                    GravityManager.Instance.CheckSquareGravity(position);
                }
            }, () =>
            {
            });
        }


        /// <summary>
        /// Every valid board square is triggered in a wave that spreads out from secondaryPosition;
        /// comboPosition serves as both the shake id and the origin passed to
        /// TriggerByRainbowRainbow.
        /// </summary>
        public void ConsumeRainbowRainbow(SquarePosition primaryPosition, SquarePosition secondaryPosition, SquarePosition comboPosition)
        {
            var id = comboPosition;
            var positionsToRemove = GetRainbowComboTriggerPositions();
            
            // The flag is raised before anything else, so any ConsumeRainbow started during the
            // wave sees it.
            rainbowComboActive = true;

            StateManager.Instance.LockUserActions();
            SpawnManager.Instance.DisableAllSpawners();
            GravityManager.Instance.DisableGravity();

            // One id is shared by all TriggerByRainbowRainbow calls of this combo.
            var guid = IdGenerator.GetNewId();
            var key = AnimationTracker.Instance.RegisterAnimation(primaryPosition + " RainbowRainbow ");

            var animationComponent = PowerUpManager.Instance.powerUpAnimationHelper.AnimateRainbowRainbow(primaryPosition,
                secondaryPosition, () =>
                {
                    var completeCount = 0;
                    
                    foreach (var positionToRemove in positionsToRemove)
                    {
                        // Each target's delay is its straight-line distance from secondaryPosition
                        // times 0.05 s; a target 3 columns and 4 rows away has distance 5 and
                        // fires at 0.25 s.
                        var distance = Magnitude(positionToRemove.col - secondaryPosition.col,
                            positionToRemove.row - secondaryPosition.row);
                        
                        DOTween.Sequence().AppendInterval(distance * 0.05f).OnComplete(() =>
                        {
                            CarpetManager.Instance.TryCreateCarpet(primaryPosition, positionToRemove);

                            var targetContainerController = ContainerManager.Instance.GetContainerController(positionToRemove);

                            if (targetContainerController != null)
                            {
                                // This stops the shake that ShakeAllClose started on this
                                // container.
                                targetContainerController.CancelRainbowShakeClose(positionToRemove);
                            }

                            PowerUpManager.Instance.TriggerByRainbowRainbow(guid, comboPosition, positionToRemove);

                            // Targets fire on their own timers, so whichever fires when the count
                            // reaches the total releases the locks and clears the combo flag 0.5 s
                            // later.
                            completeCount++;
                            if (completeCount == positionsToRemove.Count)
                            {
                                DOTween.Sequence().AppendInterval(0.5f).OnComplete(() =>
                                {
                                    StateManager.Instance.UnlockUserActions();
                                    GravityManager.Instance.EnableGravity();
                                    SpawnManager.Instance.EnableAllSpawners();
                                    
                                    AnimationTracker.Instance.UnregisterAnimation(key);

                                    rainbowComboActive = false;
                                });
                            }
                        });
                    }

                    // Both rainbow squares are triggered, animated and all walls hit right away,
                    // while the wave is still pending.
                    TriggerRouter.Trigger(primaryPosition, TriggerSource.PowerUp, DropType.Rainbow);
                    TriggerRouter.Trigger(secondaryPosition, TriggerSource.PowerUp, DropType.Rainbow);

                    BoardManager.Instance.AnimateSquareView(primaryPosition);
                    BoardManager.Instance.AnimateSquareView(secondaryPosition);

                    WallManager.Instance.TriggerAllWalls();
                }, () =>
                {
                });
            
            // After a short fixed delay, every container near the two rainbows shakes, using
            // parameters from the combo's animation component.
            DOTween.Sequence().AppendInterval(0.0833333358f).OnComplete(() =>
            {
                var vector = secondaryPosition - primaryPosition;
                // The shake origin is half the offset from primary to secondary; for a primary at
                // (2,3) and a secondary at (4,3) the offset is (2,0) and the origin is (1,0).
                var position = new Vector3(vector.col / 2f, vector.row / 2f);
                    
                PowerUpManager.Instance.ShakeAllClose(id, animationComponent.GetContainerShakeAwayParameters(), position);
            });
        }

        /// <summary>
        /// This is the hammer variant: it passes discardTargets as false, so the fallback type may
        /// be a limited target drop. It uses fast trails, never converts targets into power-ups,
        /// and always locks user actions, spawners and gravity.
        /// </summary>
        public void ConsumeRainbowHammer(SquarePosition position, DropType selectedType)
        {
            var positionsToRemove = GetRainbowTriggerPositions(selectedType, false, true);

            var id = position + "ConsumeRainbowHammer";
            BoardManager.Instance.LockSquares(positionsToRemove, id);
            
            var key = AnimationTracker.Instance.RegisterAnimation(position + " RainbowHammer ");
            
            StateManager.Instance.LockUserActions();
            
            SpawnManager.Instance.DisableAllSpawners();
            
            GravityManager.Instance.DisableGravity();
            
            // Each target gets a fast trail, and the last trail to land schedules resolution 1 s
            // later, as in ConsumeRainbow.
            if (positionsToRemove.Count > 0)
            {
                var finishedTrails = new List<SquareModel>();
                
                foreach (var positionToRemove in positionsToRemove)
                {
                    PowerUpManager.Instance.powerUpAnimationHelper.AnimateRainbowTrailFast(position, positionToRemove,
                        () =>
                        {
                            CarpetManager.Instance.TryCreateCarpet(position, positionToRemove);
                            
                            var targetModel = BoardManager.Instance.GetSquare(positionToRemove);
                            var targetControl = ContainerManager.Instance.GetContainerController(targetModel);
                            
                            if (targetControl != null && targetControl.dropController != null)
                            {
                                targetControl.dropController.AnimateRainbowDestroyIdle();
                            }
                            
                            finishedTrails.Add(targetModel);
                            if (finishedTrails.Count >= positionsToRemove.Count)
                            {
                                DOTween.Sequence().AppendInterval(1f).OnComplete(() =>
                                {
                                    foreach (var modelToDestroy in finishedTrails)
                                    {
                                            // Every square is unlocked first, so a square whose
                                            // obstacle has no priority is still released.
                                            BoardManager.Instance.UnlockSquare(modelToDestroy.pos, id);

                                            // A plain drop is destroyed and triggers its
                                            // neighbours with its type. A covered drop is hit only
                                            // through a prior obstacle, and an empty square is
                                            // only unlocked.
                                            if (modelToDestroy.HasDrop())
                                            {
                                                if (!modelToDestroy.HasObstacle())
                                                {
                                                    var dropType = modelToDestroy.container.drop.type;

                                                    DropManager.Instance.DestroyDropByRainbow(modelToDestroy.pos,
                                                        () =>
                                                        {
                                                            TargetManager.Instance.CreateDropTween(modelToDestroy.pos, dropType);
                                                        },
                                                        () => { });

                                                    TriggerRouter.Trigger(modelToDestroy.pos, TriggerSource.PowerUp, DropType.Rainbow);
                                                    TriggerRouter.TriggerAround(modelToDestroy.pos, TriggerSource.Neighbor,  dropType);
                                                }
                                                else if (ObstacleManager.Instance.GetPriorObstacle(modelToDestroy.pos) != null)
                                                {
                                                    TriggerRouter.Trigger(modelToDestroy.pos, TriggerSource.PowerUp, DropType.Rainbow);
                                                    ContainerManager.Instance.GetContainerController(modelToDestroy.pos).dropController.ResetAnimation();
                                                }
                                            }
                                    }

                                    // Only the hammer's own square is triggered here; unlike
                                    // ConsumeRainbow, its neighbours are not.
                                    TriggerRouter.Trigger(position, TriggerSource.PowerUp, DropType.Rainbow);

                                    DOTween.Sequence().AppendInterval(0.5f).OnComplete(() =>
                                    {
                                        StateManager.Instance.UnlockUserActions();
                                        GravityManager.Instance.EnableGravity();
                                        SpawnManager.Instance.EnableAllSpawners();

                                        AnimationTracker.Instance.UnregisterAnimation(key);
                                    });
                                });

                            }
                        });

                }
            }
            else
            {
                // With no targets, the locks taken above are released at once, the square is
                // triggered, and its gravity is re-checked.
                StateManager.Instance.UnlockUserActions();
                GravityManager.Instance.EnableGravity();
                SpawnManager.Instance.EnableAllSpawners();
                
                TriggerRouter.Trigger(position, TriggerSource.PowerUp, DropType.Rainbow);
               
                GravityManager.Instance.CheckSquareGravity(position);
            }
        }
        
        /// <summary>
        /// The list is sorted in place by row descending, then column ascending; for example
        /// (r2,c5), (r4,c1), (r4,c0) becomes (r4,c0), (r4,c1), (r2,c5).
        /// </summary>
        private void SortSquarePositions(List<SquareModel> positions)
        {
            positions.Sort((p1, p2) =>
            {
                if (p1.pos.row != p2.pos.row)
                {
                    return p2.pos.row.CompareTo(p1.pos.row);
                }
                return p1.pos.col.CompareTo(p2.pos.col);
            });
        }

        /// <summary>
        /// Unlocked, non-empty squares are grouped by drop type, skipping power-ups and cookies. An
        /// obstacle square is kept only when includeObstacles is true and its prior obstacle allows
        /// rainbow selection.
        /// </summary>
        public List<SquarePosition> GetRainbowTriggerPositions(DropType selectedType, bool discardTargets, bool includeObstacles)
        {
            var triggerPositions = new List<SquarePosition>();
            var selectedDropType = selectedType;
            var dropsDict = new Dictionary<DropType, List<SquarePosition>>();
            foreach (SquareModel model in BoardManager.Instance)
            {
                if (BoardManager.Instance.IsLocked(model.pos) || model.IsEmpty()) continue;
                
                // When includeObstacles is false, the || stops evaluation, so GetPriorObstacle is
                // not called.
                if (model.HasObstacle() && (!includeObstacles || !ObstacleManager.Instance.GetPriorObstacle(model.pos).allowRainbowSelection))
                {
                    continue;
                }
                
                if (model.container.drop != null && !PowerUpManager.Instance.IsPowerUp(model.container.drop)
                    && !DropManager.Instance.IsCookie(model.container.drop.type))
                {
                    var dropType = model.container.drop.type;
                    if (!dropsDict.ContainsKey(dropType))
                    {
                        dropsDict.Add(dropType, new List<SquarePosition>());
                    }
                    dropsDict[dropType].Add(model.pos);
                }
            }                
            
            // If selectedType is present on the board, its list is returned as is; otherwise the
            // largest other group is used.
            if (dropsDict.ContainsKey(selectedType))
            {
                triggerPositions = dropsDict[selectedType];
            }
            else
            {
                // count starts at 0, so a type needs at least one square to be chosen; if nothing
                // qualifies, targetType stays None and an empty list is returned, unless None
                // itself was collected.
                var count = 0;
                var targetType = DropType.None;
                foreach (var key in dropsDict.Keys)
                {
                    // With discardTargets set, types that are both limited spawns and level
                    // targets are never chosen as the fallback.
                    if (discardTargets && SpawnManager.Instance.IsLimitedDrop(key) && TargetManager.Instance.IsTarget(key))
                    {
                        continue;
                    }
                    
                    // The strict > keeps the first type found when two types have the same count.
                    if (dropsDict[key].Count > count)
                    {
                        count = dropsDict[key].Count;
                        targetType = key;
                    }
                }

                if (dropsDict.ContainsKey(targetType))
                {
                    triggerPositions = dropsDict[targetType];
                    selectedDropType = targetType;
                }
            }
            
            return triggerPositions;
        }

        /// <summary>
        /// Every square whose type is not None is collected, and then only those that
        /// ValidatePosition accepts and that still have a non-None type are kept.
        /// </summary>
        public List<SquarePosition> GetRainbowComboTriggerPositions()
        {
            var list = new List<SquarePosition>();
            
            foreach (SquareModel model in BoardManager.Instance)
            {
                if (model.type == SquareType.None)
                {
                    continue;
                }
                list.Add(model.pos);
            }

            var newList = new List<SquarePosition>();
            foreach (var position in list)
            {
                if (BoardManager.Instance.ValidatePosition(position))
                {
                    var model = BoardManager.Instance.GetSquare(position);
                    if (model.type == SquareType.None) continue;
                    newList.Add(position);
                }
            }

            return newList;
        }

        public bool IsRainbowComboActive()
        {
            return rainbowComboActive;
        }

        /// <summary>
        /// Euclidean length of a column and row offset: (3,4) gives sqrt(9+16) = 5.
        /// </summary>
        public float Magnitude(int col, int row)
		{
			return Mathf.Sqrt(col * col + row * row);
		}

        public void Clear()
        {

        }
    }
}
