/*
 * Fills empty spawn squares with new drops and obstacles, and moves pieces from portal entries to
 * portal exits. Init reads a level model and builds the spawn point list, the portal and generator
 * objects keyed by board position, and the set of drop types the level can produce. ActSpawner
 * starts at most one coroutine per position; it calls Spawn again after each spawnDelay for as
 * long as a piece is created, while a portal exit instead triggers ActPortal on its paired entry.
 * Spawn chooses the contents, and CreateContainerForSpawn builds them one square above and lets
 * gravity pull them down. DisableAllSpawners, EnableAllSpawners and Clear stop or restart this
 * flow.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Match3
{
	public class SpawnManager : MonoBehaviour
	{
		/// <summary>
		/// Assigned in Awake, so it points at whichever instance woke last.
		/// </summary>
		public static SpawnManager Instance;

		/// <summary>
		/// The level's drop set, used for random drops and for building dropTypeLimitMap.
		/// </summary>
		private DropSetModel currentDropSet;

		private List<SquareModel> spawnPoints = new List<SquareModel>();
		/// <summary>
		/// Holds the running spawn loop for each position; ActSpawner starts a loop only when the
		/// position has no entry here.
		/// </summary>
		private Dictionary<SquarePosition, Coroutine> spawnCoroutines = new Dictionary<SquarePosition, Coroutine>();

		/// <summary>
		/// While true, ActSpawner returns at once; DisableAllSpawners sets it, and Init and
		/// EnableAllSpawners clear it.
		/// </summary>
		private bool disableSpawn;
		/// <summary>
		/// When true, Spawn skips immediate slots and patterns and always takes a random drop from
		/// the drop set; only Clear resets it.
		/// </summary>
		private bool additionalDropMode = false;

		public GameObject generatorPrefab;
		public Transform generatorTransformRoot;

		public GameObject portalPrefab;
		public Transform portalTransformRoot;

		/// <summary>
		/// Both maps refer to the same PortalModel: one is keyed by its entry square, the other by
		/// its exit square.
		/// </summary>
		private Dictionary<SquarePosition, PortalController> portalInDict = new Dictionary<SquarePosition, PortalController>();
		private Dictionary<SquarePosition, PortalController> portalOutDict = new Dictionary<SquarePosition, PortalController>();

		/// <summary>
		/// Spawn indexes this map for every square whose pattern isGenerator, so it must hold an
		/// entry for each such square created in Init.
		/// </summary>
		private Dictionary<SquarePosition, GeneratorController> generatorObjects = new Dictionary<SquarePosition, GeneratorController>();

		/// <summary>
		/// Drop types the level can produce: those in any spawn pattern plus those with a positive
		/// drop set probability; IsLimitedDrop reports any type outside this set.
		/// </summary>
		private HashSet<DropType> dropTypeLimitMap = new HashSet<DropType>();

		/// <summary>
		/// Seconds one spawn loop waits before trying the same square again.
		/// </summary>
		public float spawnDelay = 0.175f;

		private void Awake()
		{
			Instance = this;
		}

		/// <summary>
		/// Spawn points are gathered before generators are created, because the generator loop
		/// walks spawnPoints.
		/// </summary>
		public void Init(LevelModel levelModel)
		{
			this.disableSpawn = false;

			//clear
			this.currentDropSet = levelModel.dropSetModel;

			this.spawnPoints.Clear();
			foreach (var item in levelModel.squares.Values)
			{
				if (item.isSpawnPoint)
				{
					this.spawnPoints.Add(item);
				}
			}

			// Clearing must come before CreatePortal and CreateGenerator, since Dictionary.Add
			// throws on a position that is already present.
			this.portalInDict.Clear();
			this.portalOutDict.Clear();
			this.generatorObjects.Clear();

			for (int i = 0; i < levelModel.portals.Count; i++)
			{
				PortalModel portal = levelModel.portals[i];
				this.CreatePortal(portal);
			}

			for (int i = 0; i < this.spawnPoints.Count; i++)
			{
				var point = this.spawnPoints[i];
				if (point.spawnPattern != null && point.spawnPattern.isGenerator)
				{
					this.CreateGenerator(point);
				}
			}

			//initial limitation state
			this.dropTypeLimitMap.Clear();
			for (int i = 0; i < spawnPoints.Count; i++)
			{
				if (spawnPoints[i].spawnPattern == null) continue;

				var pattern = spawnPoints[i].spawnPattern;
				for (int j = 0; j < pattern.patternItems.Count; j++)
				{
					var item = pattern.patternItems[j];
					if (!dropTypeLimitMap.Contains(item.dropType))
					{
						dropTypeLimitMap.Add(item.dropType);
					}
				}
			}
			// dropProbabilities and dropTypes are read with the same index, so they are parallel
			// lists. For example, probabilities 0.5 and 0 add only the first type.
			for (int i = 0; i < currentDropSet.dropProbabilities.Count; i++)
			{
				if (currentDropSet.dropProbabilities[i] <= 0) continue;

				if (!dropTypeLimitMap.Contains(currentDropSet.dropTypes[i]))
				{
					dropTypeLimitMap.Add(currentDropSet.dropTypes[i]);
				}
			}
		}

		/// <summary>
		/// Places two pooled copies of the same prefab, one at the entry and one at the exit; the
		/// SetModel flag tells them apart, true for the entry. Resetting local rotation and scale
		/// after parenting leaves the root in control of their orientation and size.
		/// </summary>
		public void CreatePortal(PortalModel portalModel)
		{
			GameObject portalIn = TrashMan.spawn(this.portalPrefab, BoardManager.Instance.SquarePositionToRealGlobalPosition(portalModel.inPosition), Quaternion.identity);
			portalIn.transform.SetParent(this.portalTransformRoot);
			portalIn.transform.localRotation = Quaternion.identity;
			portalIn.transform.localScale = Vector3.one;

			PortalController portalInController = portalIn.GetComponent<PortalController>();
			portalInController.SetModel(portalModel, true);
			this.portalInDict.Add(portalModel.inPosition, portalInController);

			GameObject portalOut = TrashMan.spawn(this.portalPrefab, BoardManager.Instance.SquarePositionToRealGlobalPosition(portalModel.outPosition), Quaternion.identity);
			portalOut.transform.SetParent(this.portalTransformRoot);
			portalOut.transform.localRotation = Quaternion.identity;
			portalOut.transform.localScale = Vector3.one;

			PortalController portalOutController = portalOut.GetComponent<PortalController>();
			portalOutController.SetModel(portalModel, false);
			this.portalOutDict.Add(portalModel.outPosition, portalOutController);
		}

		/// <summary>
		/// The generator object sits on the spawn square itself, and Spawn plays its animation each
		/// time that square spawns.
		/// </summary>
		public void CreateGenerator(SquareModel square)
		{
			GameObject generator = TrashMan.spawn(this.generatorPrefab, BoardManager.Instance.SquarePositionToRealGlobalPosition(square.pos), Quaternion.identity);
			generator.transform.SetParent(this.generatorTransformRoot);
			generator.transform.localRotation = Quaternion.identity;
			generator.transform.localScale = Vector3.one;

			GeneratorController generatorController = generator.GetComponent<GeneratorController>();
			generatorController.SetPattern(square.spawnPattern);
			generatorObjects.Add(square.pos, generatorController);
		}

		/// <summary>
		/// Positions that fail IsSpawnPoint, which also checks walls above, are ignored. A portal
		/// exit starts no loop; it makes a single transfer attempt from its paired entry.
		/// </summary>
		public void ActSpawner(SquarePosition position)
		{
			if (!this.IsSpawnPoint(position))
			{
				return;
			}

			if (this.disableSpawn)
			{
				return;
			}

			if (this.portalOutDict.ContainsKey(position))
			{
				this.ActPortal(this.portalOutDict[position].portalModel.inPosition);
			}
			else
			{
				// An entry holding null counts as stale and is dropped, so a new loop can start
				// for the position.
				if (this.spawnCoroutines.ContainsKey(position) && this.spawnCoroutines[position] == null)
				{
					this.spawnCoroutines.Remove(position);
				}

				if (!this.spawnCoroutines.ContainsKey(position))
				{
					var coroutine = this.StartCoroutine(this.SpawnCoroutine(position));
					this.spawnCoroutines.Add(position, coroutine);
				}
			}
		}

		/// <summary>
		/// With spawnDelay 0.175, three successful spawns followed by a failed fourth take about
		/// 0.525 s, because there are three waits.
		/// </summary>
		private IEnumerator SpawnCoroutine(SquarePosition position)
		{
			var result = this.Spawn(position);
			while (result)
			{
				yield return new WaitForSeconds(this.spawnDelay);
				result = this.Spawn(position);
			}

			// Removing its own entry lets a later ActSpawner start a fresh loop for this square.
			if (this.spawnCoroutines.ContainsKey(position))
			{
				this.StopCoroutine(this.spawnCoroutines[position]);
				this.spawnCoroutines.Remove(position);
			}
		}

		/// <summary>
		/// Returns true only when the square is of Base type, unlocked and empty, and a container
		/// was created for it. The container is built one square above and reaches this square by
		/// gravity.
		/// </summary>
		private bool Spawn(SquarePosition position)
		{
			var spawner = BoardManager.Instance.GetSquare(position);
			if (spawner.type == SquareType.Base)
			{
				//spawn only empty square
				if (!BoardManager.Instance.IsLocked(spawner.pos) && spawner.IsEmpty())
				{
					DropType dropType = DropType.None;
					ObstacleType obstacleType = ObstacleType.None;
					var obstacleTypes = new List<ObstacleType>();

					if (additionalDropMode)
					{
						dropType = this.currentDropSet.GetRandomDropType(this.additionalDropMode);
					}
					else
					{
						var pattern = spawner.spawnPattern;

						//immediate slot
						if (pattern != null && pattern.isImmediateSpawnAvailable)
						{
							dropType = LimitManager.Instance.GetImmediateDropType();
							if (dropType == DropType.None)
							{
								obstacleType = LimitManager.Instance.GetImmediateObstacleType();
							}

							if (obstacleType != ObstacleType.None)
							{
								obstacleTypes.Add(obstacleType);
							}
						}

						// The pattern or drop set is consulted only when the immediate slot
						// supplied nothing.
						if (dropType == DropType.None && obstacleType == ObstacleType.None)
						{

							//pattern
							if (pattern == null)
							{
								dropType = this.currentDropSet.GetRandomDropType(this.additionalDropMode);
							}
							else
							{

								// PopItem uses up the next pattern item. Its obstacle and its drop
								// are each checked against board and level limits, and either
								// failure replaces the drop with a random one. For example, an
								// over-limit obstacle paired with a fixed drop yields a random
								// drop and no obstacle.
								var item = pattern.PopItem();
								bool isFail = false;

								//obstacle
								if (item.obstacleType != ObstacleType.None)
								{
									if (LimitManager.Instance.CheckBoardLimit(item.obstacleType) && LimitManager.Instance.CheckLevelLimit(item.obstacleType))
									{
										obstacleTypes.Add(item.obstacleType);
									}
									else
									{
										isFail = true;
									}
								}

								//drop
								if (item.dropType == DropType.RandomColor)
								{
									dropType = this.currentDropSet.GetRandomDropType(this.additionalDropMode);
								}
								else if (item.dropType != DropType.None)
								{
									var dropTypeCandidate = item.dropType;
									if (LimitManager.Instance.CheckBoardLimit(dropTypeCandidate) && LimitManager.Instance.CheckLevelLimit(dropTypeCandidate))
									{
										dropType = dropTypeCandidate;
									}
									else
									{
										isFail = true;
									}
								}



								if (isFail)
								{
									dropType = this.currentDropSet.GetRandomDropType(this.additionalDropMode);
								}
							}


						}
					}

					//spawn obstacle first
					if (spawner.spawnPattern != null && spawner.spawnPattern.isGenerator)
					{
						this.CreateContainerForSpawn(spawner.pos, true, dropType, obstacleTypes);
						this.generatorObjects[spawner.pos].AnimateSpawn(dropType, obstacleTypes);
					}
					else
					{
						this.CreateContainerForSpawn(spawner.pos, false, dropType, obstacleTypes);
					}

					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Blocked by a wall under the entry or above the exit. Passing also needs a movable piece
		/// at the entry, an empty exit, and neither square locked. An unknown entry position throws
		/// from the dictionary indexer.
		/// </summary>
		public bool CanPassPortal(SquarePosition portalInPosition)
		{
			var portalModel = this.portalInDict[portalInPosition].portalModel;
			// wall blocking check
			if (WallManager.Instance.IsWallBlockingBetween(portalModel.inPosition, portalModel.inPosition + SquarePosition.Down)) return false;
			if (WallManager.Instance.IsWallBlockingBetween(portalModel.outPosition, portalModel.outPosition + SquarePosition.Up)) return false;

			var inSquare = BoardManager.Instance.GetSquare(portalModel.inPosition);
			if (!inSquare.IsEmpty() && inSquare.CanMove())
			{
				if (BoardManager.Instance.IsLocked(portalModel.inPosition)) return false;

				var outSquare = BoardManager.Instance.GetSquare(portalModel.outPosition);
				if (outSquare.IsEmpty())
				{
					if (BoardManager.Instance.IsLocked(portalModel.outPosition)) return false;

					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// The entry's piece animates down into the square below the entry, and its container is
		/// destroyed when that fall ends. A copy is built one square above the exit and dropped
		/// into the exit by gravity.
		/// </summary>
		public bool ActPortal(SquarePosition portalInPosition)
		{
			PortalModel portalModel = this.portalInDict[portalInPosition].portalModel;
			if (this.CanPassPortal(portalInPosition))
			{
				var controller = ContainerManager.Instance.GetContainerController(portalInPosition);
				var inSquare = BoardManager.Instance.GetSquare(portalModel.inPosition);
				var intransitSquare = BoardManager.Instance.GetSquare(portalModel.inPosition + SquarePosition.Down);
				var outSquare = BoardManager.Instance.GetSquare(portalModel.outPosition);
				var outtransitSquare = BoardManager.Instance.GetSquare(portalModel.outPosition + SquarePosition.Up);

				ContainerModel transferContainer = inSquare.container;
				controller.AnimatePortalIn();

				//fall down transit square
				GravityPath path = new GravityPath();
				path.from = inSquare.pos;
				path.to = intransitSquare.pos;
				// The callbacks capture the variable itself, so they read the value
				// RemoveContainerAt stores below rather than -1.
				int guid = -1;
				controller.AnimateTo(path,
					() => // on start falling
					{
						GravityManager.Instance.CheckSquareGravity(inSquare.pos);
					},
					() => //on end falling
					{
						ContainerManager.Instance.DestroyContainerOf(guid);
					},
					() => // on end animation
					{
					});

				//remove none-animating container in portal in square
				guid = ContainerManager.Instance.RemoveContainerAt(inSquare);
				inSquare.container = null;

				//create new container in out transit square and pooping out
				this.CreateContainerForPortalOut(outtransitSquare.pos, transferContainer);
				var outController = ContainerManager.Instance.GetContainerController(outtransitSquare);

				outController.lastCurveIndex = controller.lastCurveIndex - 4;
				outController.AnimatePortalOut();

				//fall down out square
				GravityManager.Instance.CheckSquareGravity(outtransitSquare.pos);

				this.portalInDict[portalModel.inPosition].PlayInAction();
				this.portalOutDict[portalModel.outPosition].PlayOutAction();
				return true;
			}

			return false;
		}

		/// <summary>
		/// Obstacle models come first, then their objects, then the drop. The spawn counts as
		/// special if any obstacle is a generator type, the drop is a power-up, or the drop is
		/// CookieAnimal1.
		/// </summary>
		private void CreateContainerForSpawn(SquarePosition position, bool isGenerator, DropType dropType, List<ObstacleType> obstacleTypes)
		{
			var newPosition = position + SquarePosition.Up;

			bool isSpecial = false;

			foreach (var obstacleType in obstacleTypes)
			{
				ObstacleManager.Instance.CreateObstacleModel(BoardManager.Instance.GetSquare(newPosition), obstacleType);
				isSpecial = isSpecial || ObstacleManager.Instance.IsGeneratorType(obstacleType);
			}

			ObstacleManager.Instance.CreateObstacleObjectsFromModel(newPosition);

			if (dropType != DropType.None)
			{
				DropManager.Instance.CreateDrop(newPosition, dropType, false);
			}

			// Each spawned power-up is recorded in the metrics.
			var isDropCheck = PowerUpManager.Instance.IsPowerUp(dropType);

			if (isDropCheck)
			{
				MetricsManager.Instance.RecordCreatedPowerUp();
			}

			isSpecial = isSpecial || isDropCheck || dropType == DropType.CookieAnimal1;

			var square = BoardManager.Instance.GetSquare(newPosition);
			var container = ContainerManager.Instance.GetContainerController(square);
			container.AnimateSpawn(isGenerator, isSpecial);

			// The gravity check lets the new container fall into the spawn square below.
			GravityManager.Instance.CheckSquareGravity(newPosition);
		}

		/// <summary>
		/// Rebuilds the drop and only the non-static obstacles at the new position. Each recreated
		/// type is passed to LimitManager.DeleteFromLevelCounter right after it is created.
		/// </summary>
		private void CreateContainerForPortalOut(SquarePosition position, ContainerModel containerModel)
		{
			if (containerModel.HasDrop())
			{
				DropManager.Instance.CreateDrop(position, containerModel.drop.type, false);
				LimitManager.Instance.DeleteFromLevelCounter(containerModel.drop.type);
			}

			if (containerModel.HasObstacle())
			{
				// Non-static obstacles are gathered into a separate list first, and only that list
				// is iterated when creating new models.
				var obstacleCopy = new List<ObstacleModel>();
				foreach (var obstacle in containerModel.obstacles)
				{
					if (!obstacle.isStatic)
					{
						obstacleCopy.Add(obstacle);
					}
				}


				foreach (var obstacle in obstacleCopy)
				{
					ObstacleManager.Instance.CreateObstacleModel(BoardManager.Instance.GetSquare(position), obstacle.type);
					LimitManager.Instance.DeleteFromLevelCounter(obstacle.type);
				}

				ObstacleManager.Instance.CreateObstacleObjectsFromModel(position);
			}
		}

		/// <summary>
		/// A one-way switch that stays on until Clear.
		/// </summary>
		public void SetAdditionalDropMode()
		{
			this.additionalDropMode = true;
		}

		/// <summary>
		/// StopAllCoroutines halts every spawn loop on this component, and clearing the map lets
		/// ActSpawner start new ones later.
		/// </summary>
		public void DisableAllSpawners()
		{
			this.disableSpawn = true;
			this.StopAllCoroutines();
			this.spawnCoroutines.Clear();
		}

		/// <summary>
		/// Each flagged spawn point is started again once; portal exits are included only if they
		/// are also flagged as spawn points.
		/// </summary>
		public void EnableAllSpawners()
		{
			this.disableSpawn = false;
			foreach (var item in this.spawnPoints)
			{
				this.ActSpawner(item.pos);
			}
		}

		/// <summary>
		/// A flagged square counts only if no wall separates it from the square above. An unflagged
		/// portal exit counts if there is no wall above it and its entry square is empty or holds a
		/// movable piece.
		/// </summary>
		public bool IsSpawnPoint(SquarePosition pos)
		{
			var square = BoardManager.Instance.GetSquare(pos);
            // Beside being spawn point, top square should not have wall between them.
			if (square.isSpawnPoint) return !WallManager.Instance.IsWallBlockingBetween(pos, pos + SquarePosition.Up);

			if (this.IsPortalOutPoint(pos) && !WallManager.Instance.IsWallBlockingBetween(pos, pos + SquarePosition.Up))
			{
				SquareModel inPosition = BoardManager.Instance.GetSquare(this.portalOutDict[pos].portalModel.inPosition);
				return inPosition.IsEmpty() || inPosition.CanMove();
			}

			return false;
		}

		public bool IsPortalInPoint(SquarePosition pos)
		{
			return this.portalInDict.ContainsKey(pos);
		}

		public bool IsPortalOutPoint(SquarePosition pos)
		{
			return this.portalOutDict.ContainsKey(pos);
		}

		public SquarePosition GetPortalInPointOf(SquarePosition pos)
		{
			return this.portalOutDict[pos].portalModel.inPosition;
		}

		public SquarePosition GetPortalOutPointOf(SquarePosition pos)
		{
			return this.portalInDict[pos].portalModel.outPosition;
		}

		/// <summary>
		/// True for types outside dropTypeLimitMap, but always false once the board state is
		/// Complete.
		/// </summary>
		public bool IsLimitedDrop(DropType dropType)
		{
			return !dropTypeLimitMap.Contains(dropType) && StateManager.Instance.state != BoardState.Complete;
		}

		/// <summary>
		/// Resets the drop mode, stops all loops, and destroys the portal and generator objects.
		/// disableSpawn and spawnPoints are left for Init to reset.
		/// </summary>
		public void Clear()
		{
			this.additionalDropMode = false;
			this.StopAllCoroutines();

			this.spawnCoroutines.Clear();

			foreach (var item in this.portalInDict.Values)
			{
				Destroy(item.gameObject);
			}

			foreach (var item in this.portalOutDict.Values)
			{
				Destroy(item.gameObject);
			}
			this.portalInDict.Clear();
			this.portalOutDict.Clear();

			foreach (var item in this.generatorObjects.Values)
			{
				Destroy(item.gameObject);
			}
			this.generatorObjects.Clear();
		}
	}
}
