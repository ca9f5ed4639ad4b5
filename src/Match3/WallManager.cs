/*
 * Keeps the board's walls, each on the edge between two squares, in three linked structures: a
 * two-way position map of wall models, a model-to-view map of pooled wall objects, and a block
 * checker that answers edge queries. Walls are drawn at the midpoint of their two squares.
 * DecreaseWallBetween removes them one edge at a time, dropping both map entries and the view
 * entry and despawning the view after its destroy animation. The trigger methods sweep fixed edge
 * patterns around a square and return at once while the checker is the null one.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Match3
{
    /// <summary>
    /// Pairs a target type with an amount, and the constructor leaves tableCloth at its default of
    /// false.
    /// </summary>
    public class TargetCommitTuple
    {
        public TargetType type;
        public int amount;
        public bool tableCloth;

        public TargetCommitTuple(TargetType type, int amount)
        {
            this.type = type;
            this.amount = amount;
        }
    }

    public class WallManager : MonoBehaviour
    {
        /// <summary>
        /// Static reference set in Awake; if several instances exist, the last one awakened is the
        /// one used.
        /// </summary>
        public static WallManager Instance;

        public Transform wallTransformRoot;

        public GameObject wallPrefab;
        /// <summary>
        /// Refreshed at both ends of a wall when the wall is created and again when its destroy
        /// animation hits.
        /// </summary>
        public WallConnectorsController wallConnectorsController;

        //Maps wallModel to wallController
        private Dictionary<WallModel, WallController> wallControllers = new Dictionary<WallModel, WallController>();

        //Maps position to wallModel, multiple entries can map to aswall model (mulitcell walls)
        private Dictionary<SquarePosition, Dictionary<SquarePosition, WallModel>> wallModels = new Dictionary<SquarePosition, Dictionary<SquarePosition, WallModel>>();

        //Contains the logic for calculating if there is a wall between two positions that a swap wants to pass
        private IWallBlockChecker wallBlockChecker = new NullWallBlockChecker();       
        

        void Awake()
        {
            Instance = this;
        }

        /// <summary>
        /// Builds a pooled wall view for each wall model in the level's list, in list order.
        /// </summary>
        public void InitLevel(LevelModel levelModel)
        {
            foreach(WallModel wallModel in levelModel.walls)
            {
                CreateWallObjectFromModel(wallModel);
            }
        }

        /// <summary>
        /// Until this runs, queries go through a NullWallBlockChecker and the Trigger*WallPositions
        /// methods return immediately. The new checker is built from wallModels. Clear and the
        /// removal of the last wall switch back to the null checker, and queries stay on it until
        /// this is called again.
        /// </summary>
        public void InjectWallChecker()
        {
            wallBlockChecker = new WallBlockChecker(wallModels);
        }

        /// <summary>
        /// The view is created only when CreateWallModel accepts the edge, so a duplicate edge
        /// produces nothing.
        /// </summary>
        public void CreateWall(SquarePosition position, ObstacleType wallType)
        {
            WallModel wallModel = CreateWallModel(position, wallType);
            if(wallModel != null)
            {
                CreateWallObjectFromModel(wallModel);
            }

        }

        /// <summary>
        /// Builds the model through WallModelFactory and registers it under both end positions, so
        /// it can be found from either side. Returns null, registering nothing, when either
        /// direction of the edge already holds a wall: a stored wall A–B rejects a new B–A. Empty
        /// inner maps for both ends are created first so the duplicate check can index them, and
        /// they remain even when the wall is rejected.
        /// </summary>
        public WallModel CreateWallModel(SquarePosition position, ObstacleType wallType)
        {
            WallModel wallModel = WallModelFactory.Create(wallType, position);

            //Prevent dic key errors
            if(!wallModels.ContainsKey(wallModel.primaryPosition))
            {
                wallModels.Add(wallModel.primaryPosition, new Dictionary<SquarePosition, WallModel>());
            }

            if(!wallModels.ContainsKey(wallModel.secondaryPosition))
            {
                wallModels.Add(wallModel.secondaryPosition, new Dictionary<SquarePosition, WallModel>());
            }

            //Prevent a wall creation if there is already a wall in there
            if (wallModels[wallModel.primaryPosition].ContainsKey(wallModel.secondaryPosition) ||
                wallModels[wallModel.secondaryPosition].ContainsKey(wallModel.primaryPosition))
            {
                return null;
            }

            //Build the wall positions reference map
            wallModels[wallModel.primaryPosition].Add(wallModel.secondaryPosition, wallModel);
            wallModels[wallModel.secondaryPosition].Add(wallModel.primaryPosition, wallModel);

            return wallModel;
        }

        /// <summary>
        /// Spawns the wall view from the pool, binds the model, records it in wallControllers and
        /// refreshes connectors at both ends. Dictionary.Add throws if the same model is passed
        /// twice.
        /// </summary>
        public void CreateWallObjectFromModel(WallModel wallModel)
        {
            //Get the point on the real world space between the two square positions
            Vector3 posOne = (Vector3)BoardManager.Instance.SquarePositionToRealGlobalPosition(wallModel.primaryPosition);
            Vector3 posTwo = (Vector3)BoardManager.Instance.SquarePositionToRealGlobalPosition(wallModel.secondaryPosition);
            // Midpoint of the two square centres: squares at world x 2 and 3 in the same row put
            // the wall at x 2.5.
            Vector3 worldPosition = (posOne + posTwo) / 2;


            //Instantiate the prefab 
            GameObject wallObject = TrashMan.spawn(wallPrefab, worldPosition, Quaternion.identity);
            wallObject.transform.SetParent(wallTransformRoot);
            WallController wallController = wallObject.GetComponent<WallController>();

            //Set the model to the newly created controller
            wallController.SetModel(wallModel);

            //Build the wall model to controller dic map
            wallControllers.Add(wallModel, wallController);

            wallConnectorsController.UpdateConnectorsAt(wallModel.primaryPosition);
            wallConnectorsController.UpdateConnectorsAt(wallModel.secondaryPosition);
        }


        /// <summary>
        /// Delegates to the current checker, which is the null one until InjectWallChecker runs and
        /// again after Clear or after the last wall is removed.
        /// </summary>
        public bool IsWallBlockingBetween(SquarePosition primaryPosition, SquarePosition secondaryPosition)
        {
            return wallBlockChecker.IsWallBlockingBetween(primaryPosition, secondaryPosition);
        }


        /// <summary>
        /// Acts only when the checker reports a wall on the edge. Map and controller entries are
        /// removed right away, so later queries stop seeing the wall while its destroy animation
        /// still plays. Connectors are refreshed at the hit moment, and the pooled view is
        /// despawned when the animation ends.
        /// </summary>
        public void DecreaseWallBetween(SquarePosition primaryPosition, SquarePosition secondaryPosition)
        {
            if (IsWallBlockingBetween(primaryPosition, secondaryPosition))
            {
                WallModel wallModel = GetWallBetween(primaryPosition, secondaryPosition);

                //Remove from model manager and view manager
                wallModels[primaryPosition].Remove(secondaryPosition);
                // Removing the edge from both inner maps keeps each edge present under both of its
                // ends or under neither.
                wallModels[secondaryPosition].Remove(primaryPosition);


                WallController wallController = wallControllers[wallModel];
                wallControllers.Remove(wallModel);

                wallController.AnimateDestroy(
                    /*onHitComplete*/ () => 
                    {
                        wallConnectorsController.UpdateConnectorsAt(primaryPosition);
                        wallConnectorsController.UpdateConnectorsAt(secondaryPosition);
                    },
                    /*onAnimationComplete*/ () =>
                    {
                        //Destroy the view after the animation finishes
                        TrashMan.despawn(wallController.gameObject);
                    });

                // With no walls left, the null checker is restored so the trigger sweeps return
                // early.
                if (wallControllers.Count == 0)
                {
                    wallBlockChecker = new NullWallBlockChecker();
                }
            }
        }

        /// <summary>
        /// DecreaseWallBetween calls this only after IsWallBlockingBetween has returned true for
        /// the same edge.
        /// </summary>
        private WallModel GetWallBetween(SquarePosition primaryPosition, SquarePosition secondaryPosition)
        {
            return wallBlockChecker.GetWallBetween(primaryPosition, secondaryPosition);
        }


        public void TriggerAllWalls()
        {
            // Walls are gathered first because DecreaseWallBetween removes entries from
            // wallControllers, and changing a Dictionary while enumerating its keys throws
            // InvalidOperationException.
            List<WallModel> wallsToRemove= new List<WallModel>();

            foreach (WallModel wallModel in wallControllers.Keys)
            {
                // Only walls whose two positions both pass ValidatePosition are removed.
                if(BoardManager.Instance.ValidatePosition(wallModel.primaryPosition) && BoardManager.Instance.ValidatePosition(wallModel.secondaryPosition))
                    wallsToRemove.Add(wallModel);
            }

            foreach (WallModel wallModel in wallsToRemove)
            {
                DecreaseWallBetween(wallModel.primaryPosition, wallModel.secondaryPosition);
            }
        }

        /// <summary>
        /// Four edges that have self as one end: self to Up, Down, Left and Right.
        /// </summary>
        public void TriggerBaseWallPositions(SquarePosition self)
        {
            //Short circuit the iteration if there is no walls in the level
            if (wallBlockChecker is NullWallBlockChecker)
                return;

            DecreaseWallBetween(self, self + SquarePosition.Up);
            DecreaseWallBetween(self, self + SquarePosition.Down);
            DecreaseWallBetween(self, self + SquarePosition.Left);
            DecreaseWallBetween(self, self + SquarePosition.Right);
        }

        /// <summary>
        /// Eight edges, each pairing a corner offset with the two side offsets its name shares
        /// (TopLeft with Up and Left, and so on). Self is not an end of any of them.
        /// </summary>
        public void TriggerFirstRingWallPositions(SquarePosition self)
        {
            //Short circuit the iteration if there is no walls in the level
            if (wallBlockChecker is NullWallBlockChecker)
                return;

            DecreaseWallBetween(self + SquarePosition.TopLeft, self + SquarePosition.Up);
            DecreaseWallBetween(self + SquarePosition.TopRight, self + SquarePosition.Up);
            DecreaseWallBetween(self + SquarePosition.BottomLeft, self + SquarePosition.Down);
            DecreaseWallBetween(self + SquarePosition.BottomRight, self + SquarePosition.Down);
            DecreaseWallBetween(self + SquarePosition.TopLeft, self + SquarePosition.Left);
            DecreaseWallBetween(self + SquarePosition.BottomLeft, self + SquarePosition.Left);
            DecreaseWallBetween(self + SquarePosition.TopRight, self + SquarePosition.Right);
            DecreaseWallBetween(self + SquarePosition.BottomRight, self + SquarePosition.Right);
        }

        /// <summary>
        /// Twenty edges one step further out than the first ring. Four run straight out from the
        /// side neighbours to two steps away, eight reach those two-step cells from beside them,
        /// and eight lead outward from each corner neighbour. Edges without a wall are skipped by
        /// DecreaseWallBetween's own check.
        /// </summary>
        public void TriggerSecondRingWallPositions(SquarePosition self)
        {
            //Short circuit the iteration if there is no walls in the level
            if (wallBlockChecker is NullWallBlockChecker)
                return;

            DecreaseWallBetween(self + SquarePosition.Up, self + SquarePosition.Up*2);
            DecreaseWallBetween(self + SquarePosition.Down, self + SquarePosition.Down*2);
            DecreaseWallBetween(self + SquarePosition.Left, self + SquarePosition.Left*2);
            DecreaseWallBetween(self + SquarePosition.Right, self + SquarePosition.Right*2);

            DecreaseWallBetween(self + SquarePosition.TopLeft + SquarePosition.Up, self + SquarePosition.Up * 2);
            DecreaseWallBetween(self + SquarePosition.TopRight + SquarePosition.Up, self + SquarePosition.Up * 2);
            DecreaseWallBetween(self + SquarePosition.BottomLeft + SquarePosition.Down, self + SquarePosition.Down * 2);
            DecreaseWallBetween(self + SquarePosition.BottomRight + SquarePosition.Down, self + SquarePosition.Down * 2);

            DecreaseWallBetween(self + SquarePosition.TopLeft + SquarePosition.Left, self + SquarePosition.Left * 2);
            DecreaseWallBetween(self + SquarePosition.BottomLeft + SquarePosition.Left, self + SquarePosition.Left * 2);
            DecreaseWallBetween(self + SquarePosition.TopRight + SquarePosition.Right, self + SquarePosition.Right * 2);
            DecreaseWallBetween(self + SquarePosition.BottomRight + SquarePosition.Right, self + SquarePosition.Right * 2);
        
            //Remaning horizontal and vertical
            DecreaseWallBetween(self + SquarePosition.TopLeft, self + SquarePosition.TopLeft + SquarePosition.Up);
            DecreaseWallBetween(self + SquarePosition.TopRight, self + SquarePosition.TopRight + SquarePosition.Up);
            DecreaseWallBetween(self + SquarePosition.BottomLeft, self + SquarePosition.BottomLeft + SquarePosition.Down);
            DecreaseWallBetween(self + SquarePosition.BottomRight, self + SquarePosition.BottomRight + SquarePosition.Down);

            DecreaseWallBetween(self + SquarePosition.TopLeft, self + SquarePosition.TopLeft + SquarePosition.Left);
            DecreaseWallBetween(self + SquarePosition.BottomLeft, self + SquarePosition.BottomLeft + SquarePosition.Left);

            DecreaseWallBetween(self + SquarePosition.TopRight, self + SquarePosition.TopRight + SquarePosition.Right);
            DecreaseWallBetween(self + SquarePosition.BottomRight, self + SquarePosition.BottomRight + SquarePosition.Right);
        }

        /// <summary>
        /// Twenty-eight edges further out again. These are the straight steps from two to three
        /// away, the edges out of the corner-plus-side cells, the links between the doubled corner
        /// cells and the corner-plus-side cells, and the side edges of the cells three steps away.
        /// </summary>
        public void TriggerThirdRingWallPositions(SquarePosition self)
        {
            //Short circuit the iteration if there is no walls in the level
            if (wallBlockChecker is NullWallBlockChecker)
                return;

            //First Ring of the third circle
            DecreaseWallBetween(self + SquarePosition.Up*2, self + SquarePosition.Up * 3);
            DecreaseWallBetween(self + SquarePosition.Down*2, self + SquarePosition.Down * 3);
            DecreaseWallBetween(self + SquarePosition.Left*2, self + SquarePosition.Left * 3);
            DecreaseWallBetween(self + SquarePosition.Right*2, self + SquarePosition.Right * 3);

            //Second ring of the thrid circle - horizontal and vertical 
            DecreaseWallBetween(self + SquarePosition.TopLeft + SquarePosition.Up, self + SquarePosition.TopLeft + SquarePosition.Up * 2);
            DecreaseWallBetween(self + SquarePosition.TopRight + SquarePosition.Up, self + SquarePosition.TopRight + SquarePosition.Up * 2);
            DecreaseWallBetween(self + SquarePosition.BottomLeft + SquarePosition.Down, self + SquarePosition.BottomLeft + SquarePosition.Down * 2);
            DecreaseWallBetween(self + SquarePosition.BottomRight + SquarePosition.Down, self + SquarePosition.BottomRight + SquarePosition.Down * 2);

            DecreaseWallBetween(self + SquarePosition.TopLeft + SquarePosition.Left, self + SquarePosition.TopLeft + SquarePosition.Left * 2);
            DecreaseWallBetween(self + SquarePosition.TopRight + SquarePosition.Right, self + SquarePosition.TopRight + SquarePosition.Right * 2);
            DecreaseWallBetween(self + SquarePosition.BottomLeft + SquarePosition.Left, self + SquarePosition.BottomLeft + SquarePosition.Left * 2);
            DecreaseWallBetween(self + SquarePosition.BottomRight + SquarePosition.Right, self + SquarePosition.BottomRight + SquarePosition.Right * 2);

            //Second ring of the third circle - the other horizontal and vertical 
            DecreaseWallBetween(self + SquarePosition.TopLeft * 2, self + SquarePosition.TopLeft + SquarePosition.Up);
            DecreaseWallBetween(self + SquarePosition.TopLeft * 2, self + SquarePosition.TopLeft + SquarePosition.Left);
            DecreaseWallBetween(self + SquarePosition.TopRight * 2, self + SquarePosition.TopRight + SquarePosition.Up);
            DecreaseWallBetween(self + SquarePosition.TopRight * 2, self + SquarePosition.TopRight + SquarePosition.Right);
            DecreaseWallBetween(self + SquarePosition.BottomLeft * 2, self + SquarePosition.BottomLeft + SquarePosition.Down);
            DecreaseWallBetween(self + SquarePosition.BottomLeft * 2, self + SquarePosition.BottomLeft + SquarePosition.Left);
            DecreaseWallBetween(self + SquarePosition.BottomRight * 2, self + SquarePosition.BottomRight + SquarePosition.Down);
            DecreaseWallBetween(self + SquarePosition.BottomRight * 2, self + SquarePosition.BottomRight + SquarePosition.Right);
            
            //Verticals and horizontals 
            DecreaseWallBetween(self + SquarePosition.Up * 3, self + SquarePosition.Up*3 + SquarePosition.Left);
            DecreaseWallBetween(self + SquarePosition.Up * 3, self + SquarePosition.Up * 3 + SquarePosition.Right);

            DecreaseWallBetween(self + SquarePosition.Down * 3, self + SquarePosition.Down * 3 + SquarePosition.Left);
            DecreaseWallBetween(self + SquarePosition.Down * 3, self + SquarePosition.Down * 3 + SquarePosition.Right);

            DecreaseWallBetween(self + SquarePosition.Left * 3, self + SquarePosition.Left * 3 + SquarePosition.Up);
            DecreaseWallBetween(self + SquarePosition.Left * 3, self + SquarePosition.Left * 3 + SquarePosition.Down);

            DecreaseWallBetween(self + SquarePosition.Right * 3, self + SquarePosition.Right * 3 + SquarePosition.Up);
            DecreaseWallBetween(self + SquarePosition.Right * 3, self + SquarePosition.Right * 3 + SquarePosition.Down);
        }


        /// <summary>
        /// Despawns every wall view, then resets both maps, the checker and the connectors. The
        /// maps are cleared only after the loop, because clearing wallControllers while enumerating
        /// its Values would throw.
        /// </summary>
        public void Clear()
        {
            foreach (WallController wallView in wallControllers.Values)
            {
                TrashMan.despawn(wallView.gameObject);
            }
            wallModels.Clear();
            wallControllers.Clear();
            wallBlockChecker = new NullWallBlockChecker();

            wallConnectorsController.Clear();
        }
    }



   
}
