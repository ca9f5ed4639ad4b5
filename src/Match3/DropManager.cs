/*
 * Creates, merges and destroys drops inside board containers. Creating a drop builds or reuses the
 * square's container model, sets its drop model and LimitManager counter, then spawns a pooled
 * drop object under the container's content root. The destroy paths read what they need from the
 * model, start an animation, notify neighbours through TriggerRouter and detach the model with
 * ContainerManager.RemoveContainerAt; the despawn through DestroyContainerOf waits for the
 * animation's final callback. The batch methods count callbacks per position and fire their own
 * once the count reaches the list size.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Match3
{
    /// <summary>
    /// Scene singleton set in Awake; holds the prefab for each drop type.
    /// </summary>
    public class DropManager : MonoBehaviour
    {
        public static DropManager Instance;

        [Header("Tween Sprites")]
        public Sprite almondTweenSprite;
        public Sprite iceCreamTweenSprite;
        public Sprite iceCreamSpecialTweenSprite;

        [Header("Prefabs")]
        public GameObject almondPrefab;

        public GameObject dropBombPrefab;
        public GameObject dropFireworkPrefab;
        public GameObject dropRainbowPrefab;
        public GameObject dropPlanePrefab;
        public GameObject dropDoublePlanePrefab;
        public GameObject dropColorPrefab;

        public GameObject cookieAnimalPrefab;

        private void Awake()
        {
            Instance = this;
        }

        /// <summary>
        /// Spawns drop objects for every square of a freshly built level; squares without a drop
        /// are skipped inside CreateDropObjectFromModel.
        /// </summary>
        public void InitLevel(LevelModel levelModel)
        {
            foreach (var square in levelModel.squares.Values)
            {
                CreateDropObjectFromModel(square.pos);
            }
        }

        /// <summary>
        /// DropType.None is ignored; otherwise the model is built before the object, since the
        /// object step reads the model from the square.
        /// </summary>
        public void CreateDrop(SquarePosition position, DropType dropType, bool isStable)
        {
            if (dropType == DropType.None)
            {
                return;
            }
            CreateDropModel(BoardManager.Instance.GetSquare(position), dropType, isStable);
            CreateDropObjectFromModel(position);
        }

        public void CreateDropModel(SquareModel square, DropType dropType, bool isStable)
        {
            if (dropType == DropType.None)
            {
                return;
            }
            // A container model is made only for an empty square; an existing container is reused
            // and its drop replaced.
            if (square.IsEmpty())
            {
                ContainerManager.Instance.CreateContainerModel(square);
            }
            square.container.stable = isStable;
            // RandomColor picks a type and, if that would form a match on the starting board,
            // retries with the set GetSubDropSet returns for the rejected type, until no match
            // forms or no types are left. When the set runs out, the last drop tried stays on the
            // square.
            if (dropType == DropType.RandomColor)
            {
                DropSetModel tempSet = ServiceProvider.Instance.LevelManager.currentDropSetModel;

                while (tempSet.dropTypes.Count > 0)
                {
                    DropType type = tempSet.GetRandomDropType(false);
                    square.container.drop = DropModelFactory.Create(type);

                    if (!MatchManager.Instance.CheckInitialBoardMatches(square.pos))
                    {
                        break;
                    }

                    tempSet = tempSet.GetSubDropSet(type);
                }
            }
            else
            {
                square.container.drop = DropModelFactory.Create(dropType);
            }
            // The counter gets the final type; for RandomColor that is the type picked above.
            LimitManager.Instance.AddToCounter(square, square.container.drop.type);
        }

        /// <summary>
        /// Only squares with a drop get objects here. The container object is spawned if needed,
        /// then the prefab for the drop type is parented under the content root; the container
        /// controller is then given the model and the new drop controller, and its views are reset
        /// and refreshed.
        /// </summary>
        public void CreateDropObjectFromModel(SquarePosition position)
        {
            SquareModel squareModel = BoardManager.Instance.GetSquare(position);

            if (squareModel.HasDrop())
            {
                ContainerManager.Instance.CreateContainerObjFromModel(squareModel);

                Transform parent = ContainerManager.Instance.GetContainerContentRoot(squareModel).transform;
                // Spawned at the root's world position and then zeroed locally, so the drop sits
                // at the container's centre once reparented.
                var dropObject = TrashMan.spawn(GetDropPrefab(squareModel.container.drop.type), parent.position, Quaternion.identity);
                dropObject.transform.SetParent(parent);
                dropObject.transform.localPosition = Vector3.zero;

                DropController dc = dropObject.GetComponent<DropController>();
                dc.SetDrop(squareModel.container.drop);

                ContainerManager.Instance.GetContainerController(squareModel).SetModel(squareModel.container);
                ContainerManager.Instance.GetContainerController(squareModel).dropController = dropObject.GetComponent<DropController>();
                ContainerManager.Instance.GetContainerController(squareModel).dropController.view.ResetSpriteRotations();
                ContainerManager.Instance.GetContainerController(squareModel).containerView.UpdateView();
            }
        }

        /// <summary>
        /// Replaces the drop the square shows with a stable power-up that cannot be matched yet.
        /// The square stays locked under a key from its position plus "PowerUpSpawn" until the
        /// spawn animation's first callback, which also calls nearEnd; onComplete runs at the
        /// animation's end.
        /// </summary>
        public void CreatePowerUp(SquarePosition position, DropType dropType, bool isFast, System.Action nearEnd, System.Action onComplete)
        {
            SquarePosition target = position;
            SquareModel square = BoardManager.Instance.GetSquare(position);

            // Only the drop object is despawned; the container object stays registered, so
            // CreateDrop reuses the container model, overwrites its drop and spawns just a new
            // drop object.
            if (square.HasDrop())
            {
                DestroyDropObj(square);
            }

            CreateDrop(position, dropType, true);
            square.container.drop.isMatchable = false;
            BoardManager.Instance.LockSquare(position, target.ToString() + "PowerUpSpawn");

            ContainerManager.Instance.GetContainerController(square).AnimateSpawnPowerUp(position, isFast, () =>
            {
                BoardManager.Instance.UnlockSquare(position, target.ToString() + "PowerUpSpawn");
                nearEnd();
            },
            () =>
            {
                onComplete();
            });
        }

        /// <summary>
        /// Starts the destroy animation and, when triggerAround is true, notifies neighbours with
        /// the drop's type. A square with an obstacle keeps its container and guid stays -1, the
        /// value RemoveContainerAt uses when nothing is removed; otherwise the model is detached
        /// here and the object despawned after the animation's final callback.
        /// </summary>
        public void RemoveDrop(SquarePosition position, System.Action nearEnd, System.Action onComplete, bool triggerAround = true)
        {
            if (ContainerManager.Instance.HasContainerAt(position))
            {
                SquareModel square = BoardManager.Instance.GetSquare(position);
                int guid = -1;

                var controller = ContainerManager.Instance.GetContainerController(square);
                // The callbacks capture the variable guid, not its current value, so when the
                // animation completes after this method returns they see the guid assigned below.
                controller.AnimateDestroy(() =>
                {
                    nearEnd();
                },
                () =>
                {
                    onComplete();
                    ContainerManager.Instance.DestroyContainerOf(guid);
                });

                // Reads square.container before RemoveContainerAt nulls it below; swapping these
                // steps would lose the drop type.
                if (triggerAround)
                {
                    TriggerRouter.TriggerAround(position, TriggerSource.DropDestroy, square.container.drop.type);
                }

                if (!square.HasObstacle())
                {
                    guid = ContainerManager.Instance.RemoveContainerAt(square);
                }
            }
        }

        public void RemoveDrops(List<SquarePosition> positions, System.Action nearEnd, System.Action onComplete)
        {
            int completeCount = 0;
            int nearEndCount = 0;
            // Target counts every position; those without a container count as done right away,
            // and an empty list fires nearEnd and onComplete at once.
            int targetCount = positions.Count;
            if (targetCount == 0)
            {
                nearEnd();
                onComplete();
                return;
            }

            // Shared counters let each RemoveDrop report once per stage; the batch callbacks run
            // only on the last report of each stage.
            System.Action countNearEnd = () =>
            {
                nearEndCount++;
                if (nearEndCount == targetCount)
                {
                    nearEnd();
                }
            };
            System.Action countComplete = () =>
            {
                completeCount++;
                if (completeCount == targetCount)
                {
                    onComplete();
                }
            };

            foreach (var position in positions)
            {
                if (ContainerManager.Instance.HasContainerAt(position))
                {
                    RemoveDrop(position, countNearEnd, countComplete, true);
                }
                else
                {
                    countNearEnd();
                    countComplete();
                }
            }
        }

        /// <summary>
        /// Despawns only the drop object and clears the controller's reference to it; the models
        /// are left unchanged.
        /// </summary>
        private void DestroyDropObj(SquareModel square)
        {
            ContainerController containerController = ContainerManager.Instance.GetContainerController(square);

            if (containerController.dropController != null)
            {
                containerController.dropController.Clear();
                TrashMan.despawn(containerController.dropController.gameObject);
                containerController.dropController = null;
            }
        }

        /// <summary>
        /// Animates the drop at from toward to, animates the from square's view and notifies
        /// neighbours. Without an obstacle the drop model is cleared and the container detached,
        /// and DestroyContainerOf runs before onComplete once the animation ends.
        /// </summary>
        public void MergeDrop(SquarePosition from, SquarePosition to, System.Action onComplete)
        {
            if (ContainerManager.Instance.HasContainerAt(from))
            {
                SquareModel square = BoardManager.Instance.GetSquare(from);
                int guid = -1;

                var controller = ContainerManager.Instance.GetContainerController(square);
                controller.AnimateCreatePowerUp(from, to, () =>
                {
                    ContainerManager.Instance.DestroyContainerOf(guid);
                    onComplete();
                });

                BoardManager.Instance.AnimateSquareView(from);
                TriggerRouter.TriggerAround(from, TriggerSource.DropDestroy, square.container.drop.type);

                if (!square.HasObstacle())
                {
                    square.container.drop = null;
                    guid = ContainerManager.Instance.RemoveContainerAt(square);
                }
            }
        }

        public void MergeDrops(List<SquarePosition> fromPositions, SquarePosition to, System.Action onComplete)
        {
            int completeCount = 0;
            // Positions without a container count as done right away, so the total still reaches
            // the list size; if none have one, onComplete fires at once.
            int targetCount = fromPositions.Count;

            foreach (var fromPosition in fromPositions)
            {
                if (ContainerManager.Instance.HasContainerAt(fromPosition))
                {
                    MergeDrop(fromPosition, to, () =>
                    {
                        completeCount++;
                        if (completeCount == targetCount)
                        {
                            onComplete();
                        }
                    });
                }
                else
                {
                    completeCount++;
                }
            }
            // Fires at once when no position had a container, e.g. two such positions give
            // completeCount 2 of 2.
            if (completeCount == targetCount)
            {
                onComplete();
            }
        }

        /// <summary>
        /// Unlike RemoveDrop, detaches the container even when the square has an obstacle, and a
        /// position with no container fires both callbacks at once.
        /// </summary>
        public void DestroyDropByPowerUp(SquarePosition position, System.Action nearEnd, System.Action onComplete)
        {
            if (ContainerManager.Instance.HasContainerAt(position))
            {
                SquareModel square = BoardManager.Instance.GetSquare(position);
                int guid = -1;

                var controller = ContainerManager.Instance.GetContainerController(square);
                controller.AnimatePowerUpDestroy(() =>
                {
                    nearEnd();
                },
                () =>
                {
                    ContainerManager.Instance.DestroyContainerOf(guid);
                    onComplete();
                });

                TriggerRouter.TriggerAround(position, TriggerSource.DropDestroy, square.container.drop.type);

                // Detached after TriggerAround so the neighbour call can still read the drop's
                // type from the model.
                guid = ContainerManager.Instance.RemoveContainerAt(square);
            }
            else
            {
                nearEnd();
                onComplete();
            }
        }

        /// <summary>
        /// Same order as DestroyDropByPowerUp, with the rainbow destroy animation.
        /// </summary>
        public void DestroyDropByRainbow(SquarePosition position, System.Action nearEnd, System.Action onComplete)
        {
            if (ContainerManager.Instance.HasContainerAt(position))
            {
                SquareModel square = BoardManager.Instance.GetSquare(position);
                int guid = -1;

                var controller = ContainerManager.Instance.GetContainerController(square);
                controller.AnimateRainbowDestroy(() =>
                {
                    nearEnd();
                },
                () =>
                {
                    ContainerManager.Instance.DestroyContainerOf(guid);
                    onComplete();
                });

                TriggerRouter.TriggerAround(position, TriggerSource.DropDestroy, square.container.drop.type);

                guid = ContainerManager.Instance.RemoveContainerAt(square);
            }
            else
            {
                nearEnd();
                onComplete();
            }
        }

        /// <summary>
        /// Takes the controller and drop type before RemoveContainerAt nulls the square's
        /// container, then picks the animation: when TargetManager.CanAdd is false for the type,
        /// the firework animation plays using the column and row offsets, otherwise
        /// ImmediateDestroy runs. Either way the object is despawned after the final callback, and
        /// neighbours are notified with the saved type. The square must hold a registered container
        /// with a drop.
        /// </summary>
        public void DestroyDropByFirework(SquareModel squareModelToRemove, int diffCol, int diffRow, System.Action nearEnd, System.Action onComplete)
        {
            SquarePosition position = squareModelToRemove.pos;
            ContainerController containerController = ContainerManager.Instance.GetContainerController(squareModelToRemove);
            DropType dropType = squareModelToRemove.container.drop.type;
            int guid = ContainerManager.Instance.RemoveContainerAt(squareModelToRemove);

            if (!TargetManager.Instance.CanAdd(dropType))
            {
                containerController.dropController.AnimateFireworkDestroy(diffCol, diffRow, () =>
                {
                    nearEnd();
                },
                () =>
                {
                    ContainerManager.Instance.DestroyContainerOf(guid);
                    onComplete();
                });
            }
            else
            {
                containerController.dropController.ImmediateDestroy(() =>
                {
                    nearEnd();
                },
                () =>
                {
                    ContainerManager.Instance.DestroyContainerOf(guid);
                    onComplete();
                });
            }

            TriggerRouter.TriggerAround(position, TriggerSource.DropDestroy, dropType);
        }

        /// <summary>
        /// Same pattern as DestroyDropByFirework, passing the bomb stage and both positions to the
        /// staged animation.
        /// </summary>
        public void DestroyDropByBomb(int stage, SquarePosition bombPosition, SquarePosition position, System.Action nearEnd, System.Action onComplete)
        {
            SquareModel squareModel = BoardManager.Instance.GetSquare(position);
            ContainerController containerController = ContainerManager.Instance.GetContainerController(squareModel);
            DropType dropType = squareModel.container.drop.type;
            int guid = ContainerManager.Instance.RemoveContainerAt(squareModel);

            if (!TargetManager.Instance.CanAdd(dropType))
            {
                containerController.dropController.AnimateBombStageDestroy(stage, true, bombPosition, position, () =>
                {
                    nearEnd();
                },
                () =>
                {
                    ContainerManager.Instance.DestroyContainerOf(guid);
                    onComplete();
                });
            }
            else
            {
                containerController.dropController.ImmediateDestroy(() =>
                {
                    nearEnd();
                },
                () =>
                {
                    ContainerManager.Instance.DestroyContainerOf(guid);
                    onComplete();
                });
            }

            TriggerRouter.TriggerAround(position, TriggerSource.DropDestroy, dropType);
        }

        /// <summary>
        /// Same pattern as DestroyDropByFirework, passing the combo position and this position to
        /// the rainbow-rainbow animation.
        /// </summary>
        public void DestroyDropByRainbowRainbow(SquarePosition comboPosition, SquarePosition position, System.Action nearEnd, System.Action onComplete)
        {
            SquareModel squareModel = BoardManager.Instance.GetSquare(position);
            ContainerController containerController = ContainerManager.Instance.GetContainerController(squareModel);
            DropType dropType = squareModel.container.drop.type;
            int guid = ContainerManager.Instance.RemoveContainerAt(squareModel);

            if (!TargetManager.Instance.CanAdd(dropType))
            {
                containerController.dropController.AnimateRainbowRainbowDestroy(comboPosition, position, () =>
                {
                    nearEnd();
                },
                () =>
                {
                    ContainerManager.Instance.DestroyContainerOf(guid);
                    onComplete();
                });
            }
            else
            {
                containerController.dropController.ImmediateDestroy(() =>
                {
                    nearEnd();
                },
                () =>
                {
                    ContainerManager.Instance.DestroyContainerOf(guid);
                    onComplete();
                });
            }

            TriggerRouter.TriggerAround(position, TriggerSource.DropDestroy, dropType);
        }

        /// <summary>
        /// Passes the almond object to onStartTween when its tween begins and, unlike the other
        /// destroy paths, notifies no neighbours.
        /// </summary>
        public void DestroyAlmond(SquarePosition position, System.Action nearEnd, System.Action<GameObject> onStartTween, System.Action onComplete)
        {
            if (ContainerManager.Instance.HasContainerAt(position))
            {
                SquareModel square = BoardManager.Instance.GetSquare(position);
                int guid = -1;

                var controller = ContainerManager.Instance.GetContainerController(square);
                controller.AnimateAlmondDestroy(() =>
                {
                    nearEnd();
                },
                (almondObj) =>
                {
                    onStartTween(almondObj);
                },
                () =>
                {
                    ContainerManager.Instance.DestroyContainerOf(guid);
                    onComplete();
                });

                guid = ContainerManager.Instance.RemoveContainerAt(square);
            }
            else
            {
                nearEnd();
                onComplete();
            }
        }

        /// <summary>
        /// Only CookieAnimal1 counts as a cookie.
        /// </summary>
        public bool IsCookie(DropType type)
        {
            return type == DropType.CookieAnimal1;
        }

        /// <summary>
        /// Maps each drop type to its prefab; both firework directions share one prefab, and a type
        /// not listed, such as None or RandomColor, gets null.
        /// </summary>
        public GameObject GetDropPrefab(DropType dropType)
        {
            switch (dropType)
            {
                case DropType.Color1:
                case DropType.Color2:
                case DropType.Color3:
                case DropType.Color4:
                case DropType.Color5:
                case DropType.Color6:
                    return Instance.dropColorPrefab;
                case DropType.CookieAnimal1:
                    return Instance.cookieAnimalPrefab;
                case DropType.Bomb:
                    return Instance.dropBombPrefab;
                case DropType.FireworkHorizontal:
                    return Instance.dropFireworkPrefab;
                case DropType.FireworkVertical:
                    return Instance.dropFireworkPrefab;
                case DropType.Rainbow:
                    return Instance.dropRainbowPrefab;
                case DropType.Plane:
                    // The plane prefab is chosen at spawn time, so the double-plane booster
                    // affects only planes spawned while it is active.
                    if (BoosterManager.Instance.IsDoublePlaneActive())
                    {
                        return Instance.dropDoublePlanePrefab;
                    }
                    else
                    {
                        return Instance.dropPlanePrefab;
                    }
                case DropType.Almond:
                    return Instance.almondPrefab;
            }

            return null;
        }
    }
}
