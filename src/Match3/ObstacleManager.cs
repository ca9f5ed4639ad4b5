/*
 * Builds and updates the obstacles on board squares, keeping two sides in step: the ObstacleModel
 * objects inside each square's container, and the pooled GameObjects that carry an
 * ObstacleController. CreateObstacleModel puts models into containers.
 * CreateObstacleObjectsFromModel or CreateObstacleObjectFromModel then spawns views for those
 * models and registers them in the container controller's obstacleControllers, keyed by model.
 * DecreaseObstacleDurability is the hit path: it takes the square's prior obstacle, then either
 * destroys it or swaps in its weaker model, and reports Hit, Deny or Pass. The remaining methods
 * map obstacle types to prefabs, target types and families, and Clear resets the honey, jam and
 * garland border controllers.
 */
using System;
using UnityEngine;

namespace Match3
{
	public class ObstacleManager : MonoBehaviour
	{
		/// <summary>
		/// Set in Awake, so it is null until an instance has awakened, and a later instance
		/// replaces an earlier one.
		/// </summary>
		public static ObstacleManager Instance;

		public Transform staticObstaclesRoot;
		/// <summary>
		/// These border controllers are refreshed after honey, Jam1 and garland views are created,
		/// and are reset by Clear.
		/// </summary>
		public HoneyBordersController honeyBordersController;
		public JamBordersController jamBordersController;
		public GarlandBorderController garlandBorderController;

		/// <summary>
		/// Prefabs returned by GetObstaclePrefab; one prefab serves every numbered variant of a
		/// family, so Stone1 to Stone3 all spawn stoneObstaclePrefab.
		/// </summary>
		public GameObject boxObstaclePrefab;
		public GameObject boxPowerUpObstaclePrefab;
		public GameObject blackBoxObstaclePrefab;
		public GameObject chainObstaclePrefab;
		public GameObject barrelObstaclePrefab;
		public GameObject stoneObstaclePrefab;
		public GameObject candleObstaclePrefab;
		public GameObject coconutObstaclePrefab;
		public GameObject icecubeObstaclePrefab;
		public GameObject breadsterDoubleObstaclePrefab;
		public GameObject breadsterSingleObstaclePrefab;
		public GameObject honeyObstaclePrefab;
		public GameObject iceCreamObstaclePrefab;
		public GameObject jamObstaclePrefab;
		public GameObject garlandObstaclePrefab;

		/// <summary>
		/// Spawned for ObstacleType.BlockPlaceholder.
		/// </summary>
		public GameObject blockPlaceholderPrefab;

		private void Awake()
		{
			Instance = this;
		}

		/// <summary>
		/// Builds views for every square of the level. Each square is looked up again through
		/// BoardManager by its position, so the board must already contain these square models.
		/// Squares without an obstacle are skipped inside CreateObstacleObjectsFromModel.
		/// </summary>
		public void InitLevel(LevelModel levelModel)
		{
			foreach(SquareModel square in levelModel.squares.Values)
			{
				CreateObstacleObjectsFromModel(square.pos);
			}
		}

		/// <summary>
		/// Debug path that does both halves in order: first the model, then the views for the
		/// square. None is ignored.
		/// </summary>
		[Obsolete("This property is obsolete. Use it only for debug.")]
		public void CreateObstacle(SquarePosition position, ObstacleType obstacleType)
		{
			if(obstacleType == ObstacleType.None)
			{
				return;
			}

			CreateObstacleModel(BoardManager.Instance.GetSquare(position), obstacleType);
			CreateObstacleObjectsFromModel(position);
		}

		/// <summary>
		/// Adds only the model; no GameObject is spawned here. An empty square first gets a
		/// container model, because the obstacle is stored in square.container. The container is
		/// then marked stable, and the limit counter is told about the new obstacle type. Passing
		/// None does nothing at all, including no counter change.
		/// </summary>
		public void CreateObstacleModel(SquareModel square, ObstacleType obstacleType)
		{
			if(obstacleType == ObstacleType.None)
			{
				return;
			}

			ObstacleModel obstacleModel = ObstacleModelFactory.Create(obstacleType, square.pos);
			if(square.IsEmpty())
			{
				ContainerManager.Instance.CreateContainerModel(square);
			}

			square.container.stable = true;
			square.container.AddObstacleModel(obstacleModel);

			LimitManager.Instance.AddToCounter(square, obstacleType);
		}

		/// <summary>
		/// Creates the container object first, then spawns a view for every obstacle model in the
		/// square's container. Each view is taken from the TrashMan pool at the origin and parented
		/// to the container's content root. Its local position and scale are then reset so it sits
		/// centred at unit scale inside the container.
		/// </summary>
		public void CreateObstacleObjectsFromModel(SquarePosition position)
		{
			SquareModel square = BoardManager.Instance.GetSquare(position);

			if(square.HasObstacle())
			{
				ContainerManager.Instance.CreateContainerObjFromModel(square);

				foreach(ObstacleModel obstacleModel in square.container.obstacles)
				{
					Transform containerRoot = ContainerManager.Instance.GetContainerContentRoot(square).transform;

					GameObject obj = TrashMan.spawn(GetObstaclePrefab(obstacleModel.type, square), Vector3.zero, Quaternion.identity);
					obj.transform.SetParent(containerRoot);
					obj.transform.localPosition = Vector3.zero;
					obj.transform.localScale = Vector3.one;
					obj.GetComponent<ObstacleController>().SetModel(obstacleModel);
					obj.GetComponent<ObstacleController>().UpdateView();
					obj.GetComponent<ObstacleController>().SetOrderLayer(position);

					// Later lookups depend on this registration: RemoveObstacle and
					// DecreaseObstacleDurability find a view by indexing obstacleControllers with
					// its model.
					ContainerManager.Instance.GetContainerController(square).obstacleControllers.Add(obstacleModel, obj.GetComponent<ObstacleController>());
					ContainerManager.Instance.GetContainerController(square).containerView.UpdateView();

					// Borders depend on neighbouring cells, so they are recomputed at this
					// position after each honey, Jam1 or garland view appears.
					if(IsHoney(obstacleModel.type))
						honeyBordersController.UpdateBordersAt(position);
					if(obstacleModel.type == ObstacleType.Jam1)
						jamBordersController.UpdateBordersAt(position);
					if(IsGarland(obstacleModel.type))
						garlandBorderController.UpdateBordersAt(position);
				}
			}
		}

		/// <summary>
		/// Single-obstacle version of the loop above. It does not create the container object, so
		/// that object must already exist for this square. With borderCheck false, the honey and
		/// Jam1 border refresh is skipped.
		/// </summary>
		public void CreateObstacleObjectFromModel(SquarePosition position, ObstacleModel obstacleModel, bool borderCheck = true)
		{
			SquareModel square = BoardManager.Instance.GetSquare(position);

			Transform containerRoot = ContainerManager.Instance.GetContainerContentRoot(square).transform;

			GameObject obj = TrashMan.spawn(GetObstaclePrefab(obstacleModel.type, square), Vector3.zero, Quaternion.identity);
			obj.transform.SetParent(containerRoot);
			obj.transform.localPosition = Vector3.zero;
			obj.transform.localScale = Vector3.one;
			obj.GetComponent<ObstacleController>().SetModel(obstacleModel);
			obj.GetComponent<ObstacleController>().UpdateView();
			obj.GetComponent<ObstacleController>().SetOrderLayer(position);

			ContainerManager.Instance.GetContainerController(square).obstacleControllers.Add(obstacleModel, obj.GetComponent<ObstacleController>());
			ContainerManager.Instance.GetContainerController(square).containerView.UpdateView();

			if(IsHoney(obstacleModel.type) && borderCheck)
				honeyBordersController.UpdateBordersAt(position);

			if(obstacleModel.type == ObstacleType.Jam1 && borderCheck)
				jamBordersController.UpdateBordersAt(position);

			if(IsGarland(obstacleModel.type))
				garlandBorderController.UpdateBordersAt(position);
		}

		/// <summary>
		/// Returns the obstacle that currently takes hits on this square, or null when the square
		/// has no container; the container decides which obstacle counts as prior.
		/// </summary>
		public ObstacleModel GetPriorObstacle(SquarePosition position)
		{
			SquareModel square = BoardManager.Instance.GetSquare(position);

			return GetPriorObstacle(square);
		}

		public ObstacleModel GetPriorObstacle(SquareModel square)
		{
			if(!square.IsEmpty())
			{
				return square.container.GetPriorObstacle();
			}

			return null;
		}

		/// <summary>
		/// Rekeys a view after a durability drop. It finds the first obstacle whose decreasedType
		/// equals the new model's type, moves that obstacle's controller from the old key to the
		/// new model, and swaps the model inside the container. Example: if a Stone2 model has
		/// decreasedType Stone1 and the new model is Stone1, that Stone2 entry is replaced. If
		/// nothing matches, nothing changes.
		/// </summary>
		private void ReplaceObstacle(SquarePosition position, ObstacleModel newObstacleModel)
		{
			SquareModel square = BoardManager.Instance.GetSquare(position);
			if(!square.IsEmpty() && square.container.obstacles != null)
			{
				for(int i = 0; i < square.container.obstacles.Count; i++)
				{
					if(square.container.obstacles[i].decreasedType == newObstacleModel.type)
					{
						ObstacleModel oldObstacleModel = square.container.obstacles[i];
						ObstacleController oldObstacleController = ContainerManager.Instance.GetContainerController(square).obstacleControllers[oldObstacleModel];

						ContainerManager.Instance.GetContainerController(square).obstacleControllers.Remove(oldObstacleModel);
						ContainerManager.Instance.GetContainerController(square).obstacleControllers.Add(newObstacleModel, oldObstacleController);

						square.container.ReplaceObstacleModel(oldObstacleModel, newObstacleModel);
						break;
					}
				}
			}
		}

		/// <summary>
		/// Starts the destroy animation on the prior obstacle's view and decrements the limit
		/// counter for its type. This method does not itself take the model out of the container.
		/// It does nothing when the square has no prior obstacle.
		/// </summary>
		public void RemoveObstacle(SquarePosition position)
		{
			ObstacleModel obstacleModel = GetPriorObstacle(position);

			if(obstacleModel != null)
			{
				ContainerController containerController = ContainerManager.Instance.GetContainerController(position);

				ObstacleController obstacleController = containerController.obstacleControllers[obstacleModel];
				obstacleController.AnimateDestroy(position);

				LimitManager.Instance.DeleteFromCounter(obstacleModel.type);
			}
		}

		/// <summary>
		/// Applies one hit to the square's prior obstacle. It returns Pass when there is no
		/// obstacle, and Deny when the source is not accepted or the hit comes too soon. Every
		/// other case returns Hit, whether the obstacle was destroyed, weakened, or kept unchanged
		/// by the Breadster check.
		/// </summary>
		public TriggerResult DecreaseObstacleDurability(SquarePosition position, TriggerSource source, int sourceId, DropType sourceType = DropType.None)
		{
			SquareModel square = BoardManager.Instance.GetSquare(position);
			ObstacleModel obstacleModel = GetPriorObstacle(position);
			if(obstacleModel != null)
			{ 
				// The hammer bypasses the obstacle's list of allowed trigger sources.
				if(obstacleModel.CheckTriggerSource(source) || source == TriggerSource.Hammer)
				{
					// Debounce. With triggerDelay 0.5 and lastHitTime 10.0, a hit at 10.3 gives
					// 0.3 < 0.5 and is denied. A hit at 10.5 passes and becomes the new
					// lastHitTime. Denied hits leave the time unchanged.
					if((Time.timeSinceLevelLoad - obstacleModel.lastHitTime) < obstacleModel.triggerDelay)
						return TriggerResult.Deny;
					obstacleModel.lastHitTime = Time.timeSinceLevelLoad;

					//Last durability of obstacle, destroy obstacle
					if(obstacleModel.durability == 1)
					{
						// Destruction goes through RemoveObstacle, which decrements the limit
						// counter.
						RemoveObstacle(position);

						return TriggerResult.Hit;
					}
					else
					{
						//this code for bread objectives fail before create power up
						if (obstacleModel.type == ObstacleType.BreadsterSingle || 
							obstacleModel.type == ObstacleType.BreadsterDouble1 ||
							obstacleModel.type == ObstacleType.BreadsterDouble2)
						{
							// When the Breadster target cannot take more, the hit still reports
							// Hit, but the obstacle keeps its durability and no weaker model is
							// created.
							if (TargetManager.Instance.CanAdd(TargetType.Breadster) == false)
							{
								return TriggerResult.Hit;
							}
						}
						// The weaker stage is a fresh model built from decreasedType. The view is
						// looked up and animated with the old model as key before ReplaceObstacle
						// rekeys the dictionary. In the other order, the lookup by the old model
						// would no longer find the view.
						ObstacleModel newObstacleModel = ObstacleModelFactory.Create(obstacleModel.decreasedType, position);
						ContainerController containerController = ContainerManager.Instance.GetContainerController(square);
						containerController.obstacleControllers[obstacleModel].AnimateDecrease(position);
						containerController.obstacleControllers[obstacleModel].SetModel(newObstacleModel);
						containerController.containerView.UpdateView();
						ReplaceObstacle(position, newObstacleModel);

						return TriggerResult.Hit;
					}
				}
				else
				{
					return TriggerResult.Deny;
				}
			}

			return TriggerResult.Pass;
		}

		/// <summary>
		/// Maps every numbered variant of a family to one prefab. Boxes are the only case that
		/// looks at the square: a box over a drop that is a power-up uses boxPowerUpObstaclePrefab.
		/// Types with no case, None among them, return null.
		/// </summary>
		public GameObject GetObstaclePrefab(ObstacleType obstacleType, SquareModel square)
		{
			switch(obstacleType)
			{
				case ObstacleType.BlockPlaceholder: 
					return blockPlaceholderPrefab;

				case ObstacleType.Box1:
				case ObstacleType.Box2:
				case ObstacleType.Box3:
				case ObstacleType.Box4:
				case ObstacleType.Box5:
					if (square.HasDrop() && PowerUpManager.Instance.IsPowerUp(square.container.drop))
						return boxPowerUpObstaclePrefab;
					else
						return boxObstaclePrefab;

				case ObstacleType.BlackBox1:
				case ObstacleType.BlackBox2:
				case ObstacleType.BlackBox3:
				case ObstacleType.BlackBox4:
				case ObstacleType.BlackBox5:
					return blackBoxObstaclePrefab;

				case ObstacleType.Chain1:
				case ObstacleType.Chain2:
					return chainObstaclePrefab;

				case ObstacleType.Barrel1:
				case ObstacleType.Barrel2:
				case ObstacleType.Barrel3:
					return barrelObstaclePrefab;

				case ObstacleType.Stone1:
				case ObstacleType.Stone2:
				case ObstacleType.Stone3:
					return stoneObstaclePrefab;

				case ObstacleType.Candle1:
				case ObstacleType.Candle2:
					return candleObstaclePrefab;

				case ObstacleType.Coconut1:
				case ObstacleType.Coconut2:
				case ObstacleType.Coconut3:
					return coconutObstaclePrefab;

				case ObstacleType.IceCube1:
				case ObstacleType.IceCube2: 
					return icecubeObstaclePrefab;

				case ObstacleType.BreadsterDouble1:
				case ObstacleType.BreadsterDouble2:
					return breadsterDoubleObstaclePrefab;

				case ObstacleType.BreadsterSingle:
					return breadsterSingleObstaclePrefab;

				case ObstacleType.Honey1:
				case ObstacleType.Honey2:
				case ObstacleType.Honey3:
				case ObstacleType.Honey4:
				case ObstacleType.Honey5:
				case ObstacleType.Honey6:
					return honeyObstaclePrefab;

				case ObstacleType.IceCream1:
				case ObstacleType.IceCream2:
				case ObstacleType.IceCreamSpecial1:
				case ObstacleType.IceCreamSpecial2:
					return iceCreamObstaclePrefab;
				case ObstacleType.Jam1:
					return jamObstaclePrefab;
				case ObstacleType.Garland1:
				case ObstacleType.Garland2:
				case ObstacleType.Garland3:
				case ObstacleType.Garland4:
					return garlandObstaclePrefab;
				default: return null;
			}
		}

		/// <summary>
		/// Only the first variant of each family maps to a target type. Box2 or Stone3, for
		/// example, return TargetType.None, and so do Breadster and garland types.
		/// </summary>
		public TargetType GetTargetTypeForObstacle(ObstacleType obstacleType)
		{
			switch(obstacleType)
			{
				//Targets
				case ObstacleType.Box1: return TargetType.Box;
				case ObstacleType.Biscuit1: return TargetType.Biscuit;
				case ObstacleType.Chain1: return TargetType.Chain;
				case ObstacleType.Barrel1: return TargetType.Barrel;
				case ObstacleType.Stone1: return TargetType.Stone;
				case ObstacleType.Candle1: return TargetType.Candle;
				case ObstacleType.Coconut1: return TargetType.Coconut;
				case ObstacleType.IceCube1: return TargetType.IceCube;
				case ObstacleType.Honey1: return TargetType.Honey;
				case ObstacleType.IceCream1: return TargetType.IceCream;
				case ObstacleType.IceCreamSpecial1: return TargetType.IceCreamSpecial;
				case ObstacleType.Jam1: return TargetType.Jam;
				case ObstacleType.BlackBox1: return TargetType.BlackBox;
			}

			return TargetType.None;
		}

		/// <summary>
		/// Unlike GetTargetTypeForObstacle, every listed variant of a family counts here. A type is
		/// a target when its family is a level target or a tablecloth target and TargetManager can
		/// still add to that target; for example, Box3 is checked against TargetType.Box. Types not
		/// listed, such as garlands, return false.
		/// </summary>
		public bool IsTarget(ObstacleType obstacleType)
		{
			switch (obstacleType)
			{
				case ObstacleType.Box1:
				case ObstacleType.Box2:
				case ObstacleType.Box3:
				case ObstacleType.Box4:
				case ObstacleType.Box5:
					return (TargetManager.Instance.IsTarget(TargetType.Box) || (TargetManager.Instance.IsTableClothTarget(TargetType.Box))) && TargetManager.Instance.CanAdd(TargetType.Box);
				case ObstacleType.BlackBox1:
				case ObstacleType.BlackBox2:
				case ObstacleType.BlackBox3:
				case ObstacleType.BlackBox4:
				case ObstacleType.BlackBox5:
					return (TargetManager.Instance.IsTarget(TargetType.BlackBox) || (TargetManager.Instance.IsTableClothTarget(TargetType.BlackBox))) && TargetManager.Instance.CanAdd(TargetType.BlackBox);
				case ObstacleType.Biscuit1:
				case ObstacleType.Biscuit2:
				case ObstacleType.Biscuit3:
					return (TargetManager.Instance.IsTarget(TargetType.Biscuit) || (TargetManager.Instance.IsTableClothTarget(TargetType.Biscuit))) && TargetManager.Instance.CanAdd(TargetType.Biscuit);
				case ObstacleType.Chain1:
				case ObstacleType.Chain2:
					return (TargetManager.Instance.IsTarget(TargetType.Chain) || (TargetManager.Instance.IsTableClothTarget(TargetType.Chain))) && TargetManager.Instance.CanAdd(TargetType.Chain);
				case ObstacleType.Barrel1:
				case ObstacleType.Barrel2:
				case ObstacleType.Barrel3:
					return (TargetManager.Instance.IsTarget(TargetType.Barrel) || (TargetManager.Instance.IsTableClothTarget(TargetType.Barrel))) && TargetManager.Instance.CanAdd(TargetType.Barrel);
				case ObstacleType.Stone1:
				case ObstacleType.Stone2:
				case ObstacleType.Stone3:
					return (TargetManager.Instance.IsTarget(TargetType.Stone) || (TargetManager.Instance.IsTableClothTarget(TargetType.Stone))) && TargetManager.Instance.CanAdd(TargetType.Stone);
				case ObstacleType.Candle1:
				case ObstacleType.Candle2:
					return (TargetManager.Instance.IsTarget(TargetType.Candle) || (TargetManager.Instance.IsTableClothTarget(TargetType.Candle))) && TargetManager.Instance.CanAdd(TargetType.Candle);
				case ObstacleType.Coconut1:
				case ObstacleType.Coconut2:
				case ObstacleType.Coconut3:
					return (TargetManager.Instance.IsTarget(TargetType.Coconut) || (TargetManager.Instance.IsTableClothTarget(TargetType.Coconut))) && TargetManager.Instance.CanAdd(TargetType.Coconut);
				case ObstacleType.IceCube1:
				case ObstacleType.IceCube2:
					return (TargetManager.Instance.IsTarget(TargetType.IceCube) || (TargetManager.Instance.IsTableClothTarget(TargetType.IceCube))) && TargetManager.Instance.CanAdd(TargetType.IceCube);
				case ObstacleType.BreadsterDouble1:
				case ObstacleType.BreadsterDouble2:
				case ObstacleType.BreadsterSingle:
					return (TargetManager.Instance.IsTarget(TargetType.Breadster) || (TargetManager.Instance.IsTableClothTarget(TargetType.Breadster))) && TargetManager.Instance.CanAdd(TargetType.Breadster);
				case ObstacleType.Honey1:
				case ObstacleType.Honey2:
				case ObstacleType.Honey3:
				case ObstacleType.Honey4:
				case ObstacleType.Honey5:
				case ObstacleType.Honey6:
					return (TargetManager.Instance.IsTarget(TargetType.Honey) || (TargetManager.Instance.IsTableClothTarget(TargetType.Honey))) && TargetManager.Instance.CanAdd(TargetType.Honey);
				case ObstacleType.IceCream1:
				case ObstacleType.IceCream2:
					return (TargetManager.Instance.IsTarget(TargetType.IceCream) || (TargetManager.Instance.IsTableClothTarget(TargetType.IceCream))) && TargetManager.Instance.CanAdd(TargetType.IceCream);
				case ObstacleType.IceCreamSpecial1:
				case ObstacleType.IceCreamSpecial2:
					return (TargetManager.Instance.IsTarget(TargetType.IceCreamSpecial) || (TargetManager.Instance.IsTableClothTarget(TargetType.IceCreamSpecial))) && TargetManager.Instance.CanAdd(TargetType.IceCreamSpecial);
				case ObstacleType.Jam1:
					return (TargetManager.Instance.IsTarget(TargetType.Jam) || (TargetManager.Instance.IsTableClothTarget(TargetType.Jam))) && TargetManager.Instance.CanAdd(TargetType.Jam);
			}
			return false;
		}

		/// <summary>
		/// True for Honey1 through Honey6; used to decide when honey borders need a refresh.
		/// </summary>
		public bool IsHoney(ObstacleType obstacleType)
		{
			switch (obstacleType)
			{
				case ObstacleType.Honey1:
				case ObstacleType.Honey2:
				case ObstacleType.Honey3:
				case ObstacleType.Honey4:
				case ObstacleType.Honey5:
				case ObstacleType.Honey6:
					return true;
			}
			return false;
		}

		/// <summary>
		/// True for Garland1 through Garland4; used to decide when garland borders need a refresh.
		/// </summary>
		public bool IsGarland(ObstacleType obstacleType)
		{
			switch (obstacleType)
			{
				case ObstacleType.Garland1:
				case ObstacleType.Garland2:
				case ObstacleType.Garland3:
				case ObstacleType.Garland4:
					return true;
			}
			return false;
		}

		/// <summary>
		/// Treats plain and black boxes as one group.
		/// </summary>
		public bool IsBox(ObstacleType obstacleType)
		{
			switch (obstacleType)
			{
				case ObstacleType.Box1:
				case ObstacleType.Box2:
				case ObstacleType.Box3:
				case ObstacleType.Box4:
				case ObstacleType.BlackBox1:
				case ObstacleType.BlackBox2:
				case ObstacleType.BlackBox3:
				case ObstacleType.BlackBox4:
					return true;
			}

			return false;
		}
		/// <summary>
		/// Coconut and ice cream variants, special ones included, count as generator types.
		/// </summary>
		public bool IsGeneratorType(ObstacleType obstacleType)
		{
			switch (obstacleType)
			{
				case ObstacleType.Coconut1:
				case ObstacleType.Coconut2:
				case ObstacleType.Coconut3:
				case ObstacleType.IceCream1:
				case ObstacleType.IceCream2:
				case ObstacleType.IceCreamSpecial1:
				case ObstacleType.IceCreamSpecial2:
					return true;
			}
			return false;
		}

		/// <summary>
		/// Resets all three border controllers; obstacle models and views are left as they are.
		/// </summary>
		public void Clear()
		{
			honeyBordersController.Clear();
			jamBordersController.Clear();
			garlandBorderController.Clear();
		}

	}
}
