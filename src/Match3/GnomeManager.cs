/*
 * Tracks gnomes that span several board squares and the ice layers on those squares, keeping
 * per-square ice models, their spawned views, and each gnome's model and view. Ice models must be
 * registered through CreateIceObstacleModel before InitLevel, which spawns the gnomes, spawns
 * views for registered ice and then sets each gnome's visibility. Hits go through
 * DecreaseIceDurability, which steps ice down to its decreased type or destroys it, then re-checks
 * the covered gnome's visibility. CheckGnomes releases each gnome with no ice model left on any of
 * its squares. Clear despawns the tracked views and empties all four maps.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections.Generic;

namespace Match3
{
	public class GnomeManager : MonoBehaviour
	{
		public static GnomeManager Instance;

		public Sprite gnomeSprite;
		public Transform gnomeRoot;
		public GameObject gnomePrefab;
		public GameObject icePrefab;

		/// <summary>
		/// Maps every template square of a gnome to its model, so one multi-square gnome appears
		/// under several keys.
		/// </summary>
		private Dictionary<SquarePosition, GnomeModel> gnomesByPosition = new Dictionary<SquarePosition, GnomeModel>();
		/// <summary>
		/// One entry per tracked gnome, mapping its model to the spawned view; CheckGnomes removes
		/// entries and Clear despawns the rest.
		/// </summary>
		private Dictionary<GnomeModel, GameObject> gnomes = new Dictionary<GnomeModel, GameObject>();
		/// <summary>
		/// Ice state per square; a square can have a model here before it has a view in
		/// iceObstacleObjects.
		/// </summary>
		private Dictionary<SquarePosition, ObstacleModel> iceObstacleModels = new Dictionary<SquarePosition, ObstacleModel>();
		private Dictionary<SquarePosition, ObstacleController> iceObstacleObjects = new Dictionary<SquarePosition, ObstacleController>();

		private void Awake()
		{
			Instance = this;
		}

		public void InitLevel(LevelModel levelModel)
		{
			foreach(var gnome in levelModel.gnomes)
			{
				CreateGnome(gnome.basePosition, gnome.type);
			}

			foreach (SquareModel sm in levelModel.squares.Values)
			{
				CreateIceObstacleObjectsFromModel(sm.pos);
			}

			InitGnomeViews();
		}

		public void CreateIceObstacleModel(SquareModel square, ObstacleType obstacleType)
		{
			ObstacleModel model = ObstacleModelFactory.Create(obstacleType, square.pos);
			// Add throws if the square already has an ice model, so each square can be registered
			// once until Clear.
			iceObstacleModels.Add(square.pos, model);
			LimitManager.Instance.AddToCounter(square, obstacleType);
		}

		public void CreateIceObstacleObjectsFromModel(SquarePosition position)
		{
			// Spawns only when a model exists and no view does, so repeated calls for one square
			// are harmless.
			if(iceObstacleModels.ContainsKey(position) && !iceObstacleObjects.ContainsKey(position))
			{
				GameObject iceObject = TrashMan.spawn(icePrefab, BoardManager.Instance.SquarePositionToRealGlobalPosition(position), Quaternion.identity);
				iceObject.transform.SetParent(gnomeRoot);

				var obstacleController = iceObject.GetComponent<ObstacleController>();

				obstacleController.SetModel(iceObstacleModels[position]);
				obstacleController.UpdateView();

				iceObstacleObjects.Add(position, obstacleController);
			}
		}

		public void CreateGnome(SquarePosition position, GnomeType gnomeType)
		{
			// GnomeType.None creates nothing.
			if(gnomeType != GnomeType.None)
			{
				GnomeModel gnomeModel = GnomeModelFactory.Create(position, gnomeType);

				GameObject newGnome = TrashMan.spawn(gnomePrefab, BoardManager.Instance.SquarePositionToRealGlobalPosition(position), Quaternion.identity);

				newGnome.transform.SetParent(gnomeRoot);
				newGnome.transform.localRotation = Quaternion.identity;
				newGnome.transform.localScale = Vector3.one;
				newGnome.GetComponent<GnomeController>().SetModel(gnomeModel);

				gnomes.Add(gnomeModel, newGnome);

				foreach(SquarePosition gsqpos in gnomeModel.templatePositions)
				{
					// Add throws when two gnomes share a template square.
					gnomesByPosition.Add(gsqpos, gnomeModel);
				}
			}
		}

		public void CheckGnomes()
		{
			List<GnomeModel> removeGnomes = new List<GnomeModel>();

			// Removals are collected first because changing gnomes while enumerating its keys
			// would throw.
			foreach(GnomeModel gmodel in gnomes.Keys)
			{
				bool removeFlag = false;

				foreach(SquarePosition gsqpos in gmodel.templatePositions)
				{
					// Any ice model left on any template square keeps the gnome; only gnomes whose
					// squares are all clear are released.
					if(GetIceObstacle(gsqpos) != null)
					{
						removeFlag = true;
					}
				}

				if(!removeFlag)
				{
					removeGnomes.Add(gmodel);
				}
			}

			foreach(GnomeModel gmodel in removeGnomes)
			{
				foreach(SquarePosition gsqpos in gmodel.templatePositions)
				{
					// Every freed square that is not a power-up is triggered with the
					// "GnomeRemove" source.
					if(!PowerUpManager.Instance.IsPowerUp(gsqpos))
					{
						PowerUpManager.Instance.TriggerByPowerUp(-1, gsqpos, DropType.None, "GnomeRemove", true);
					}
				}

				TargetManager.Instance.CreateGnomeTween(gnomes[gmodel]);
				// The view goes to the tween instead of being despawned here, so Clear no longer
				// reaches it.
				gnomes.Remove(gmodel);

				foreach (SquarePosition gsqpos in gmodel.templatePositions)
				{
					gnomesByPosition.Remove(gsqpos);
				}
			}
		}

		public bool ContainsGnome(SquarePosition position)
		{
			return GetGnome(position) != null;
		}

		public ObstacleModel GetIceObstacle(SquarePosition position)
		{
			if (iceObstacleModels.ContainsKey(position))
			{
				return iceObstacleModels[position];
			}
			return null;
		}

		public GnomeModel GetGnome(SquarePosition position)
		{
			if (gnomesByPosition.ContainsKey(position))
			{
				return gnomesByPosition[position];
			}
			return null;
		}

		public void RemoveIceObstacle(SquarePosition position)
		{
			if (iceObstacleModels.ContainsKey(position))
			{
				iceObstacleModels.Remove(position);
			}
		}

		public GameObject GetIceObstacleObject(SquarePosition position)
		{
			if(iceObstacleObjects.ContainsKey(position))
			{
				return iceObstacleObjects[position].gameObject;
			}
			return null;
		}

		public void RemoveIceObstacleObject(SquarePosition position)
		{
			// Drops only the mapping; the spawned ice object stays and Clear will no longer
			// despawn it.
			if(iceObstacleObjects.ContainsKey(position))
			{
				iceObstacleObjects.Remove(position);
			}
		}

		private void ReplaceObstacle(SquarePosition position, ObstacleModel newObstacleModel)
		{
			// Swaps only when the new model is the stage the current one decreases into.
			if (iceObstacleModels.ContainsKey(position) && iceObstacleModels[position].decreasedType == newObstacleModel.type)
			{
				iceObstacleModels[position] = newObstacleModel;
			}
		}

		/// <summary>
		/// Returns Pass when the square has no ice, Deny when the source cannot hit this ice or the
		/// last hit is too recent, and Hit otherwise; Hammer hits skip the source check.
		/// </summary>
		public TriggerResult DecreaseIceDurability(SquarePosition position, TriggerSource source, int sourceId, DropType sourceType = DropType.None)
		{
			var squareModel = BoardManager.Instance.GetSquare(position);

			var iceObstacleModel = GetIceObstacle(position);

			if (iceObstacleModel != null)
			{
				if (iceObstacleModel.CheckTriggerSource(source) || source == TriggerSource.Hammer)
				{
					// With triggerDelay 0.2 and lastHitTime 5.0, a hit at 5.1 gives 0.1 < 0.2 and
					// is denied, while a hit at 5.25 goes through.
					if (Time.timeSinceLevelLoad - iceObstacleModel.lastHitTime < iceObstacleModel.triggerDelay)
						return TriggerResult.Deny;

					iceObstacleModel.lastHitTime = Time.timeSinceLevelLoad;

					// The last stage plays the destroy animation and decrements the limit counter
					// via RemoveObstacle.
					if (iceObstacleModel.durability == 1)
					{
						RemoveObstacle(position);
					}
					else
					{
						// The next stage is a fresh model of the decreased type; indexing
						// iceObstacleObjects requires a spawned view on this square.
						var newModel = ObstacleModelFactory.Create(iceObstacleModel.decreasedType, position);

						iceObstacleObjects[position].AnimateDecrease(position);

						iceObstacleModels[position] = newModel;

						iceObstacleObjects[position].SetModel(newModel);

						ReplaceObstacle(position, newModel);
					}

					// A durability change can reveal or hide the gnome covering this square.
					CheckGnomeView(position);

					return TriggerResult.Hit;
				}

				return TriggerResult.Deny;
			}

			return TriggerResult.Pass;
		}

		#region GnomeView
		private void InitGnomeViews()
		{
			foreach(var gnomeModel in gnomes.Keys)
			{
				CheckGnomeView(gnomeModel);
			}
		}

		public void CheckGnomeView(SquarePosition position)
		{
			var gnomeModel = GetGnome(position);
			if (gnomeModel != null)
			{
				CheckGnomeView(gnomeModel);
			}
		}

		private void CheckGnomeView(GnomeModel gnomeModel)
		{
			// A square counts as hidden by an obstacle with hideGnome, by ice at durability 2, or
			// by a block; hideFlag stops it counting twice.
			int hiddenSquares = 0;

			foreach (SquarePosition gsqpos in gnomeModel.templatePositions) 
			{
				bool hideFlag = false;

				var obstacle = ObstacleManager.Instance.GetPriorObstacle(gsqpos);

				if (obstacle != null && obstacle.hideGnome)
				{
					hiddenSquares++;
					hideFlag = true;
				}

				if (hideFlag == false)
				{
					var iceObstacle = GetIceObstacle(gsqpos);

					if (iceObstacle != null && (iceObstacle as IceObstacleModel).durability == 2)
					{
						hiddenSquares++;

						hideFlag = true;
					}
				}

				if (hideFlag == false)
				{
					if (BlockManager.Instance.GetBlock(gsqpos) != null)
					{
						hiddenSquares++;
						hideFlag = true;
					}
				}
			}

			// Shown unless every square is hidden: with 4 template squares, 3 hidden keeps it
			// active and 4 hidden deactivates it.
			gnomes[gnomeModel].SetActive(!(gnomeModel.templatePositions.Count == hiddenSquares));
		}

		public void HideIce(SquarePosition position)
		{
			if(iceObstacleObjects.ContainsKey(position))
			{
				// Only the view is toggled; model and mapping stay.
				iceObstacleObjects[position].gameObject.SetActive(false);
			}
		}

		public void ShowIce(SquarePosition position)
		{
			if(iceObstacleObjects.ContainsKey(position))
			{
				iceObstacleObjects[position].gameObject.SetActive(true);
			}
		}

		#endregion

		public void RemoveObstacle(SquarePosition position)
		{
			var iceObstacle = GetIceObstacle(position);
			if (iceObstacle != null)
			{
				iceObstacleObjects[position].AnimateDestroy(position);

				LimitManager.Instance.DeleteFromCounter(iceObstacle.type);
			}
		}

		public Dictionary<GnomeModel, GameObject> GetGnomes()
		{
			// The live dictionary is returned, so callers changing it change this manager's state.
			return gnomes;
		}

		public void Clear()
		{
			foreach(var gnomeObject in gnomes.Values)
			{
				TrashMan.despawn(gnomeObject);
			}

			gnomes.Clear();
			gnomesByPosition.Clear();

			foreach (ObstacleController obstacleObject in iceObstacleObjects.Values)
			{
				TrashMan.despawn(obstacleObject.gameObject);
			}

			iceObstacleObjects.Clear();
			iceObstacleModels.Clear();
		}
	}
}
