/*
 * Tracks the level's goals, the pieces still flying toward them, and the table-cloth blocks that
 * can absorb surplus pieces. Each Create...Tween method first picks a destination: the goal panel
 * while a goal still has room, otherwise a registered table-cloth block, otherwise nothing. It
 * then calls CommitTarget at once, so later room checks count the piece in flight, and starts
 * DOTween motion whose completion callback calls PushTarget to apply the amount. AddToTarget
 * updates counts and decides between completing the level and moving to the next board area. That
 * decision waits until no commits are pending. The commits map is the state shared by the room
 * checks, the tweens and the completion logic.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;

namespace Match3
{
	public class TargetManager:MonoBehaviour
	{
		/// <summary>
		/// Singleton reference assigned in Awake; if several instances wake, the last one wins.
		/// </summary>
		public static TargetManager Instance;
		public TargetsView targetsView;
		public LevelNameView levelNameView;
		/// <summary>
		/// Filled by CreateTargetModel. Several entries may share a type, and AddToTarget then
		/// advances each of them.
		/// </summary>
		public List<TargetModel> currentTargets = new List<TargetModel>();
		/// <summary>
		/// Pending amounts keyed by the id from CommitTarget. An entry lives from the moment a
		/// tween starts until PushTarget, CancelCommit, PushAllCommits or Clear removes it.
		/// </summary>
		private Dictionary<int, TargetCommitTuple> commits = new Dictionary<int, TargetCommitTuple> ();
		/// <summary>
		/// At most one block per type, because Dictionary.Add in RegisterTableClothTarget throws on
		/// a repeated key. Entries are removed once the block's durability reaches 0.
		/// </summary>
		private Dictionary<TargetType, BlockModel> tableClothTargets = new Dictionary<TargetType, BlockModel> ();
		public Transform dropTweenContainer;
		public GameObject dropTweenUIPrefab;
		public GameObject candleTweenUIPrefab;
		public GameObject coinTweenUIPrefab;
		public GameObject breadTweenUIPrefab;
		public GameObject cupcakeTweenUIPrefab;
		public GameObject smoothieTweenUIPrefab;
		public GameObject pieTweenUIPrefab;

		void Awake ()
		{
			TargetManager.Instance = this;
		}

		/// <summary>
		/// Hands currentTargets to targetsView, so the panel reflects the targets created before
		/// this call.
		/// </summary>
		public void InitLevel (LevelModel levelModel)
		{
			targetsView.SetTargetsView (currentTargets);
		}

		public void CreateTargetModel (TargetType type, int goal)
		{
			// A new goal always starts with current 0. Raising it later goes through AddToGoal.
			TargetModel targetModel = new TargetModel ();
			targetModel.current = 0;
			targetModel.goal = goal;
			targetModel.targetType = type;
			currentTargets.Add (targetModel);
		}

		public void RegisterTableClothTarget (TargetType type, BlockModel model)
		{
			tableClothTargets.Add (type, model);
		}

		/// <summary>
		/// A piece of a matching type is routed first to the goal panel and, when that is full, to
		/// a table-cloth block. With neither, the method returns without committing or spawning
		/// anything. The type is mapped through CheckAnyType, so a Bomb counts against an
		/// AnyPowerUp goal when one exists.
		/// </summary>
		public void CreateDropTween (SquarePosition position, TargetType type, float appendInterval = 0f, float appendY = 0f)
		{
			TargetType currentType = CheckAnyType (type);
			var targetItemView = targetsView.GetTargetViewFor (currentType);
			Transform targetTransform = null;
			// No-op by default. Only the table-cloth branch replaces it with a durability
			// decrease.
			Action completeAction = () => {
			};
			bool isMainTarget = false;
			if (CanAddMainTarget (currentType)) {
				targetTransform = targetItemView.transform;
				isMainTarget = true;
			} else if (CanAddTableClothTarget (currentType)) {
				// The indexer is reached only after CanAddTableClothTarget found this key, so the
				// lookup has a matching entry.
				var modelForTableClothTarget = tableClothTargets [currentType];
				var blockController = BlockManager.Instance.GetBlockController (modelForTableClothTarget);
				targetTransform = (blockController as TableClothBlockController).tweenTarget;
				// Runs when the piece lands, not when it is sent. Removing the entry at durability
				// 0 also makes IsTableClothTarget report false for this type.
				completeAction = () => {
					BlockManager.Instance.DecreaseBlockDurability (modelForTableClothTarget.mainPosition, TriggerSource.TableClothTarget, -1, DropType.None);
					if (modelForTableClothTarget.durability == 0) {
						tableClothTargets.Remove (currentType);
					}
				};
			}
			if (targetTransform != null) {
				// Committed before the tween starts, so a second call in the same frame already
				// sees this piece as taking room. The tableCloth flag keeps goal-panel pieces out
				// of the table-cloth room count.
				int guid = CommitTarget (currentType, 1, !isMainTarget);
				// Aims 0.5 below the target, and the Y tween adds 0.5 back, so the piece ends
				// exactly at the target's Y. For example, a target at y 3.0 gives targetPos.y 2.5
				// and a final Y of 3.0.
				var targetPos = targetTransform.position + new Vector3 (0f, -0.5f, 0f);
				Vector3 startPos = BoardManager.Instance.SquarePositionToRealGlobalPosition (position);
				GameObject tweenObj = TrashMan.spawn (dropTweenUIPrefab, startPos, Quaternion.identity);
				tweenObj.transform.SetParent (dropTweenContainer);
				tweenObj.transform.localScale = Vector3.one;
				tweenObj.transform.localRotation = Quaternion.identity;
				// Uses the original type rather than the mapped one, so the flying icon shows the
				// actual drop while it counts against an "any" goal.
				tweenObj.GetComponent<TargetItemViewUI> ().SetDropType (type, true);
				string trackerKey = AnimationTracker.Instance.RegisterAnimation (tweenObj, "DropTween");
				var rectTransform = tweenObj.GetComponent<RectTransform> ();
				// The three sequences below run in parallel and all last 0.2 + tweenTime. With
				// appendInterval 0.25, that is 0.2 + 1.0 = 1.2 seconds each.
				float tweenTime = 0.75f + appendInterval;
				// Size pops to 160 in the first 0.2 seconds, then shrinks to 120 during the
				// flight.
				DOTween.Sequence ().Append (rectTransform.DOSizeDelta (new Vector2 (160f, 160f), 0.2f).SetEase (Ease.InSine)).Append (rectTransform.DOSizeDelta (new Vector2 (120f, 120f), tweenTime).SetEase (Ease.InSine));
				// Only the X sequence carries the completion callback. That works because all
				// three sequences end together. Its order is: return the object to TrashMan, apply
				// the commit, release the tracker key, then touch the table cloth.
				DOTween.Sequence ().Append (tweenObj.transform.DOMoveX (tweenObj.transform.position.x + 1f, 0.2f).SetEase (DG.Tweening.Ease.InSine)).Append (tweenObj.transform.DOMoveX (targetPos.x, tweenTime).SetEase (Ease.InSine)).OnComplete (delegate {
					TrashMan.despawn (tweenObj);
					PushTarget (guid);
					AnimationTracker.Instance.UnregisterAnimation (trackerKey);
					completeAction ();
				});
				// The first phase lifts the piece 0.5 + appendY, so staggered drops can arc at
				// different heights before converging.
				DOTween.Sequence ().Append (tweenObj.transform.DOMoveY (tweenObj.transform.position.y + 0.5f + appendY, 0.2f).SetEase (DG.Tweening.Ease.InSine)).Append (tweenObj.transform.DOMoveY (targetPos.y + 0.5f, tweenTime).SetEase (Ease.InSine));
			}
		}

		public void CreateDropTween (SquarePosition position, DropType type, float appendInterval = 0f, float appendY = 0f)
		{
			// Casts by underlying enum value, so a DropType reaches the TargetType overload with
			// the same number.
			CreateDropTween (position, (TargetType)type, appendInterval, appendY);
		}

		/// <summary>
		/// Coins are not goals. No commit is made, and the coin counter is bumped only when the
		/// piece arrives.
		/// </summary>
		public void CreateCoinTween (SquarePosition position, DropType selectedType)
		{
			CoinItemView coinItemView = targetsView.GetCoinItemView ();
			if (coinItemView != null) {
				Vector3 startPos = BoardManager.Instance.SquarePositionToRealGlobalPosition (position);
				Vector3 targetPos = coinItemView.targetTransform.position;
				if(selectedType == DropType.Almond)
				{
					// An almond source starts half a unit up and right of the square's centre.
					startPos += new Vector3(0.5f, 0.5f, 0f);
				}
				GameObject tweenObj = TrashMan.spawn (coinTweenUIPrefab, startPos, Quaternion.identity);
				tweenObj.transform.SetParent (dropTweenContainer);
				tweenObj.transform.localScale = Vector3.one;
				tweenObj.transform.localRotation = Quaternion.identity;
				// The local reset after reparenting is overwritten by the world position on the
				// next line, so the coin starts at startPos in world space.
				tweenObj.transform.localPosition = Vector3.zero;
				tweenObj.transform.position = startPos;
				var comp = tweenObj.GetComponent<CoinTweenUIAnimationComponent> ();
				// Motion does not start immediately. It waits for the prefab component's start
				// event and uses the component's two phase durations.
				comp.RegisterStartMoveEvent (() => {
					// The X path drifts 0.5 right, then eases into the coin icon's exact position
					// (no -0.5 offset here, unlike goal drops).
					DOTween.Sequence ().Append (tweenObj.transform.DOMoveX (tweenObj.transform.position.x + 0.5f, comp.firstPhaseTime).SetEase (DG.Tweening.Ease.InSine))
						.Append (tweenObj.transform.DOMoveX (targetPos.x, comp.secondPhaseTime).SetEase (DG.Tweening.Ease.InQuad)).
						OnComplete (delegate {
							targetsView.AddToCoinItem (selectedType);
							coinItemView.AnimateIncrease ();
							TrashMan.despawn (tweenObj);
						});
					DOTween.Sequence ().Append (tweenObj.transform.DOMoveY (tweenObj.transform.position.y + 0.5f, comp.firstPhaseTime).SetEase (DG.Tweening.Ease.InSine))
						.Append (tweenObj.transform.DOMoveY (targetPos.y, comp.secondPhaseTime).SetEase (DG.Tweening.Ease.InQuad));
				});
			}
		}

		/// <summary>
		/// Same flight as CreateDropTween, but it always flies to the goal panel and makes a plain,
		/// non-table-cloth commit. It requires that CanAdd passes and that the panel has a view for
		/// this type.
		/// </summary>
		public void CreateCandleTween (SquarePosition position, TargetType type, float appendInterval = 0f, float appendY = 0f)
		{
			TargetView targetView = targetsView.GetTargetViewFor (type);
			if (CanAdd (type) && targetView != null) {
				int guid = CommitTarget (type, 1);
				Vector3 startPos = BoardManager.Instance.SquarePositionToRealGlobalPosition (position);
				var targetPos = targetView.transform.position + new Vector3 (0f, -0.5f, 0f);
				GameObject tweenObj = TrashMan.spawn (candleTweenUIPrefab, startPos, Quaternion.identity);
				tweenObj.transform.SetParent (dropTweenContainer);
				tweenObj.transform.localScale = Vector3.one;
				tweenObj.transform.localRotation = Quaternion.identity;
				string trackerKey = AnimationTracker.Instance.RegisterAnimation (tweenObj, "CandleTween");
				var rectTransform = tweenObj.GetComponent<RectTransform> ();
				float tweenTime = 0.75f + appendInterval;
				DOTween.Sequence ().Append (rectTransform.DOSizeDelta (new Vector2 (160f, 160f), 0.2f).SetEase (Ease.InSine)).Append (rectTransform.DOSizeDelta (new Vector2 (120f, 120f), tweenTime).SetEase (Ease.InSine));
				DOTween.Sequence ().Append (tweenObj.transform.DOMoveX (tweenObj.transform.position.x + 1f, 0.2f).SetEase (DG.Tweening.Ease.InSine)).Append (tweenObj.transform.DOMoveX (targetPos.x, tweenTime).SetEase (Ease.InSine)).OnComplete (delegate {
					TrashMan.despawn (tweenObj);
					PushTarget (guid);
					AnimationTracker.Instance.UnregisterAnimation (trackerKey);
				});
				DOTween.Sequence ().Append (tweenObj.transform.DOMoveY (tweenObj.transform.position.y + 0.5f + appendY, 0.2f).SetEase (DG.Tweening.Ease.InSine)).Append (tweenObj.transform.DOMoveY (targetPos.y + 0.5f, tweenTime).SetEase (Ease.InSine));
			}
		}

		/// <summary>
		/// The gnome object itself flies, shrinking to fit the goal icon. If the goal has no room
		/// or no view, the gnome is returned to TrashMan at once.
		/// </summary>
		public void CreateGnomeTween (GameObject gnomeObject)
		{
			TargetView targetView = targetsView.GetTargetViewFor (TargetType.Gnome);
			if (CanAdd (TargetType.Gnome) && targetView != null) {
				int guid = CommitTarget (TargetType.Gnome, 1);
				var gnomeController = gnomeObject.GetComponent<GnomeController> ();
				GnomeView gnomeView = gnomeController.gnomeView;
				string trackerKey = AnimationTracker.Instance.RegisterAnimation (gnomeObject, "GnomeTween");
				var localPos = gnomeView.activeSprite.transform.localPosition;
				var targetItemCorners = new Vector3[4];
				targetView.targetItemViewUI.GetComponent<RectTransform> ().GetWorldCorners (targetItemCorners);
				// GetWorldCorners fills bottom-left, top-left, top-right, bottom-right, so [0] and
				// [2] are opposite corners. The gnome is sized to two thirds of the icon's height.
				float wantedScaleHeight = (Mathf.Abs (targetItemCorners [0].y - targetItemCorners [2].y)) / 1.5f;

				var currentBounds = gnomeView.activeSprite.bounds;
				float currentHeight = Mathf.Abs (currentBounds.min.y - currentBounds.max.y);
				if (gnomeView.IsHorizontal ()) {
					// A horizontal gnome is measured by its width, because that side becomes its
					// height after the 270-degree turn applied on arrival.
					currentHeight = Mathf.Abs (currentBounds.min.x - currentBounds.max.x);
				}
				// For example, an icon 1.2 units tall gives a wanted height of 0.8. A sprite 1.6
				// units tall at scale 1 then gives 1 * 0.8 / 1.6 = 0.5.
				float scaleResult = gnomeObject.transform.localScale.y * (wantedScaleHeight / currentHeight);
				// The icon's centre, shifted back by the sprite's scaled local offset, so that the
				// visible sprite rather than the object's pivot lands on the centre.
				var targetPos = new Vector3 ((targetItemCorners [0].x + targetItemCorners [2].x) / 2f, (targetItemCorners [0].y + targetItemCorners [2].y) / 2f, 0f) - localPos * scaleResult;

				gnomeView.BringToUI ();
				// Scaling and movement start only from the controller's Animate callback. The
				// commit is already recorded while that animation plays.
				gnomeController.Animate (delegate {
					gnomeObject.transform.DOScale (new Vector2 (scaleResult, scaleResult), 0.75f).SetEase (DG.Tweening.Ease.InSine);
					gnomeObject.transform.DOMoveX (targetPos.x, 0.75f).SetEase (DG.Tweening.Ease.InSine).OnComplete (delegate {
						if (gnomeView.IsHorizontal ()) {
							gnomeView.activeSprite.transform.localEulerAngles = new Vector3 (0f, 0f, 270f);
						}
						PushTarget (guid);
						AnimationTracker.Instance.UnregisterAnimation (trackerKey);
						TrashMan.despawn (gnomeObject);
					});
					gnomeObject.transform.DOMoveY (targetPos.y, 0.75f).SetEase (DG.Tweening.Ease.InSine);
				});
			} else {
				TrashMan.despawn (gnomeObject);
			}
		}

		/// <summary>
		/// Starts the flying copy at the almond object's world position. It has no pop or drift
		/// phase, just one 0.75-second move and shrink. The type is used as is, without
		/// CheckAnyType.
		/// </summary>
		public void CreateAlmondTween (GameObject almondObj)
		{
			TargetView targetView = targetsView.GetTargetViewFor (TargetType.Almond);
			Transform targetTransform = null;
			Action completeAction = () => {
			};
			bool isMainTarget = false;
			if (CanAddMainTarget (TargetType.Almond)) {
				targetTransform = targetView.transform;
				isMainTarget = true;
			} else if (CanAddTableClothTarget (TargetType.Almond)) {
				var modelForTableClothTarget = tableClothTargets [TargetType.Almond];
				var blockController = BlockManager.Instance.GetBlockController (modelForTableClothTarget);
				targetTransform = (blockController as TableClothBlockController).tweenTarget;
				completeAction = () => {
					BlockManager.Instance.DecreaseBlockDurability (modelForTableClothTarget.mainPosition, TriggerSource.TableClothTarget, -1, DropType.None);
					if (modelForTableClothTarget.durability == 0) {
						tableClothTargets.Remove (TargetType.Almond);
					}
				};
			}
			if (targetTransform != null) {
				int guid = CommitTarget (TargetType.Almond, 1, !isMainTarget);
				Vector3 startPos = almondObj.transform.position;
				// As in CreateDropTween, the -0.5 here and the +0.5 on Y cancel, so the piece
				// lands at the target's own Y.
				var targetPos = targetTransform.position + new Vector3 (0f, -0.5f, 0f);
				GameObject tweenObj = TrashMan.spawn (dropTweenUIPrefab, startPos, Quaternion.identity);
				tweenObj.transform.SetParent (dropTweenContainer);
				tweenObj.transform.localScale = Vector3.one;
				tweenObj.transform.localRotation = Quaternion.identity;
				tweenObj.GetComponent<TargetItemViewUI> ().SetDropType (TargetType.Almond, true);
				string trackerKey = AnimationTracker.Instance.RegisterAnimation (tweenObj, "AlmondTween");
				var rectTransform = tweenObj.GetComponent<RectTransform> ();
				float tweenTime = 0.75f;
				rectTransform.DOSizeDelta (new Vector2 (120f, 120f), tweenTime).SetEase (Ease.InSine);
				tweenObj.transform.DOMoveX (targetPos.x, tweenTime).SetEase (Ease.InSine).OnComplete (delegate {
					TrashMan.despawn (tweenObj);
					PushTarget (guid);
					AnimationTracker.Instance.UnregisterAnimation (trackerKey);
					completeAction ();
				});
				tweenObj.transform.DOMoveY (targetPos.y + 0.5f, tweenTime).SetEase (Ease.InSine);
			}
		}

		/// <summary>
		/// The copy starts where the bread sprite is and moves linearly over the prefab component's
		/// tweenTime.
		/// </summary>
		public void CreateBreadTween (SpriteRenderer breadSprite)
		{
			TargetView targetView = targetsView.GetTargetViewFor (TargetType.Breadster);
			Transform targetTransform = null;
			Action completeAction = () => {
			};
			bool isMainTarget = false;
			if (CanAddMainTarget (TargetType.Breadster)) {
				targetTransform = targetView.transform;
				isMainTarget = true;
			} else if (CanAddTableClothTarget (TargetType.Breadster)) {
				var modelForTableClothTarget = tableClothTargets [TargetType.Breadster];
				var blockController = BlockManager.Instance.GetBlockController (modelForTableClothTarget);
				targetTransform = (blockController as TableClothBlockController).tweenTarget;
				completeAction = () => {
					BlockManager.Instance.DecreaseBlockDurability (modelForTableClothTarget.mainPosition, TriggerSource.TableClothTarget, -1, DropType.None);
					if (modelForTableClothTarget.durability == 0) {
						tableClothTargets.Remove (TargetType.Breadster);
					}
				};
			}
			if (targetTransform != null) {
				int guid = CommitTarget (TargetType.Breadster, 1, !isMainTarget);
				GameObject tweenObj = TrashMan.spawn (breadTweenUIPrefab, breadSprite.transform.position, Quaternion.identity);
				tweenObj.transform.SetParent (dropTweenContainer);
				tweenObj.transform.position = breadSprite.transform.position;
				tweenObj.transform.localScale = Vector3.one;
				tweenObj.transform.localRotation = Quaternion.identity;
				string trackerKey = AnimationTracker.Instance.RegisterAnimation (tweenObj, "BreadTween");
				var breadTweenAnim = tweenObj.GetComponent<BreadTweenUIAnimationComponent> ();
				float tweenTime = breadTweenAnim.tweenTime;
				Vector3 targetPoint = Vector3.zero;
				// For the goal panel, it aims at the centre of the icon rect, from opposite
				// corners [0] and [2]. A table cloth is aimed at its tweenTarget position
				// directly.
				if (isMainTarget) {
					var cornersForTargetItem = new Vector3[4];
					targetView.targetItemViewUI.GetComponent<RectTransform> ().GetWorldCorners (cornersForTargetItem);

					targetPoint = new Vector3 ((cornersForTargetItem [0].x + cornersForTargetItem [2].x) / 2f, (cornersForTargetItem [0].y + cornersForTargetItem [2].y) / 2f, 0f);
				} else {
					targetPoint = targetTransform.position;
				}
				tweenObj.transform.DOMoveX (targetPoint.x, tweenTime).SetEase (Ease.Linear).OnComplete (delegate {
					AnimationTracker.Instance.UnregisterAnimation (trackerKey);
					PushTarget (guid);
					TrashMan.despawn (tweenObj);
					completeAction ();
				});
				tweenObj.transform.DOMoveY (targetPoint.y, tweenTime).SetEase (Ease.Linear);
			}
		}

		/// <summary>
		/// The commit is recorded immediately, but the flying copy appears only after a 0.15-second
		/// hop of 1 unit up by the real cupcake.
		/// </summary>
		public void CreateCupcakeTween (GameObject cupcakeObject)
		{
			TargetView targetView = targetsView.GetTargetViewFor (TargetType.Cupcake);
			Transform targetTransform = null;
			Action completeAction = () => {
			};
			bool isMainTarget = false;
			if (CanAddMainTarget (TargetType.Cupcake)) {
				targetTransform = targetView.transform;
				isMainTarget = true;
			} else if (CanAddTableClothTarget (TargetType.Cupcake)) {
				var modelForTableClothTarget = tableClothTargets [TargetType.Cupcake];
				var blockController = BlockManager.Instance.GetBlockController (modelForTableClothTarget);
				targetTransform = (blockController as TableClothBlockController).tweenTarget;
				completeAction = () => {
					BlockManager.Instance.DecreaseBlockDurability (modelForTableClothTarget.mainPosition, TriggerSource.TableClothTarget, -1, DropType.None);
					if (modelForTableClothTarget.durability == 0) {
						tableClothTargets.Remove (TargetType.Cupcake);
					}
				};
			}
			if (targetTransform != null) {
				int guid = CommitTarget (TargetType.Cupcake, 1, !isMainTarget);
				string trackerKey = AnimationTracker.Instance.RegisterAnimation (cupcakeObject, "CupcakeTween");
				cupcakeObject.transform.DOMoveY (1f, 0.15f).SetRelative ().SetEase (DG.Tweening.Ease.InSine).OnComplete (() => {
					// Spawned at the raised position that the hop ends on, and the original is
					// hidden, so only the copy is visible from here.
					GameObject tweenObj = TrashMan.spawn (cupcakeTweenUIPrefab, cupcakeObject.transform.position, Quaternion.identity);
					tweenObj.transform.SetParent (dropTweenContainer);
					tweenObj.transform.position = cupcakeObject.transform.position;
					tweenObj.transform.localScale = Vector3.one;
					tweenObj.transform.localRotation = Quaternion.identity;
					cupcakeObject.SetActive (false);
					var cupcakeTweenAnim = tweenObj.GetComponent<CupcakeTweenUIAnimationComponent> ();
					float tweenTime = cupcakeTweenAnim.tweenTime;
					Vector3 targetPoint = Vector3.zero;
					// The destination is computed when the hop ends, not when the method is
					// called.
					if (isMainTarget) {
						var cornersForTargetItem = new Vector3[4];
						targetView.targetItemViewUI.GetComponent<RectTransform> ().GetWorldCorners (cornersForTargetItem);
						targetPoint = new Vector3 ((cornersForTargetItem [0].x + cornersForTargetItem [2].x) / 2f, (cornersForTargetItem [0].y + cornersForTargetItem [2].y) / 2f, 0f);
					} else {
						targetPoint = targetTransform.position;
					}
					tweenObj.transform.DOMoveX (targetPoint.x, tweenTime).SetEase (Ease.Linear).OnComplete (delegate {
						AnimationTracker.Instance.UnregisterAnimation (trackerKey);
						PushTarget (guid);
						TrashMan.despawn (tweenObj);
						completeAction ();
					});
					tweenObj.transform.DOMoveY (targetPoint.y, tweenTime).SetEase (Ease.Linear);
				});
			}
		}

		/// <summary>
		/// Always flies to the goal panel, with no room check, and commits unconditionally. The
		/// copy shrinks to 0.6 while moving.
		/// </summary>
		public void CreatePieTween (GameObject pieObject)
		{
			TargetView targetView = targetsView.GetTargetViewFor (TargetType.Pie);
			Transform targetTransform = targetView.transform;
			if (targetTransform != null) {
				int guid = CommitTarget (TargetType.Pie, 1);
				string trackerKey = AnimationTracker.Instance.RegisterAnimation (pieObject, "PieTween");
				GameObject tweenObj = TrashMan.spawn (pieTweenUIPrefab, pieObject.transform.position, Quaternion.identity);
				tweenObj.transform.SetParent (dropTweenContainer);
				tweenObj.transform.position = pieObject.transform.position;
				tweenObj.transform.localScale = Vector3.one;
				tweenObj.transform.localRotation = Quaternion.identity;
				pieObject.SetActive (false);
				float tweenTime = 0.75f;
				var targetPoint = Vector3.zero;
				var cornersForTargetItem = new Vector3[4];
				targetView.targetItemViewUI.GetComponent<RectTransform> ().GetWorldCorners (cornersForTargetItem);
				targetPoint = new Vector3 ((cornersForTargetItem [0].x + cornersForTargetItem [2].x) / 2f, (cornersForTargetItem [0].y + cornersForTargetItem [2].y) / 2f, 0f);
				tweenObj.transform.DOMoveX (targetPoint.x, tweenTime).SetEase (Ease.Linear).OnComplete (delegate {
					AnimationTracker.Instance.UnregisterAnimation (trackerKey);
					PushTarget (guid);
					TrashMan.despawn (tweenObj);
				});
				tweenObj.transform.DOMoveY (targetPoint.y, tweenTime).SetEase (Ease.Linear);
				tweenObj.transform.DOScale (new Vector3 (0.6f, 0.6f, 0.6f), tweenTime).SetEase (Ease.InSine);
			}
		}

		/// <summary>
		/// Same hop-then-fly flow as CreateCupcakeTween. The spawned copy is told the smoothie's
		/// drop type so it shows the right item.
		/// </summary>
		public void CreateSmoothieTween (SmoothieItem smoothieItem)
		{
			TargetView targetView = targetsView.GetTargetViewFor (TargetType.Smoothie);
			Transform targetTransform = null;
			Action completeAction = () => {
			};
			bool isMainTarget = false;
			if (CanAddMainTarget (TargetType.Smoothie)) {
				targetTransform = targetView.transform;
				isMainTarget = true;
			} else if (CanAddTableClothTarget (TargetType.Smoothie)) {
				var modelForTableClothTarget = tableClothTargets [TargetType.Smoothie];
				var blockController = BlockManager.Instance.GetBlockController (modelForTableClothTarget);
				targetTransform = (blockController as TableClothBlockController).tweenTarget;
				completeAction = () => {
					BlockManager.Instance.DecreaseBlockDurability (modelForTableClothTarget.mainPosition, TriggerSource.TableClothTarget, -1, DropType.None);
					if (modelForTableClothTarget.durability == 0) {
						tableClothTargets.Remove (TargetType.Smoothie);
					}
				};
			}
			if (targetTransform != null) {
				int guid = CommitTarget (TargetType.Smoothie, 1, !isMainTarget);
				string trackerKey = AnimationTracker.Instance.RegisterAnimation (smoothieItem.gameObject, "SmoothieTween");
				smoothieItem.transform.DOMoveY (1f, 0.15f).SetRelative ().SetEase (DG.Tweening.Ease.InSine).OnComplete (() => {
					var tweenObj = TrashMan.spawn (smoothieTweenUIPrefab, smoothieItem.transform.position, Quaternion.identity);
					tweenObj.GetComponent<SmoothieTweenItem>().SetItem(smoothieItem.dropType);
					tweenObj.transform.SetParent (dropTweenContainer);
					tweenObj.transform.position = smoothieItem.transform.position;
					tweenObj.transform.localScale = Vector3.one;
					tweenObj.transform.localRotation = Quaternion.identity;
					smoothieItem.gameObject.SetActive (false);
					// Its duration is read from a CupcakeTweenUIAnimationComponent on the smoothie
					// prefab.
					var tweenAnim = tweenObj.GetComponent<CupcakeTweenUIAnimationComponent> ();
					float tweenTime = tweenAnim.tweenTime;
					Vector3 targetPoint = Vector3.zero;
					if (isMainTarget) {
						var cornersForTargetItem = new Vector3[4];
						targetView.targetItemViewUI.GetComponent<RectTransform> ().GetWorldCorners (cornersForTargetItem);
						targetPoint = new Vector3 ((cornersForTargetItem [0].x + cornersForTargetItem [2].x) / 2f, (cornersForTargetItem [0].y + cornersForTargetItem [2].y) / 2f, 0f);
					} else {
						targetPoint = targetTransform.position;
					}
					tweenObj.transform.DOMoveX (targetPoint.x, tweenTime).SetEase (Ease.Linear).OnComplete (delegate {
						AnimationTracker.Instance.UnregisterAnimation (trackerKey);
						PushTarget (guid);
						TrashMan.despawn (tweenObj);
						completeAction ();
					});
					tweenObj.transform.DOMoveY (targetPoint.y, tweenTime).SetEase (Ease.Linear);
				});
			}
		}

		/*
		 *  Commit/Pushes
		 *  
		 */

		public int CommitTarget (TargetType type, int amount, bool tableCloth = false)
		{
			// The id becomes the dictionary key. Dictionary.Add throws if that id is already
			// present.
			int guid = IdGenerator.GetNewId ();
			commits.Add (guid, new TargetCommitTuple (type, amount) { tableCloth = tableCloth });
			return guid;
		}

		private void PushTarget (int guid)
		{
			// Unknown ids are ignored. This covers commits already cancelled, or cleared by Clear
			// while their tween was still running.
			if (commits.ContainsKey (guid)) {
				var tuple = commits [guid];
				commits.Remove (guid);
				// Removed before AddToTarget runs, so its completion check can see commits.Count
				// reach 0 on the last landing. Table-cloth commits also pass through AddToTarget.
				// A full goal is not advanced, but the completion check still runs.
				AddToTarget (tuple.type, tuple.amount);
			}
		}

		public void PushAllCommits ()
		{
			// Applies every pending amount without waiting for the tweens. Their later PushTarget
			// calls then find nothing, because the map is cleared.
			foreach (var tuple in commits.Values) {
				AddToTarget (tuple.type, tuple.amount);
			}
			commits.Clear ();
		}

		/// <summary>
		/// Drops a pending amount without applying it. That frees its room for later room checks.
		/// </summary>
		public void CancelCommit (int guid)
		{
			if (commits.ContainsKey (guid)) {
				commits.Remove (guid);
			}
		}

		/*
		 *  Checks
		 * 
		 */

		public bool CanAdd (DropType dropType)
		{
			return CanAdd ((TargetType)dropType);
		}

		public bool CanAdd (TargetType type)
		{
			return CanAddMainTarget(type) || CanAddTableClothTarget(type);
		}

		/// <summary>
		/// Returns true while the board is not in Fail or Complete and the goal of the mapped type
		/// still has room after counting every pending commit, table-cloth ones included. For
		/// example, goal 10, current 7 and 2 in flight gives 10 &gt; 9, which is true. With 3 in
		/// flight, 10 &gt; 10 is false.
		/// </summary>
		private bool CanAddMainTarget(TargetType type)
		{
			TargetType currentType = CheckAnyType (type);
			if (StateManager.Instance.state != BoardState.Fail && StateManager.Instance.state != BoardState.Complete) {
				// Sums pending amounts per type, since several commits of one type can be in
				// flight at once.
				var commitAmounts = new Dictionary<TargetType, int> ();
				foreach (var tuple in commits.Values) {
					if (!commitAmounts.ContainsKey (tuple.type)) {
						commitAmounts.Add (tuple.type, 0);
					}
					commitAmounts [tuple.type] += tuple.amount;
				}
				// The first matching model with room decides. A model of another type never makes
				// this return false early.
				foreach (var targetModel in currentTargets) {
					if (commitAmounts.ContainsKey (targetModel.targetType)) {
						if (targetModel.targetType == currentType && targetModel.goal > targetModel.current + commitAmounts [targetModel.targetType]) {
							return true;
						}
					} else if (targetModel.targetType == currentType && targetModel.goal > targetModel.current) {
						return true;
					}
					if (targetModel.targetType == TargetType.AnyCookie && currentType == TargetType.CookieAnimal1) {
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Same room check for a registered table-cloth block. Its durability is the room left.
		/// Example: durability 3 with 2 pieces in flight to it leaves 3 - 2 = 1, so one more may go.
		/// Pieces flying to the goal panel take none of its room.
		/// </summary>
		private bool CanAddTableClothTarget (TargetType type)
		{
			TargetType currentType = CheckAnyType (type);
			if (StateManager.Instance.state != BoardState.Fail && StateManager.Instance.state != BoardState.Complete) {
				var commitAmounts = new Dictionary<TargetType, int> ();
				foreach (var tuple in commits.Values.Where (c => c.tableCloth)) {
					if (!commitAmounts.ContainsKey (tuple.type)) {
						commitAmounts.Add (tuple.type, 0);
					}
					commitAmounts [tuple.type] += tuple.amount;
				}
				foreach(var targetType in tableClothTargets.Keys)
				{
					var blockModel = tableClothTargets[targetType];
					if(commitAmounts.ContainsKey(targetType))
					{
						if(currentType == targetType && blockModel.durability - commitAmounts[currentType] > 0)
						{
							return true;
						}
					}
					else if(currentType == targetType && blockModel.durability > 0)
					{
						return true;
					}
				}
			}
			return false;
		}

		public void AddToTarget (DropType dropType, int count = 1)
		{
			AddToTarget ((TargetType)dropType, count);
		}

		/// <summary>
		/// Adds to each model of the mapped type that is not yet full, clamped into [0, goal]. For
		/// example, goal 10, current 9 and count 3 gives 12, clamped to 10. A negative count can
		/// lower current, but not below 0.
		/// </summary>
		public void AddToTarget (TargetType type, int count = 1)
		{
			TargetType currentType = CheckAnyType (type);
			foreach (var targetModel in currentTargets) {
				// Full models are skipped, so they are neither advanced nor animated.
				if (targetModel.targetType == currentType && targetModel.current != targetModel.goal) {
					targetModel.current += count;
					targetModel.current = Mathf.Clamp (targetModel.current, 0, targetModel.goal);
					var targetItemView = targetsView.GetTargetViewFor (currentType);
					if (targetItemView != null) {
						targetItemView.AnimateDecrease ();
					}
				}
			}
			// Nothing completes while any piece is still in flight. The last landing triggers the
			// check instead. If every goal is then met, the level completes; otherwise the board
			// moves to its next area.
			if (AreCurrentBoardAreaTargetsComplete ()) {
				if (AreAllTargetsComplete ()) {
					StateManager.Instance.CompleteLevel ();
				} else {
					BoardManager.Instance.NextBoardArea ();
				}
			}
			// The views refresh on every call, even when no model changed.
			targetsView.UpdateViews ();
		}

		/// <summary>
		/// Raises the goal of every model of the mapped type. This does not re-run the completion
		/// check.
		/// </summary>
		public void AddToGoal (TargetType type, int count = 1)
		{
			TargetType currentType = CheckAnyType (type);
			foreach (var targetModel in currentTargets) {
				if (targetModel.targetType == currentType) {
					targetModel.goal += count;
				}
			}
			targetsView.UpdateViews ();
		}
		
		/// <summary>
		/// Maps CookieAnimal1 to AnyCookie, and Bomb, Plane, Firework or Rainbow to AnyPowerUp, but
		/// only when a goal of that "any" type exists. Otherwise, or when there are no goals, the
		/// type is returned unchanged.
		/// </summary>
		private TargetType CheckAnyType (TargetType targetType)
		{
			foreach (var t in currentTargets) {
				if (t.targetType == TargetType.AnyCookie && targetType == TargetType.CookieAnimal1) {
					return TargetType.AnyCookie;
				}
				if (t.targetType == TargetType.AnyPowerUp && (targetType == TargetType.Bomb || targetType == TargetType.Plane || targetType == TargetType.Firework || targetType == TargetType.Rainbow)) {
					return TargetType.AnyPowerUp;
				}
			}
			return targetType;
		}

		public bool IsTarget (DropType type)
		{
			return IsTarget ((TargetType)type);
		}

		/// <summary>
		/// Goes through CheckAnyType, so a Plane counts as a target on a level with an AnyPowerUp
		/// goal.
		/// </summary>
		public bool IsTarget (TargetType type)
		{
			TargetType currentType = CheckAnyType (type);
			return currentTargets.Find ((TargetModel t) => {
				return t.targetType == currentType;
			}) != null;
		}

		public bool IsTableClothTarget(DropType type)
		{
			return IsTableClothTarget((TargetType)type);
		}

		public bool IsTableClothTarget(TargetType type)
		{
			TargetType currentType = CheckAnyType (type);
			return tableClothTargets.ContainsKey(currentType);
		}

		public bool IsTargetComplete (DropType type)
		{
			return IsTargetComplete ((TargetType)type);
		}

		/// <summary>
		/// Compares the exact type, without the "any" mapping. When there is no goal of that type,
		/// it returns false.
		/// </summary>
		public bool IsTargetComplete (TargetType type)
		{
			TargetModel targetModel = currentTargets.Find ((TargetModel t) => {
				return t.targetType == type;
			});
			return targetModel != null && targetModel.current == targetModel.goal;
		}

		/// <summary>
		/// True when every goal has current equal to goal. An empty goal list counts as complete.
		/// </summary>
		public bool AreAllTargetsComplete ()
		{
			foreach (var targetModel in currentTargets) {
				if (targetModel.current != targetModel.goal) {
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Requires that no commit is pending and that LimitManager's board-area check passes.
		/// </summary>
		public bool AreCurrentBoardAreaTargetsComplete ()
		{
			return commits.Count == 0 && LimitManager.Instance.CheckBoardAreaLimits ();
		}

		/// <summary>
		/// Treats every pending amount, table-cloth ones included, as already arrived. For example,
		/// goal 10, current 8 and 2 in flight gives 10, which is not below 10, so it counts as
		/// complete.
		/// </summary>
		public bool AreTargetsCompleteWithCommits ()
		{
			var commitAmounts = new Dictionary<TargetType, int> ();
			foreach (var tuple in commits.Values) {
				if (!commitAmounts.ContainsKey (tuple.type)) {
					commitAmounts.Add (tuple.type, 0);
				}
				commitAmounts [tuple.type] += tuple.amount;
			}
			foreach (var targetModel in currentTargets) {
				if (commitAmounts.ContainsKey (targetModel.targetType)) {
					if (targetModel.current + commitAmounts [targetModel.targetType] < targetModel.goal) {
						return false;
					}
				} else if (targetModel.current < targetModel.goal) {
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Returns the first model of exactly this type, or null. The "any" mapping is not applied.
		/// </summary>
		public TargetModel GetTargetModel (TargetType type)
		{
			foreach (var targetModel in currentTargets) {
				if (targetModel.targetType == type) {
					return targetModel;
				}
			}
			return null;
		}
			
		/// <summary>
		/// Resets goals, pending commits and table-cloth registrations together. Tweens still
		/// running will later call PushTarget with ids that no longer exist, and those calls do
		/// nothing.
		/// </summary>
		public void Clear ()
		{
			currentTargets.Clear ();
			commits.Clear ();
			tableClothTargets.Clear ();
		}
	}
}
