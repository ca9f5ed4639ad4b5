/*
 * Keeps the scene objects for board containers in step with the square models. A container model
 * is created on a square, then a pooled object is spawned through TrashMan at the square's world
 * position and registered under the model's guid. Lookups go from a position through BoardManager
 * to the square, and from there to the registered controller. Removal takes two steps:
 * RemoveContainerAt detaches the model, lowers LimitManager counters and moves the controller to a
 * pending map, and DestroyContainerOf later despawns it, so an animation can keep running on an
 * object whose model is already gone. The swap helpers animate controllers and exchange the two
 * squares' container models.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Match3
{
    /// <summary>
    /// Scene singleton; other managers reach it through Instance, so it is only usable once this
    /// component's Awake has run.
    /// </summary>
    public class ContainerManager : MonoBehaviour
    {
        private static readonly string containerLabel = "Container ";

        public static ContainerManager Instance;

        public GameObject containerPrefab;
        public Transform containersRoot;

        /// <summary>
        /// Controllers whose square still holds their model, keyed by container guid;
        /// CreateContainerObjFromModel checks this map so one model never gets a second object.
        /// </summary>
        Dictionary<int, ContainerController> containers = new Dictionary<int, ContainerController>();
        /// <summary>
        /// Controllers already detached from their square by RemoveContainerAt, waiting for
        /// DestroyContainerOf, which callers run from an animation's final callback.
        /// </summary>
        Dictionary<int, ContainerController> pendingRemovals = new Dictionary<int, ContainerController>();

        private void Awake()
        {
            Instance = this;
        }

        /// <summary>
        /// If the square already holds a container, no new model is made, and an object is spawned
        /// only when that existing model has none registered yet.
        /// </summary>
        public void CreateContainer(SquareModel square)
        {
            CreateContainerModel(square);
            CreateContainerObjFromModel(square);
        }

        public void CreateContainerModel(SquareModel square)
        {
            // Only an empty square gets a model, so an existing container with its drop or
            // obstacles is never replaced here.
            if (square.IsEmpty())
            {
                square.container = new ContainerModel();
            }
        }

        public void CreateContainerObjFromModel(SquareModel square)
        {
            // The guid check lets DropManager call this for every drop it builds without spawning
            // a second object for the same model.
            if (!square.IsEmpty() && !containers.ContainsKey(square.container.guid))
            {
                Vector2 realPosition = BoardManager.Instance.SquarePositionToRealGlobalPosition(square.pos);

                var containerObj = TrashMan.spawn(containerPrefab, realPosition, Quaternion.identity);
                containerObj.transform.SetParent(containersRoot);
                // Names the object after the guid, e.g. guid 17 gives "Container 17".
                containerObj.name = containerLabel + square.container.guid.ToString();

                var ctrl = containerObj.GetComponent<ContainerController>();

                var view = containerObj.GetComponent<ContainerView>();
                // The view is given both the model and the controller before the controller stores
                // its view reference.
                view.SetModel(square.container, ctrl);

                ctrl.containerView = view;

                containers.Add(square.container.guid, containerObj.GetComponent<ContainerController>());
            }
        }

        public GameObject GetContainerObject(SquareModel square)
        {
            // The Dictionary indexer throws KeyNotFoundException when no object is registered for
            // the square's container, so callers check HasContainerAt first.
            return containers[square.container.guid].gameObject;
        }

        public GameObject GetContainerContentRoot(SquareModel square)
        {
            return containers[square.container.guid].contentRoot.gameObject;
        }

        /// <summary>
        /// Returns null for positions BoardManager has no square for and for empty squares; the
        /// overload below also returns null for a model that has no spawned object.
        /// </summary>
        public ContainerController GetContainerController(SquarePosition position)
        {
            SquareModel square = BoardManager.Instance.GetSquare(position);

            if (square != null && !square.IsEmpty())
            {
                return GetContainerController(square);
            }
            else
            {
                return null;
            }
        }

        public ContainerController GetContainerController(SquareModel square)
        {
            if (!square.IsEmpty() && containers.ContainsKey(square.container.guid))
            {
                return containers[square.container.guid];
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// True only when the square exists, holds a container model and that model has a
        /// registered object; a model made by CreateContainerModel alone answers false.
        /// </summary>
        public bool HasContainerAt(SquarePosition position)
        {
            SquareModel square = BoardManager.Instance.GetSquare(position);

            if (square != null && !square.IsEmpty())
            {
                return containers.ContainsKey(square.container.guid);
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Second phase of removal: acts only on guids that RemoveContainerAt moved into
        /// pendingRemovals, so a guid never moved there, or already destroyed, does nothing. The
        /// drop and obstacle objects are cleared and returned to the pool before the container
        /// itself, and their references are nulled so the pooled container starts empty when it is
        /// spawned again.
        /// </summary>
        public void DestroyContainerOf(int guid)
        {
            if (pendingRemovals.ContainsKey(guid))
            {
                ContainerController containerController = pendingRemovals[guid];

                if (containerController.dropController != null)
                {
                    containerController.dropController.Clear();
                    TrashMan.despawn(containerController.dropController.gameObject);
                    containerController.dropController = null;
                }

                foreach (var obstacleController in containerController.obstacleControllers.Values)
                {
                    obstacleController.Clear();
                    TrashMan.despawn(obstacleController.gameObject);
                }
                containerController.obstacleControllers.Clear();

                containerController.Clear();
                containerController.containerModel = null;

                TrashMan.despawn(pendingRemovals[guid].gameObject);

                pendingRemovals.Remove(guid);
            }
        }

        /// <summary>
        /// First phase of removal: returns the container's guid for a later DestroyContainerOf, or
        /// -1 when the square is null or empty. The object moves from the live map to
        /// pendingRemovals, and Dictionary.Add throws if that guid is already pending.
        /// </summary>
        public int RemoveContainerAt(SquareModel square)
        {
            if (square != null && !square.IsEmpty())
            {
                int guid = square.container.guid;

                if (containers.ContainsKey(guid))
                {
                    pendingRemovals.Add(guid, containers[guid]);
                    containers.Remove(guid);
                }

                // The drop and obstacle types are read before square.container is nulled below;
                // after that they could no longer be reached to lower the counters.
                if (square.HasDrop())
                {
                    LimitManager.Instance.DeleteFromCounter(square.container.drop.type);
                }

                if (square.HasObstacle())
                {
                    foreach (var obstacle in square.container.obstacles)
                    {
                        LimitManager.Instance.DeleteFromCounter(obstacle.type);
                    }
                }

                square.container = null;

                return guid;
            }

            return -1;
        }

        /// <summary>
        /// Starts the swap animations and exchanges the squares' container models at once, without
        /// waiting; onComplete fires when the finish count reaches the number of non-empty squares.
        /// The from square must have a registered controller, since its particles start with no
        /// null check.
        /// </summary>
        public void Swap(SquarePosition from, SquarePosition to, Action onComplete)
        {
            SquareModel fromSquareModel = BoardManager.Instance.GetSquare(from);
            SquareModel toSquareModel = BoardManager.Instance.GetSquare(to);

            if (!toSquareModel.IsEmpty())
            {
                GetContainerController(fromSquareModel).AnimateSwapParticles(from, to);
            }
            else
            {
                GetContainerController(fromSquareModel).AnimateSingleSwapParticle(from, to);
            }

            // Example: two filled squares give targetCount 2, so onComplete runs on the second
            // animation callback; one filled square gives 1.
            int completeCount = 0;
            int targetCount = 0;

            if (!fromSquareModel.IsEmpty())
            {
                targetCount++;
            }

            if (!toSquareModel.IsEmpty())
            {
                targetCount++;
            }

            // HasContainerAt is checked before the models are exchanged below, so each controller
            // is still found at its old square.
            if (HasContainerAt(from))
            {
                GetContainerController(fromSquareModel).AnimatePrimarySwap(from, to, () =>
                {
                    completeCount++;
                    if (completeCount == targetCount)
                    {
                        onComplete();
                    }
                });
            }
            if (HasContainerAt(to))
            {
                GetContainerController(toSquareModel).AnimateSecondarySwap(to, from, () =>
                {
                    completeCount++;
                    if (completeCount == targetCount)
                    {
                        onComplete();
                    }
                });
            }

            // The models swap right away, so code reading the board after this call already sees
            // the new layout while the objects are still moving.
            ContainerModel temp = fromSquareModel.container;
            fromSquareModel.container = toSquareModel.container;
            toSquareModel.container = temp;
        }

        /// <summary>
        /// Plays a swap back with the roles reversed: the from controller gets the secondary
        /// animation and the to controller the primary. Both squares stay locked under a key made
        /// from the position's text plus "UndoSwap" until the counted animations finish; the unlock
        /// keys must match the lock keys exactly.
        /// </summary>
        public void UndoSwap(SquarePosition from, SquarePosition to, Action onComplete)
        {
            SquareModel fromSquareModel = BoardManager.Instance.GetSquare(from);
            SquareModel toSquareModel = BoardManager.Instance.GetSquare(to);

            BoardManager.Instance.LockSquare(from, from.ToString() + "UndoSwap");
            BoardManager.Instance.LockSquare(to, to.ToString() + "UndoSwap");

            int completeCount = 0;
            int targetCount = 0;

            if (!fromSquareModel.IsEmpty())
            {
                targetCount++;
            }

            if (!toSquareModel.IsEmpty())
            {
                targetCount++;
            }

            if (HasContainerAt(from))
            {
                GetContainerController(fromSquareModel).AnimateSecondarySwap(from, to, () =>
                {
                    completeCount++;
                    if (completeCount == targetCount)
                    {
                        BoardManager.Instance.UnlockSquare(from, from.ToString() + "UndoSwap");
                        BoardManager.Instance.UnlockSquare(to, to.ToString() + "UndoSwap");
                        onComplete();
                    }
                });
            }
            if (HasContainerAt(to))
            {
                GetContainerController(toSquareModel).AnimatePrimarySwap(to, from, () =>
                {
                    completeCount++;
                    if (completeCount == targetCount)
                    {
                        BoardManager.Instance.UnlockSquare(from, from.ToString() + "UndoSwap");
                        BoardManager.Instance.UnlockSquare(to, to.ToString() + "UndoSwap");
                        onComplete();
                    }
                });
            }

            ContainerModel temp = fromSquareModel.container;
            fromSquareModel.container = toSquareModel.container;
            toSquareModel.container = temp;
        }

        /// <summary>
        /// Animates only the from container onto the other square and leaves both models in place;
        /// both squares stay locked until the primary animation ends.
        /// </summary>
        public void SwapCombo(SquarePosition from, SquarePosition to, Action onComplete)
        {
            SquareModel fromSquareModel = BoardManager.Instance.GetSquare(from);

            BoardManager.Instance.LockSquare(from, from.ToString() + "Swap");
            BoardManager.Instance.LockSquare(to, to.ToString() + "Swap");

            GetContainerController(fromSquareModel).AnimateSingleSwapParticle(from, to);
            GetContainerController(fromSquareModel).AnimatePrimarySwap(from, to, () =>
            {
                BoardManager.Instance.UnlockSquare(from, from.ToString() + "Swap");
                BoardManager.Instance.UnlockSquare(to, to.ToString() + "Swap");
                onComplete();
            });
        }

        /// <summary>
        /// Locks only the from square; its release and onComplete both wait on the rejected-move
        /// animation's callback.
        /// </summary>
        public void SwapUnavailable(SquarePosition from, SquarePosition to, Action onComplete)
        {
            SquareModel fromSquareModel = BoardManager.Instance.GetSquare(from);

            BoardManager.Instance.LockSquare(from, from.ToString() + "SwapUnavailable");
            ContainerController containerController = GetContainerController(fromSquareModel);
            if (containerController != null)
            {
                containerController.AnimateSwapUnavailable(from, to, () =>
                {
                    BoardManager.Instance.UnlockSquare(from, from.ToString() + "SwapUnavailable");
                    onComplete();
                });
            }
        }

        /// <summary>
        /// Runs both removal phases for every square of the current level, then destroys any
        /// objects left under containersRoot with Destroy rather than returning them to the pool,
        /// and empties both maps.
        /// </summary>
        public void Clear()
        {
            if (ServiceProvider.Instance.LevelManager.currentLevel != null)
            {
                foreach (var square in ServiceProvider.Instance.LevelManager.currentLevel.squares.Values)
                {
                    DestroyContainerOf(RemoveContainerAt(square));
                }
            }

            foreach (Transform child in containersRoot)
            {
                Destroy(child.gameObject);
            }

            containers.Clear();
            pendingRemovals.Clear();
        }
    }
}
