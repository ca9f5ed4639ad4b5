/*
 * Turns board clicks and swap requests into swaps and power-up activations. OnClick keeps a
 * one-square selection with a timed indicator. When a second click lands on an orthogonal
 * neighbour, it calls OnSwap; OnDoubleClick fires a power-up in place. OnSwap checks game,
 * tutorial, wall, lock and gravity state, then either plays a combo of two power-ups or swaps the
 * pair. For a plain swap it works out matches and rainbow eligibility right after starting the
 * swap and resolves them in the swap's completion callback. A rainbow swapped onto a matching
 * piece leaves its match template in two fields until OnRainbowAnimationEnd turns it into a
 * power-up.
 */
using System;
using System.Collections;
using System.Linq;
using UnityEngine;

namespace Match3
{
	public class PlayerControlManager : MonoBehaviour
	{
		/// <summary>
		/// Set in Awake, so other components can reach this object once it has woken.
		/// </summary>
		public static PlayerControlManager Instance;
		public Animator selectionIndicator;

		/// <summary>
		/// True only while the selection indicator is shown. It gates the second-click swap path in
		/// OnClick, because selectedPosition keeps its old value after the indicator is hidden.
		/// </summary>
		private bool isSelected;
		private SquarePosition selectedPosition;
		private Coroutine selectionTimeoutCoroutine;
		/// <summary>
		/// Seconds a selection stays visible before SelectionTimeout hides it.
		/// </summary>
		private readonly float timeout = 4.000f;

		/// <summary>
		/// Square and match template saved by the OnSwap callback when a rainbow is swapped onto a
		/// piece that matches. OnRainbowAnimationEnd reads them later.
		/// </summary>
		private SquarePosition rainbowCasePosition;
		private FittedTemplate rainbowCaseTemplate;

		private void Awake()
		{
			Instance = this;
			HideIndicator();
		}

		public void Init()
		{
			HideIndicator();
		}

		public void OnClick(SquarePosition pos)
		{
			// Clicks only act while the debug action mode is Swap.
			if (DebugManager.Instance.actionMode != DebugActionMode.Swap)
				return;

			// The same gate OnSwap applies: no selection or swap while input is locked, no moves
			// remain, targets are complete, or either hammer booster is selected.
			if (StateManager.Instance.IsUserActionsLocked() == true
				|| LimitManager.Instance.CanMove() == false
				|| TargetManager.Instance.AreTargetsCompleteWithCommits()
				|| BoosterManager.Instance.IsHammerSelected() == true
				|| BoosterManager.Instance.IsRainbowHammerSelected() == true)
			{
				return;
			}

			if (BoardManager.Instance.ValidatePosition(pos))
			{
				// With a square already selected, a click at an offset of exactly one step along a
				// row or column swaps. For example, selected (3,4) and clicked (4,4) gives
				// direction (1,0), |1|+|0| = 1, so it swaps. Clicked (4,5) sums to 2 and falls
				// through to select (4,5) instead.
				if (isSelected == true && SquarePosition.Contains(pos.col - selectedPosition.col, pos.row - selectedPosition.row) == true)
				{
					SquarePosition direction = SquarePosition.New(pos.col - selectedPosition.col, pos.row - selectedPosition.row);

					if (Math.Abs(direction.col) + Math.Abs(direction.row) == 1)
					{
						HideIndicator();
						OnSwap(selectedPosition, direction);
						return;
					}
				}

                // Without a tutorial any square may be selected. With one, the tutorial must allow
                // a click at this position.
                bool isSwapable = Match3TutorialManager.Instance.HasTutorial() == false
                    || Match3TutorialManager.Instance.IsClickActionAllowed(pos) == true;

                if (BoardManager.Instance.GetSquare(pos).IsSwapable() == true
                    && isSwapable)
				{
					ShowIndicator();
					// Stops the previous timer first, so re-selecting restarts the full timeout
					// rather than letting an older timer hide the new selection early.
					CancelSelectionTimeoutCoroutine();
					selectionTimeoutCoroutine = StartCoroutine(SelectionTimeout());

					selectionIndicator.transform.position = BoardManager.Instance.SquarePositionToRealGlobalPosition(pos);
					selectedPosition = pos;
				}
			}
		}

		public void CancelSelection()
		{
			HideIndicator();
		}

		/// <summary>
		/// Hides the selection once the timeout has passed with no new selection. HideIndicator
		/// also calls CancelSelectionTimeoutCoroutine on this same coroutine.
		/// </summary>
		IEnumerator SelectionTimeout()
		{
			yield return new WaitForSeconds(timeout);

			HideIndicator();
		}

		private void CancelSelectionTimeoutCoroutine()
		{
			if (selectionTimeoutCoroutine != null)
			{
				StopCoroutine(selectionTimeoutCoroutine);
			}
		}

		private void ShowIndicator()
		{
			selectionIndicator.gameObject.SetActive(true);
			// Restarts the Show state from its beginning. Update(0) evaluates the animator at
			// once, so the first rendered frame already shows the starting pose.
			selectionIndicator.Play("Show", -1, 0);
			selectionIndicator.Update(0);
			isSelected = true;
		}

		/// <summary>
		/// Any action that ends a selection goes through here, which clears isSelected and the
		/// pending timeout together.
		/// </summary>
		private void HideIndicator()
		{
			selectionIndicator.gameObject.SetActive(false);
			isSelected = false;
			CancelSelectionTimeoutCoroutine();
		}

		public void OnDoubleClick(SquarePosition pos)
		{
            // Same game-state gate as a swap, plus the square must be valid and unlocked. The
            // tutorial check comes after this gate, so it only runs for an otherwise legal double
            // click.
            if (StateManager.Instance.IsUserActionsLocked() == false 
                && BoardManager.Instance.ValidatePosition(pos)
                && LimitManager.Instance.CanMove() == true
                && TargetManager.Instance.AreTargetsCompleteWithCommits() == false
                && BoosterManager.Instance.IsHammerSelected() == false
                && BoosterManager.Instance.IsRainbowHammerSelected() == false
                && BoardManager.Instance.IsLocked(pos) == false)
            {
				if (Match3TutorialManager.Instance.IsDoubleClickActionAllowed(pos) == false)
				{
					return;
				}
				// A move is spent only when the square holds a power-up without an obstacle and
				// UsePowerUp reports success. Otherwise nothing changes and the selection stays.
				if (PowerUpManager.Instance.IsPowerUp(pos) == true
					&& BoardManager.Instance.GetSquare(pos).HasObstacle() == false
                    && PowerUpManager.Instance.UsePowerUp(pos) == true)
                {
					HideIndicator();
                    LimitManager.Instance.TriggerMove();
					HintManager.Instance.Reset();
                    Match3TutorialManager.Instance.SendBoardDoubleClickAction();
				} 
            }
		}

		public void OnSwap(SquarePosition basePos, SquarePosition directionPos)
		{
			if (DebugManager.Instance.actionMode != DebugActionMode.Swap)
				return;

            if (StateManager.Instance.IsUserActionsLocked() == true 
				|| LimitManager.Instance.CanMove() == false
                || TargetManager.Instance.AreTargetsCompleteWithCommits()
                || BoosterManager.Instance.IsHammerSelected() == true
                || BoosterManager.Instance.IsRainbowHammerSelected() == true)
            {
                return;
            }

			// directionPos is a one-step offset, so swapPos is the neighbouring square the piece
			// moves into.
			SquarePosition currentPos = basePos;
			SquarePosition swapPos = currentPos + directionPos;

            if (Match3TutorialManager.Instance.IsSwapActionAllowed(currentPos, swapPos) == false)
			{
				return;
			}

			// A wall between the two squares plays the refused-swap animation and consumes no
			// move.
			if (WallManager.Instance.IsWallBlockingBetween(currentPos, swapPos) == true)
			{
				ContainerManager.Instance.SwapUnavailable(currentPos, swapPos, delegate { });
				return;
			}

			SquareModel currentSquare = BoardManager.Instance.GetSquare(currentPos);
			SquareModel swapSquare = BoardManager.Instance.GetSquare(swapPos);

			// Returns before HideIndicator, so the selection survives this refused swap.
			if (swapSquare.IsEmpty() == true && GravityManager.Instance.SearchTopSquare(swapPos) == true)
				return;

            HideIndicator();

            if (currentSquare.IsSwapable() == true
				&& swapSquare.IsSwapable() == true
				&& BoardManager.Instance.ValidatePosition(currentPos) == true
				&& BoardManager.Instance.ValidatePosition(swapPos) == true)
			{
                // Both squares must be unlocked and gravity-stable, the target must be a real
                // square, and a container must sit at the source. If any of these fails, nothing
                // happens beyond hiding the indicator.
                if (BoardManager.Instance.IsLocked(currentPos) == false
                    && BoardManager.Instance.IsLocked(swapPos) == false
                    && GravityManager.Instance.IsStable(currentPos) == true
                    && GravityManager.Instance.IsStable(swapPos) == true
					&& swapSquare.type != SquareType.None
					&& ContainerManager.Instance.HasContainerAt(currentPos) == true)
                {
                    // User input stays locked for the synchronous part of the swap. The plain-swap
                    // branch unlocks again at the end of this call, while the animated combo
                    // branch unlocks only in its callback.
                    StateManager.Instance.LockUserActions();

					// Drop types are read before the swap starts, so they describe each square's
					// original content.
					DropType currentType = currentSquare.HasDrop() == true ? currentSquare.container.drop.type : DropType.None;
					DropType swapType = swapSquare.HasDrop() == true ? swapSquare.container.drop.type : DropType.None;

					bool isCurrentPowerUp = PowerUpManager.Instance.IsPowerUp(currentPos);
                    bool isSwapPowerUp = PowerUpManager.Instance.IsPowerUp(swapPos);

                    // Two power-ups swapped together make a combo instead of a normal swap. The
                    // source's carpet is copied to the target first.
                    if (isCurrentPowerUp == true && isSwapPowerUp == true)
					{
                        CreateCarpetForSwap(currentPos, swapPos);

                        // Two rainbows skip the swap animation: carpet spreads both ways and the
                        // combo, move count and tutorial event happen at once.
                        if (currentType == DropType.Rainbow && swapType == DropType.Rainbow)
                        {
							CreateCarpetForSwap(swapPos, currentPos);

							HintManager.Instance.Reset();
                            StateManager.Instance.UnlockUserActions();
                            PowerUpManager.Instance.UseCombo(currentPos, swapPos);
                            LimitManager.Instance.TriggerMove();
                            Match3TutorialManager.Instance.SendBoardSwapAction();
                        }
                        else
                        {
                            ContainerManager.Instance.SwapCombo(currentPos, swapPos, delegate {
                                HintManager.Instance.Reset();
                                StateManager.Instance.UnlockUserActions();
                                PowerUpManager.Instance.UseCombo(currentPos, swapPos);
                                LimitManager.Instance.TriggerMove();
                                Match3TutorialManager.Instance.SendBoardSwapAction();
                            });
                        }
					}
					else
					{
                        // The callback passed to Swap captures these locals. They are assigned
                        // after the Swap call returns, and the callback reads whatever values they
                        // hold when it finally runs.
                        bool isCurrentRainbow = false;
                        bool isSwapRainbow = false;
                        bool currentPosRainbowAllow = false;
                        bool swapPosRainbowAllow = false;

                        FittedTemplate currentPosMatchResult = null;
                        FittedTemplate swapPosMatchResult = null;

                        bool swapMatch = false;

						HintManager.Instance.Reset();
                        ContainerManager.Instance.Swap(currentPos, swapPos, delegate
                        {
                            // Releases the per-square "Swap" locks taken at the end of OnSwap once
                            // the swap animation has finished.
                            BoardManager.Instance.UnlockSquare(currentPos, currentPos.ToString() + "Swap");
                            BoardManager.Instance.UnlockSquare(swapPos, swapPos.ToString() + "Swap");

                            // A rainbow now at currentPos, swapped with a non-power-up that forms
                            // a match, fires the rainbow. It stores the match so
                            // OnRainbowAnimationEnd can later create that match's power-up at
                            // swapPos. The next branch mirrors this for the other square.
                            if (isCurrentRainbow == true
                                && isSwapPowerUp == false
                                && currentPosRainbowAllow == true
                                && swapPosMatchResult != null)
                            {
                                PowerUpManager.Instance.UsePowerUp(currentPos, currentType);

                                rainbowCasePosition = swapPos;
                                rainbowCaseTemplate = swapPosMatchResult;
                            }
                            else if (isSwapRainbow == true
                                && isCurrentPowerUp == false
                                && swapPosRainbowAllow == true
                                && currentPosMatchResult != null)
                            {
                                PowerUpManager.Instance.UsePowerUp(swapPos, swapType);

                                rainbowCasePosition = currentPos;
                                rainbowCaseTemplate = currentPosMatchResult;
                            }
                            else
                            {
                                // Otherwise a power-up that may fire does so, and gravity is
                                // checked on the square it was swapped with. Without a match or an
                                // allowed power-up, the swap is animated back.
                                if (isCurrentPowerUp == true && currentPosRainbowAllow == true)
                                {
                                    PowerUpManager.Instance.UsePowerUp(currentPos, currentType);
                                    GravityManager.Instance.CheckSquareGravity(swapPos);
                                }
                                else if (isSwapPowerUp == true && swapPosRainbowAllow == true)
                                {
                                    PowerUpManager.Instance.UsePowerUp(swapPos, swapType);
                                    GravityManager.Instance.CheckSquareGravity(currentPos);
                                }
                                else if (swapMatch == false)
                                {
                                    UndoSwap(swapPos, currentPos);
                                }

                                bool currentMatchApplyResult = false;
                                bool swapMatchApplyResult = false;
                                // Matches are applied with the smaller-row square first. For
                                // example, current row 2 and swap row 3 applies the current
                                // square's match first; rows 3 and 3 or 4 and 3 apply the swap
                                // square's first.
                                if (currentPos.row < swapPos.row)
                                {
                                    if (currentPosMatchResult != null)
                                    {
                                        currentMatchApplyResult = MatchManager.Instance.ApplyMatch(currentPos, currentPosMatchResult);
                                    }
                                    if (swapPosMatchResult != null)
                                    {
                                        swapMatchApplyResult = MatchManager.Instance.ApplyMatch(swapPos, swapPosMatchResult);
                                    }
                                }
                                else
                                {
                                    if (swapPosMatchResult != null)
                                    {
                                        swapMatchApplyResult = MatchManager.Instance.ApplyMatch(swapPos, swapPosMatchResult);
                                    }
                                    if (currentPosMatchResult != null)
                                    {
                                        currentMatchApplyResult = MatchManager.Instance.ApplyMatch(currentPos, currentPosMatchResult);
                                    }
                                }

                                // If matches were found but neither could be applied, and neither
                                // piece is a power-up, the swap is reverted.
                                if (swapMatch == true
                                    && currentMatchApplyResult == false && swapMatchApplyResult == false
                                    && isSwapPowerUp == false && isCurrentPowerUp == false)
                                {
                                    UndoSwap(swapPos, currentPos);
                                }
                            }

                            // A move is charged, and exits and gravity are checked, only when
                            // something matched or an allowed power-up fired. Squares that had no
                            // match and no power-up get their own gravity check.
                            if (swapMatch == true
                                || ((isCurrentPowerUp == true && currentPosRainbowAllow == true) || (isSwapPowerUp == true && swapPosRainbowAllow == true)))
                            {
                                GravityManager.Instance.CheckExitPoint(currentPos);
                                GravityManager.Instance.CheckExitPoint(swapPos);

                                if (currentPosMatchResult == null && isCurrentPowerUp == false)
                                {
                                    GravityManager.Instance.CheckSquareGravity(currentPos);
                                }
                                if (swapPosMatchResult == null && isSwapPowerUp == false)
                                {
                                    GravityManager.Instance.CheckSquareGravity(swapPos);
                                }

                                LimitManager.Instance.TriggerMove();
                                Match3TutorialManager.Instance.SendBoardSwapAction();
                            }
                        });

                        StateManager.Instance.UnlockUserActions();

                        // Re-read after the swap started, so these now describe the pieces in
                        // their swapped places. The earlier values served only the combo check.
                        isCurrentPowerUp = PowerUpManager.Instance.IsPowerUp(currentPos);
                        isSwapPowerUp = PowerUpManager.Instance.IsPowerUp(swapPos);

                        // Crossed on purpose: after the swap, the original drop of swapPos sits at
                        // currentPos, so isCurrentRainbow means the piece now at currentPos is a
                        // rainbow.
                        isCurrentRainbow = swapType == DropType.Rainbow;
                        isSwapRainbow = currentType == DropType.Rainbow;

                        // True unless the incoming piece is a rainbow and the target square blocks
                        // rainbow selection. Since && binds tighter than ||, a rainbow is allowed
                        // only when the obstacle (if any) and the drop (if any) both allow it.
                        currentPosRainbowAllow = swapType != DropType.Rainbow 
                            || (swapSquare.HasObstacle() == false || ObstacleManager.Instance.GetPriorObstacle(swapSquare.pos).allowRainbowSelection == true) 
                                && (swapSquare.HasDrop() == false || swapSquare.container.drop.allowRainbowSelection == true);
                        swapPosRainbowAllow = currentType != DropType.Rainbow
                            || (currentSquare.HasObstacle() == false || ObstacleManager.Instance.GetPriorObstacle(currentSquare.pos).allowRainbowSelection == true)
                                && (currentSquare.HasDrop() == false || currentSquare.container.drop.allowRainbowSelection == true);

                        // Power-ups are not searched for matches, so their match result stays
                        // null.
                        if (isCurrentPowerUp == false)
                        {
                            currentPosMatchResult = MatchManager.Instance.FindFittedTemplate(currentPos);
                        }
                        if (isSwapPowerUp == false)
                        {
                            swapPosMatchResult = MatchManager.Instance.FindFittedTemplate(swapPos);
                        }
                        swapMatch = currentPosMatchResult != null || swapPosMatchResult != null;

                        // The same branch order as the callback decides which way carpet spreads,
                        // so it matches the action the callback will take.
                        if (isCurrentRainbow == true && isSwapPowerUp == false && currentPosRainbowAllow == true && swapPosMatchResult != null)
						{
							CreateCarpetForSwap(currentPos, swapPos);
						}
						else if (isSwapRainbow == true && isCurrentPowerUp == false && swapPosRainbowAllow == true && currentPosMatchResult != null)
						{
							CreateCarpetForSwap(swapPos, currentPos);
                        }
                        else if (isCurrentPowerUp == true && currentPosRainbowAllow == true)
                        {
                            CreateCarpetForSwap(swapPos, currentPos);
                        }
                        else if (isSwapPowerUp == true && swapPosRainbowAllow == true)
                        {
                            CreateCarpetForSwap(currentPos, swapPos);
                        }

                        // Each square is locked under its own key, for example the position text
                        // followed by "Swap", and unlocked in the callback. Other locks on the
                        // same square are therefore kept apart.
                        BoardManager.Instance.LockSquare(currentPos, currentPos.ToString() + "Swap");
                        BoardManager.Instance.LockSquare(swapPos, swapPos.ToString() + "Swap");
                    }
                }
			}
			else if (currentSquare.IsSwapable() == true 
				&& swapSquare.IsSwapable() == false
                && BoardManager.Instance.IsLocked(currentPos) == false)
			{
				ContainerManager.Instance.SwapUnavailable(currentPos, swapPos, delegate { });
			}
		}

        /// <summary>
        /// Animates the pieces back. Afterwards, each square that forms no local match gets a
        /// gravity check.
        /// </summary>
        private void UndoSwap(SquarePosition swapPos, SquarePosition currentPos)
        {
            ContainerManager.Instance.UndoSwap(swapPos, currentPos, delegate
            {
                if (!MatchManager.Instance.CheckLocalMatch(swapPos))
                {
                    GravityManager.Instance.CheckSquareGravity(swapPos);
                }
                if (!MatchManager.Instance.CheckLocalMatch(currentPos))
                {
                    GravityManager.Instance.CheckSquareGravity(currentPos);
                }
            });
        }

        public void OnRainbowAnimationEnd()
        {
			// Only templates that yield a power-up need one created. The template is cleared
			// either way, so a second call does nothing until another rainbow swap stores a new
			// one.
			if (rainbowCaseTemplate != null && rainbowCaseTemplate.template.powerUp != DropType.None)
			{
				StartCoroutine(WaitAndCreatePowerup(rainbowCasePosition, rainbowCaseTemplate));
			}

			rainbowCaseTemplate = null;
		}

        private IEnumerator WaitAndCreatePowerup(SquarePosition position, FittedTemplate fittedTemplate)
        {
            // The square stays locked under its own key for 0.275 seconds before the power-up
            // appears, so it is not acted on during that wait.
            BoardManager.Instance.LockSquare(position, "RainbowCaseSwapCreate");
            yield return new WaitForSeconds(0.275f);
            BoardManager.Instance.UnlockSquare(position, "RainbowCaseSwapCreate");

            StateManager.Instance.RegisterOrangeEventMerge(position, fittedTemplate.template.GetPowerUpType());
            // Reads the rainbowCasePosition field here, not the position parameter. The gravity
            // check in the completion callback uses the parameter.
            DropManager.Instance.CreatePowerUp(rainbowCasePosition, fittedTemplate.template.powerUp, true, delegate
            {
                GravityManager.Instance.CheckSquareGravity(position);
            }, delegate
            {
            });

			foreach (SquarePosition pos in fittedTemplate.template.positions)
			{
				// Maps each template cell to the board by taking away the offset the template was
				// fitted with. For example, position (2,3), cell (1,0) and offset (1,0) animate
				// (2,3).
				SquarePosition newPos = position + pos - fittedTemplate.offsetPosition;
				BoardManager.Instance.AnimateSquareView(newPos);
			}
		}

		/// <summary>
		/// Spreads carpet to position only when sourcePosition already has carpet; otherwise it
		/// does nothing.
		/// </summary>
		public void CreateCarpetForSwap(SquarePosition sourcePosition, SquarePosition position)
		{
            if (CarpetManager.Instance.HasCarpet(sourcePosition) == true)
            {
                CarpetManager.Instance.CrateCarpetImmediate(position);
            }
		}

		public void Clear()
		{
		}
	}
}
