/*
 * Handles two kinds of booster: boosters picked before a level and the in-game hammer and rainbow
 * hammer. InitLevel stores the level and the picked boosters. RegisterMove starts
 * WaitAndActivateBoosters when the made-move count equals the level's activation move. That
 * coroutine locks input, waits until the AnimationTracker reports no running animations, and then
 * places power-ups or flies the plane animation. A hammer use spends one from the inventory,
 * deselects the hammer and spawns an animation. The animation's touch event changes the board, its
 * release event runs gravity and unlocks input, and its completion event destroys it and
 * unregisters its tracker key.
 */
using DG.Tweening;
using com.calnero.managers.inventoryManager;
using com.calnero.managers.exchangeManager;
using UnityEngine;
using Zenject;
using System.Collections.Generic;
using UnityEngine.UI;
using System;
using System.Collections;

namespace Match3
{
	public class BoosterManager : MonoBehaviour
	{
		[Inject]
		InventoryManager inventoryManager;

		[Inject]
		TutorialManager tutorialManager;

		[Inject]
		LifeManager lifeManager;

		[Inject]
		Match3ResultTracker match3ResultTracker;

		/// <summary>
		/// Set in Awake, so the most recently awakened manager is the one reached through it,
		/// including by WaitAndActivateBoosters.
		/// </summary>
		public static BoosterManager Instance;

		public GameObject powerUpCreateParticle;

		public Camera camera;
		public Image leftPanelFade;
		public List<Image> backgroundFades;

		public Transform hammerPlaceholder;
		public Transform rainbowHammerPlaceholder;
		public GameObject doublePlaneAnimation;
		public GameObject hammerAnimation;
		public GameObject rainbowHammerAnimation;
		public GameObject rainbowNotUsableTween;
		public GameObject hammerNotUsableTween;
		/// <summary>
		/// Both flags are cleared by InitLevel and otherwise only change through SetHammerSelection
		/// and SetRainbowHammerSelection.
		/// </summary>
		bool isHammerSelected;
		bool isRainbowHammerSelected;

		public Match3BoosterItem hammerUIitem;
		public Match3BoosterItem rainbowHammerUIitem;

		LevelModel levelModel;
		/// <summary>
		/// Replaced by InitLevel. Keys are the chosen booster types, and the bool value decides in
		/// SpendBoosters whether a type is charged.
		/// </summary>
		BoosterSelections selectedBoosters = new BoosterSelections();

		void Awake()
		{
			Instance = this;
		}

		/// <summary>
		/// Only stores state and clears the hammer flags; nothing is taken from the inventory here.
		/// </summary>
		public void InitLevel(LevelModel levelModel, BoosterSelections selectedBoosters)
		{
			this.levelModel = levelModel;
			this.selectedBoosters = selectedBoosters;
			isHammerSelected = false;
			isRainbowHammerSelected = false;
		}

		public bool IsAnyBoosterSelected()
		{
			return selectedBoosters.selections.Count > 0;
		}

		public bool IsDoublePlaneActive()
		{
			return selectedBoosters.selections.ContainsKey(BoosterType.DoublePlanes);
		}

		public int GetBoosterActivationMove()
		{
			return levelModel.activateBoostersAt;
		}

		/// <summary>
		/// Charges one unit for each selected type whose value is false, passing the type as the
		/// item id; types marked true are skipped. Example: {Rainbow: false, DoublePlanes: true}
		/// spends only Rainbow.
		/// </summary>
		public void SpendBoosters(int reasonId)
		{
			if (IsAnyBoosterSelected())
			{
				foreach (BoosterType boosterType in selectedBoosters.selections.Keys)
				{
					if (!selectedBoosters.selections[boosterType])
					{
						SpendBooster(boosterType, reasonId, (int)boosterType);
					}
				}
			}
		}

		/// <summary>
		/// Reads the current inventory count first. Metrics, the -1 exchange and the use log all
		/// happen only when the count is above zero, so at zero the call does nothing and raises no
		/// error.
		/// </summary>
		public void SpendBooster(BoosterType boosterType, int reasonId, int reasonItemId = 0)
		{
			int boosterCount = inventoryManager.GetValue(ExchangeType.BoosterInventory, (int)boosterType);
			if (boosterCount > 0)
			{
				MetricsManager.Instance.RecordBoosterUse(boosterType);
				inventoryManager.Process(new ExchangeData(ExchangeType.BoosterInventory, (int)boosterType, -1), reasonId, (int)boosterType, MetricsManager.Instance.GenerateLogExtras());
				MetricsManager.Instance.SendBoosterUseLog(boosterType);
			}
		}

		/// <summary>
		/// With selections, the callback fires after a fixed one-second DOTween interval, whether
		/// or not the created power-ups or the plane have finished. With no selections it runs at
		/// once, synchronously. Types other than the three handled here, such as Hammer, are
		/// ignored.
		/// </summary>
		public void ActivateBoosters(Action activationComplete)
		{
			bool doublePlaneAnimationStarted = false;
			if (selectedBoosters.selections.Count > 0)
			{
				foreach (BoosterType boosterType in selectedBoosters.selections.Keys)
				{
					if (boosterType == BoosterType.BombAndFirework)
					{
						CreatePowerUps(DropType.Bomb, DropType.FireworkHorizontal, DropType.FireworkVertical);
					}
					else if (boosterType == BoosterType.Rainbow)
					{
						CreatePowerUps(DropType.Rainbow);
					}
					else if (boosterType == BoosterType.DoublePlanes)
					{
						if (!doublePlaneAnimationStarted)
						{
							doublePlaneAnimationStarted = true;
							PlayDoublePlaneAnimation();
						}
					}
				}
				DOTween.Sequence().AppendInterval(1).OnComplete(delegate
				{
					activationComplete();
				});
			}
			else
			{
				activationComplete();
			}
		}

		/// <summary>
		/// Pairs the i-th random position with the i-th power-up and drops any extras. Example: two
		/// positions for Bomb, FireworkHorizontal and FireworkVertical create only the bomb and the
		/// horizontal firework.
		/// </summary>
		public void CreatePowerUps(params DropType[] powerUps)
		{
			List<SquareModel> unlockedPoints = StateManager.Instance.RandomPowerUpPositions();
			int powerUpCount = Math.Min(unlockedPoints.Count, powerUps.Length);
			for (int count = 0; count < powerUpCount; count++)
			{
				CreatePowerUpAt(unlockedPoints[count].pos, powerUps[count]);
			}
		}

		/// <summary>
		/// Recommends only when the tracker reports a losing streak and exactly one life remains.
		/// It then picks at random among the boosters whose claim tutorial is complete, and returns
		/// None if there are none or the conditions fail.
		/// </summary>
		public BoosterType CheckRecommendation()
		{
			if (match3ResultTracker.GetPerformanceConclusion(false) == Match3PerformanceType.LosesInRow && lifeManager.GetLife() == 1)
			{
				List<BoosterType> availableBoosters = new List<BoosterType>();
				if (tutorialManager.IsTutorialComplete(TutorialDataType.BoosterBombFireworkClaim))
				{
					availableBoosters.Add(BoosterType.BombAndFirework);
				}
				if (tutorialManager.IsTutorialComplete(TutorialDataType.BoosterRainbowClaim))
				{
					availableBoosters.Add(BoosterType.Rainbow);
				}
				if (tutorialManager.IsTutorialComplete(TutorialDataType.BoosterDoublePlaneClaim))
				{
					availableBoosters.Add(BoosterType.DoublePlanes);
				}
				if (availableBoosters.Count > 0)
				{
					return availableBoosters.GetRandomElement();
				}
				else
				{
					return BoosterType.None;
				}
			}
			return BoosterType.None;
		}

		/// <summary>
		/// Finds the screen diagonal in world space at the near clip plane. The plane starts 3
		/// units before the bottom-left corner along that diagonal and ends 20 units past the
		/// top-right. Rotating by moveAngle - 90 turns the prefab's up axis onto the path. Because
		/// the tween is speed based, animationSpeed is units per second, so the flight time grows
		/// with screen size.
		/// </summary>
		public void PlayDoublePlaneAnimation()
		{
			Vector3 screenBottomLeft = camera.ScreenToWorldPoint(new Vector3(0, 0, camera.nearClipPlane));
			Vector3 screenTopRight = camera.ScreenToWorldPoint(new Vector3(camera.pixelWidth, camera.pixelHeight, camera.nearClipPlane));
			Vector2 moveDirection = screenTopRight - screenBottomLeft;
			float moveAngle = Vector2.SignedAngle(Vector2.right, moveDirection);
			Vector3 left = screenBottomLeft - (Vector3)moveDirection.normalized * 3;
			Vector3 right = screenTopRight + (Vector3)moveDirection.normalized * 20;

			GameObject animationObj = Instantiate(doublePlaneAnimation, left, Quaternion.identity);
			DoublePlaneAnimationComponent animationComponent = animationObj.GetComponent<DoublePlaneAnimationComponent>();
			animationObj.transform.Rotate(0, 0, moveAngle - 90);

			animationObj.transform.DOMove(right, animationComponent.animationSpeed).SetSpeedBased().SetEase(animationComponent.easeType).OnComplete(() =>
			{
				Destroy(animationObj);
			});
		}

		/// <summary>
		/// Call once per move. The check is exact equality, so activation starts only on the move
		/// where the count equals activateBoostersAt.
		/// </summary>
		public void RegisterMove()
		{
			if (GetBoosterActivationMove() == LimitManager.Instance.GetMadeMoves())
			{
				StartCoroutine(WaitAndActivateBoosters());
			}
		}

		/// <summary>
		/// Polls every 0.25 s until no tracked animation remains, then waits another 0.5 s. Input
		/// stays locked until ActivateBoosters' callback, which comes at least one more second
		/// later when boosters are selected.
		/// </summary>
		public IEnumerator WaitAndActivateBoosters()
		{
			StateManager.Instance.LockUserActions();
			while ((AnimationTracker.Instance.GetRegisteredAnimaitonCount()) != 0)
			{
				yield return new WaitForSeconds(0.25f);
			}
			yield return new WaitForSeconds(0.5f);
			BoosterManager.Instance.ActivateBoosters(() =>
			{
				StateManager.Instance.UnlockUserActions();
			});
		}

		/// <summary>
		/// DOKill stops any running colour or fade tween first, so FadeOut and FadeIn can interrupt
		/// each other without two tweens fighting over the same Image.
		/// </summary>
		public void FadeOut()
		{
			foreach (Image background in backgroundFades)
			{
				background.DOKill();
				background.DOColor(new Color(0.4f, 0.4f, 0.4f, 1), 0.4f);
			}
			leftPanelFade.DOKill();
			leftPanelFade.gameObject.SetActive(true);
			leftPanelFade.DOFade(0.5f, 0.5f);
		}

		/// <summary>
		/// The panel is faded only if it is active, and it is deactivated once its alpha reaches
		/// zero. A FadeOut during that fade kills the tween before its completion callback runs, so
		/// the panel stays shown.
		/// </summary>
		public void FadeIn()
		{
			foreach (Image background in backgroundFades)
			{
				background.DOKill();
				background.DOColor(Color.white, 0.5f);
			}
			leftPanelFade.DOKill();
			if (leftPanelFade.gameObject.activeSelf)
			{
				leftPanelFade.DOFade(0, 0.5f).OnComplete(() =>
				{
					leftPanelFade.gameObject.SetActive(false);
				});
			}
		}

		/// <summary>
		/// Clears hints and any pending board selection before toggling the hammer colliders.
		/// Selecting moves the UI item under hammerPlaceholder; deselecting puts it back under the
		/// fade panel's parent as the first sibling.
		/// </summary>
		public void SetHammerSelection(bool selected)
		{
			isHammerSelected = selected;
			HintManager.Instance.Reset();
			PlayerControlManager.Instance.CancelSelection();
			BoardManager.Instance.ToggleHammerColliders(selected);
			if (selected)
			{
				hammerUIitem.transform.SetParent(hammerPlaceholder);
				FadeOut();
				HideHammerHint();
			}
			else
			{
				hammerUIitem.transform.SetParent(leftPanelFade.transform.parent);
				hammerUIitem.transform.SetAsFirstSibling();
				FadeIn();
			}
		}

		public bool IsHammerSelected()
		{
			return isHammerSelected;
		}

		/// <summary>
		/// Same flow as SetHammerSelection, using the rainbow hammer's item and placeholder. It
		/// toggles the same hammer colliders.
		/// </summary>
		public void SetRainbowHammerSelection(bool selected)
		{
			isRainbowHammerSelected = selected;
			HintManager.Instance.Reset();
			PlayerControlManager.Instance.CancelSelection();
			BoardManager.Instance.ToggleHammerColliders(selected);
			if (selected)
			{
				rainbowHammerUIitem.transform.SetParent(rainbowHammerPlaceholder);
				FadeOut();
				HideRainbowHammerHint();
			}
			else
			{
				rainbowHammerUIitem.transform.SetParent(leftPanelFade.transform.parent);
				rainbowHammerUIitem.transform.SetAsFirstSibling();
				FadeIn();
			}
		}

		public bool IsRainbowHammerSelected()
		{
			return isRainbowHammerSelected;
		}

		/// <summary>
		/// Order matters: input is locked, one hammer is spent, the selection is cleared and the
		/// views refreshed before any animation starts. The tracker key is registered before the
		/// animation exists, so WaitAndActivateBoosters already counts it as running.
		/// </summary>
		public void UseHammerOn(SquarePosition position)
		{
			Match3TutorialManager.Instance.SendBoardClickAction();

			HintManager.Instance.DisableHints();
			StateManager.Instance.LockUserActions();
			LimitManager.Instance.MakeFirstMoveActions();
			BoardManager.Instance.AnimateSquareView(position);

			SpendBooster(BoosterType.Hammer, 100014, 4);

			SetHammerSelection(false);
			RefreshViews();

			//To wait animation
			string trackerKey = AnimationTracker.Instance.RegisterAnimation("Hammer" + position);

			GameObject hammer = Instantiate(hammerAnimation, BoardManager.Instance.SquarePositionToRealGlobalPosition(position), Quaternion.identity);
			hammer.transform.SetParent(BoardManager.Instance.animationsRoot);
			HammerAnimationComponent component = hammer.GetComponent<HammerAnimationComponent>();

			// The board is changed only when the hammer touches down, so the square is read again
			// here; a square locked by then is left untouched.
			component.RegisterTriggerTouchEvent(() =>
			{
				camera.DOShakePosition(component.CameraShakeDuration, component.CameraShakeStrength, component.CameraShakeVibrato);

				if (!BoardManager.Instance.IsLocked(position))
				{
					SquareModel square = BoardManager.Instance.GetSquare(position);

					if (square.HasDrop() && !square.HasObstacle())
					{
						DropType dropType = square.container.drop.type;

						// A rainbow power-up is consumed with no colour, counted toward the
						// Rainbow target and its container removed. Any other power-up fires
						// through UsePowerUp.
						if (PowerUpManager.Instance.IsPowerUp(square))
						{
							if (PowerUpManager.Instance.GetPowerUpType(position) == DropType.Rainbow)
							{
								new RainbowConsumer().ConsumeRainbow(position, null, DropType.None);
								TargetManager.Instance.AddToTarget(TargetType.Rainbow);
								ContainerManager.Instance.DestroyContainerOf(ContainerManager.Instance.RemoveContainerAt(square));
							}
							else
							{
								PowerUpManager.Instance.UsePowerUp(position);
							}
						}
						else if (!DropManager.Instance.IsCookie(square.container.drop.type))
						{
							TargetManager.Instance.CreateDropTween(square.pos, dropType);
							ContainerManager.Instance.DestroyContainerOf(ContainerManager.Instance.RemoveContainerAt(square));
							TriggerRouter.TriggerAround(position, TriggerSource.Neighbor);
							foreach (SquarePosition neighbour in SquarePosition.FourNeighbours)
							{
								SquarePosition neighbourPos = position + neighbour;
								BlockModel blockModel = BlockManager.Instance.GetBlock(neighbourPos);
								if (blockModel != null && blockModel.type == BlockType.SmoothieBlock)
								{
									TriggerRouter.Trigger(neighbourPos, TriggerSource.DropDestroy, dropType);
								}
							}
						}
						else
						{
							//To avoid sprite flickering.
						}
						if (GnomeManager.Instance.GetIceObstacle(position) != null)
						{
							TriggerRouter.Trigger(position, TriggerSource.Hammer);
						}
					}
					else if (square.HasObstacle())
					{
						TriggerRouter.Trigger(position, TriggerSource.Hammer);
					}
					else if (ObstacleManager.Instance.GetPriorObstacle(position) != null)
					{
						TriggerRouter.Trigger(position, TriggerSource.Hammer);
					}
					else if (BlockManager.Instance.GetBlock(position) != null)
					{
						TriggerRouter.Trigger(position, TriggerSource.Hammer);
					}
					else if (GnomeManager.Instance.GetIceObstacle(position) != null)
					{
						TriggerRouter.Trigger(position, TriggerSource.Hammer);
					}
				}
			});

			// Input is unlocked on release, before the animation completes. The tracker key stays
			// registered until the completion event.
			component.RegisterTriggerReleaseEvent(() =>
			{
				//Runs gravity, if the hammer triggers something empty.
				GravityManager.Instance.CheckSquareGravity(position);

				StateManager.Instance.UnlockUserActions();
				HintManager.Instance.EnableHints();
			});

			component.RegisterAnimationCompleteEvent(() =>
			{

				Destroy(hammer.gameObject);

				//Hammer animation end
				AnimationTracker.Instance.UnregisterAnimation(trackerKey);
			});
		}

		/// <summary>
		/// Follows UseHammerOn's branch order, except that a block qualifies only when it is a
		/// CupcakeBlock or PieBlock, and that is checked before a square obstacle. Cookie drops and
		/// locked squares return false.
		/// </summary>
		public bool CanUseHammerOn(SquarePosition position)
		{
			if (!BoardManager.Instance.IsLocked(position))
			{
				SquareModel square = BoardManager.Instance.GetSquare(position);
				if (square.HasDrop() && !square.HasObstacle())
				{
					if (PowerUpManager.Instance.IsPowerUp(square))
					{
						return true;
					}
					else if (!DropManager.Instance.IsCookie(square.container.drop.type))
					{
						return true;
					}
					else
					{
						return false;
					}
				}
				else if (BlockManager.Instance.GetBlock(position) != null)
				{
					BlockType type = BlockManager.Instance.GetBlock(position).type;
					return type == BlockType.CupcakeBlock || type == BlockType.PieBlock;
				}
				else if (square.HasObstacle())
				{
					return true;
				}
				else if (GnomeManager.Instance.GetIceObstacle(position) != null)
				{
					return true;
				}
				else
				{
					return false;
				}

			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// Same sequence as UseHammerOn with the rainbow hammer's prefab and inventory entry. The
		/// touch event hands the square's drop type to ConsumeRainbowHammer instead of destroying
		/// one square.
		/// </summary>
		public void UseRainbowHammerOn(SquarePosition position)
		{
			Match3TutorialManager.Instance.SendBoardClickAction();

			HintManager.Instance.DisableHints();

			LimitManager.Instance.MakeFirstMoveActions();

			StateManager.Instance.LockUserActions();
			BoardManager.Instance.AnimateSquareView(position);

			SpendBooster(BoosterType.RainbowHammer, 100014, 5);

			SetRainbowHammerSelection(false);
			RefreshViews();

			//To wait animation
			string trackerKey = AnimationTracker.Instance.RegisterAnimation("RainbowHammer" + position);

			GameObject hammer = Instantiate(rainbowHammerAnimation, BoardManager.Instance.SquarePositionToRealGlobalPosition(position), Quaternion.identity);
			hammer.transform.SetParent(BoardManager.Instance.animationsRoot);
			HammerAnimationComponent component = hammer.GetComponent<HammerAnimationComponent>();

			component.RegisterTriggerTouchEvent(() =>
			{
				camera.DOShakePosition(component.CameraShakeDuration, component.CameraShakeStrength, component.CameraShakeVibrato);
				if (!BoardManager.Instance.IsLocked(position))
				{
					SquareModel square = BoardManager.Instance.GetSquare(position);
					if (square.HasDrop() && !square.HasObstacle())
					{
						if (!PowerUpManager.Instance.IsPowerUp(square) || !DropManager.Instance.IsCookie(square.container.drop.type))
						{
							DropType dropType = square.container.drop.type;
							new RainbowConsumer().ConsumeRainbowHammer(position, dropType);
						}
					}
				}

			});

			component.RegisterTriggerReleaseEvent(() =>
			{
				//Runs gravity, if the hammer triggers something empty.
				GravityManager.Instance.CheckSquareGravity(position);

				StateManager.Instance.UnlockUserActions();
				HintManager.Instance.EnableHints();
			});

			component.RegisterAnimationCompleteEvent(() =>
			{
				Destroy(hammer.gameObject);

				//Hammer animation end
				AnimationTracker.Instance.UnregisterAnimation(trackerKey);
			});
		}

		/// <summary>
		/// True only for an unlocked square holding a drop with no obstacle, where the drop is
		/// neither a power-up nor a cookie.
		/// </summary>
		public bool CanUseRainbowHammerOn(SquarePosition position)
		{
			if (!BoardManager.Instance.IsLocked(position))
			{
				SquareModel square = BoardManager.Instance.GetSquare(position);
				if (square.HasDrop() && !square.HasObstacle() && !PowerUpManager.Instance.IsPowerUp(square) && !DropManager.Instance.IsCookie(square.container.drop.type))
				{
					return true;
				}
				return false;
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// The object is spawned under dropTweenContainer. Its local position is reset and then its
		/// world position is set to the square. It then rises 100 anchored units over 0.5 s with
		/// InCubic easing and is destroyed at the end.
		/// </summary>
		public void CreateRainbowHammerNotUsableTween(SquarePosition position)
		{
			Vector3 startPosition = BoardManager.Instance.SquarePositionToRealGlobalPosition(position);
			GameObject tweenObj = GameObject.Instantiate(rainbowNotUsableTween, startPosition, Quaternion.identity, TargetManager.Instance.dropTweenContainer);
			tweenObj.transform.localPosition = Vector3.zero;
			tweenObj.transform.position = startPosition;
			RectTransform rewardTr = tweenObj.GetComponent<RectTransform>();
			DOTween.Sequence().Append(
				rewardTr.DOAnchorPosY(100, 0.5f).SetRelative().SetEase(DG.Tweening.Ease.InCubic)
			).OnComplete(() =>
			{
				Destroy(tweenObj);
			});
		}

		public void CreateHammerNotUsableTween(SquarePosition position)
		{
			Vector3 startPosition = BoardManager.Instance.SquarePositionToRealGlobalPosition(position);
			GameObject tweenObj = GameObject.Instantiate(hammerNotUsableTween, startPosition, Quaternion.identity, TargetManager.Instance.dropTweenContainer);
			tweenObj.transform.localPosition = Vector3.zero;
			tweenObj.transform.position = startPosition;
			RectTransform rewardTr = tweenObj.GetComponent<RectTransform>();
			DOTween.Sequence().Append(
				rewardTr.DOAnchorPosY(100, 0.5f).SetRelative().SetEase(DG.Tweening.Ease.InCubic)
			).OnComplete(() =>
			{
				Destroy(tweenObj);
			});
		}

		public void ShowHammerHint()
		{
			hammerUIitem.ShowHint();
		}
		public void HideHammerHint()
		{
			hammerUIitem.HideHint();
		}
		public void ShowRainbowHammerHint()
		{
			rainbowHammerUIitem.ShowHint();
		}
		public void HideRainbowHammerHint()
		{
			rainbowHammerUIitem.HideHint();
		}

		/// <summary>
		/// Removes and destroys the square's current container before creating the power-up there.
		/// The particle is parented under animationsRoot, and both creation callbacks are empty.
		/// </summary>
		public void CreatePowerUpAt(SquarePosition position, DropType powerUpType)
		{
			GameObject powerUpAnimation = GameObject.Instantiate(powerUpCreateParticle, BoardManager.Instance.SquarePositionToRealGlobalPosition(position), Quaternion.identity);
			powerUpAnimation.transform.SetParent(BoardManager.Instance.animationsRoot);
			SquareModel square = BoardManager.Instance.GetSquare(position);
			ContainerManager.Instance.DestroyContainerOf(ContainerManager.Instance.RemoveContainerAt(square));
			DropManager.Instance.CreatePowerUp(square.pos, powerUpType, true, () =>
			{
			}, () =>
			{
			});
		}

		/// <summary>
		/// The null checks let a scene run without one or both hammer UI items.
		/// </summary>
		public void RefreshViews()
		{
			if (hammerUIitem != null)
			{
				hammerUIitem.ResetView();
			}
			if (rainbowHammerUIitem != null)
			{
				rainbowHammerUIitem.ResetView();
			}
		}

		public void RefreshViewsAfterBuy()
		{
			if (hammerUIitem != null)
			{
				hammerUIitem.RefreshAfterBuy();
			}
			if (rainbowHammerUIitem != null)
			{
				rainbowHammerUIitem.RefreshAfterBuy();
			}
		}

		public void Clear()
		{

		}
	}
}
