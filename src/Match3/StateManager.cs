/*
 * Runs a match-3 level from start to result. StartLevel loads the level, locks input and plays the
 * goals intro; the intro then unlocks play directly, through tutorials, or after boosters at move
 * zero. CompleteLevel works out and commits every win reward and stores it in shared fields. A
 * chain of coroutines then fires leftover power-ups, turns remaining moves into new ones, and
 * shows the success popup with those stored rewards. FailLevel waits for animations before showing
 * the out-of-moves popup. The shared BoardState gates input, and once it is Complete or Fail only
 * ContinueLevel and Clear can change it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Zenject;
using UnityEngine;
using com.calnero.managers.exchangeManager;

namespace Match3
{
	/// <summary>
	/// Acts as a scene singleton through the static Instance field and receives its managers by
	/// Zenject field injection, so those fields are empty until injection has run.
	/// </summary>
	public class StateManager : MonoBehaviour
	{
		[Inject]
		private PopupManager _popupManager;
		[Inject]
		private LifeManager _lifeManager;
		[Inject]
		private LoadingManager _loadingManager;
		[Inject]
		private Match3ResultTracker _match3ResultTracker;
		[Inject]
		private com.calnero.managers.exchangeManager.ExchangeManager _exchangeManager;
		[Inject]
		private LevelManager _levelManager;
		[Inject]
		private MockScoreManager _mockScoreManager;
		[Inject]
		private WeeklyEventManager _weeklyEventManager;
		[Inject]
		private com.calnero.managers.inventoryManager.InventoryManager _inventoryManager;
		[Inject]
		private LogManager _logManager;
		[Inject]
		private RewardPackManager _rewardPackManager;
		[Inject]
		private GameConfigurationManager _configurationManager;
		[Inject]
		private OrangeEventHelper _orangeEventHelper;
		[Inject]
		private TournamentManager _tournamentManager;

		/// <summary>
		/// Set in Awake with no check, so if several instances wake, the last one wins.
		/// </summary>
		public static StateManager Instance;
		/// <summary>
		/// Lock, Complete and Fail all count as locked for IsUserActionsLocked; only Unlocked lets
		/// the player act.
		/// </summary>
		public BoardState state = BoardState.Unlocked;

		public GameObject goalsCompletePanel;
		public LevelGoalsStartPanel goalsStartPanel;
		public DeliveryEventFirstTryPanel deliveryEventFirstTryPanel;
		public Match3MusicComponent musicComponent;

		public GameObject powerUpTrailObject;
		public Transform powerUpTrailStart;
		public GameObject powerUpCreateParticle;
		public GameObject boardHud;

		public RectTransform eventTweenCanvas;
		public GameObject orangeEventTweenPrefab;

		/// <summary>
		/// Reward fields are filled by CompleteLevel and read later by whichever coroutine opens
		/// LevelSuccessPopup, so they must stay untouched between those two points.
		/// </summary>
		private ExchangeData starExchangeData;
		private ExchangeData coinExchangeData;
		private ExchangeData extraCoinExchangeData;
		private ExchangeData deliveryEventExchangeData;
		private ExchangeData orangeEventExchangeData;

		/// <summary>
		/// Null means no reward pack was reached for that source on this completion.
		/// </summary>
		private List<ExchangeData> deliveryRewards;
		private List<ExchangeData> orangeRewards;
		private List<ExchangeData> superHardLevelRewards;

		/// <summary>
		/// Ranks 1, 2 and 3 match the bronze, silver and gold tiers and select the reason code used
		/// when committing the pack.
		/// </summary>
		private int deliveryRewardRank;
		private int orangeRewardRank;

		private int useAdditionalDropAfter = 5;

		private Coroutine failPopupCoroutine;

		private void Awake() {
			Instance = this;
		}

		/// <summary>
		/// Complete and Fail are terminal here, so animation code that locks and unlocks around
		/// moves cannot revive a level that has already ended.
		/// </summary>
		public void LockUserActions() {
			if (state != BoardState.Complete && state != BoardState.Fail) {
				state = BoardState.Lock;
			}
		}

		public void UnlockUserActions() {
			if (state != BoardState.Complete && state != BoardState.Fail) {
				state = BoardState.Unlocked;
			}
		}

		public bool IsUserActionsLocked() {
			return state != BoardState.Unlocked;
		}

		/// <summary>
		/// Input is locked before the intro coroutine starts and stays locked until CheckBoard
		/// finishes, so the player cannot swipe during the goals panel.
		/// </summary>
		public void StartLevel(BoosterSelections selectedBoosters) {
			var levelToLoad = _levelManager.GetLevelToLoad();

			if (_levelManager.IsRandomMode())
				_match3ResultTracker.RegisterRandomMode();

			_levelManager.LoadLevel(levelToLoad, selectedBoosters, LevelType.Master);
			_orangeEventHelper.Reset();

			state = BoardState.Lock;
			StartCoroutine(ShowGoalsStartPopup());
		}

		/// <summary>
		/// The guard makes repeated calls harmless, so rewards are granted at most once per
		/// completion. A pending fail popup is stopped first, so a level that ends as won after
		/// being flagged as failed still shows the success flow.
		/// </summary>
		public void CompleteLevel() {
			if (state != BoardState.Complete) {
				if (failPopupCoroutine != null) {
					StopCoroutine(failPopupCoroutine);
					failPopupCoroutine = null;
				}
				state = BoardState.Complete;

				HintManager.Instance.Clear();
				_levelManager.OnLevelSuccess();
				_match3ResultTracker.OnMatch3End(Match3ResultType.Win, LimitManager.Instance.GetRemainingMoves(), _levelManager.currentLevelData.moveLimit);
				_match3ResultTracker.RegisterWinTime();

				if (!_levelManager.IsRandomMode()) {
					starExchangeData = new ExchangeData(ExchangeType.SoftCurrency, (int) ScoreType.Star, 1);
				} else {
					starExchangeData = null;
				}

				// Coin reward is 100 for a hard level outside random mode and 50 otherwise; random
				// mode also grants no star.
				if (!_levelManager.IsRandomMode() && _levelManager.IsHardLevel(_levelManager.currentLevelNo, LevelType.Master)) {
					coinExchangeData = new ExchangeData(ExchangeType.SoftCurrency, (int) ScoreType.Coin, 100);
				} else {
					coinExchangeData = new ExchangeData(ExchangeType.SoftCurrency, (int) ScoreType.Coin, 50);
				}

				// Event results are cleared every time, so the popup never shows rewards left over
				// from an earlier level.
				deliveryEventExchangeData = null;
				deliveryRewards = null;
				orangeEventExchangeData = null;
				orangeRewards = null;

				if (_weeklyEventManager.IsEventActive(WeeklyEventType.DeliveryEvent)) {
					var info = _weeklyEventManager.GetEventInfo(WeeklyEventType.DeliveryEvent);
					var rewardValueToAdd = 0;

					// A try count of exactly 1 means the level was won on the first attempt and
					// earns firstTryReward instead of normalReward.
					if (_match3ResultTracker.GetTryCount() == 1) {
						rewardValueToAdd = _weeklyEventManager.GetEventInfo(WeeklyEventType.DeliveryEvent).firstTryReward;
					} else {
						rewardValueToAdd = _weeklyEventManager.GetEventInfo(WeeklyEventType.DeliveryEvent).normalReward;
					}

					var deliveryValue = _inventoryManager.GetValue(ExchangeType.SoftCurrency, ScoreType.Delivery);
					// The grant is capped so the counter never exceeds the gold threshold.
					// Example: value 40, reward 15, gold at 50 gives target 50 and a grant of 10.
					var clampedTarget = Math.Min(deliveryValue + rewardValueToAdd, info.goldRewardAt);

					deliveryEventExchangeData = new ExchangeData(ExchangeType.SoftCurrency, (int) ScoreType.Delivery, clampedTarget - deliveryValue);

					deliveryRewards = null;

					// A tier fires when the old value is below its threshold and the new value
					// reaches it. The else-if chain grants only the lowest tier crossed: with
					// bronze 20, silver 45 and gold 50, going from 40 to 50 crosses silver and
					// gold but yields only silver, rank 2.
					if (deliveryValue < info.bronzeRewardAt && info.bronzeRewardAt <= clampedTarget) {
						deliveryRewards = _rewardPackManager.Get(info.bronzeRewardPackName).Rewards;
						deliveryRewardRank = 1;
						_logManager.logAction(200501);
					} else if (deliveryValue < info.silverRewardAt && info.silverRewardAt <= clampedTarget) {
						deliveryRewards = _rewardPackManager.Get(info.silverRewardPackName).Rewards;
						deliveryRewardRank = 2;
						_logManager.logAction(200502);
					} else if (deliveryValue < info.goldRewardAt && info.goldRewardAt <= clampedTarget) {
						deliveryRewards = _rewardPackManager.Get(info.goldRewardPackName).Rewards;
						deliveryRewardRank = 3;
						_logManager.logAction(200503);
						// Reaching gold ends the event, so later wins do not add to it.
						_weeklyEventManager.CompleteEvent(WeeklyEventType.DeliveryEvent);
					}
				} else if (_weeklyEventManager.IsEventActive(WeeklyEventType.OrangeEvent)) {
					var info = _weeklyEventManager.GetEventInfo(WeeklyEventType.OrangeEvent);
					var rewardValueToAdd = _orangeEventHelper.GetEarnedAmount();

					var deliveryValue = _inventoryManager.GetValue(ExchangeType.SoftCurrency, ScoreType.Orange);
					var clampedTarget = Math.Min(deliveryValue + rewardValueToAdd, info.goldRewardAt);

					var orangeLimitPerGold = _configurationManager.GetIntConfiguration("OrangeEvent.OrangeLimit", 50);
					// The grant is capped both by the gold threshold and by the configured
					// per-level orange limit. Example: value 30, earned 80, gold 100, limit 50
					// gives target 100 and a difference of 70, clamped to 50.
					var rewardAmount = Mathf.Clamp(clampedTarget - deliveryValue, 0, orangeLimitPerGold);

					// When the clamped amount is zero, nothing is assigned here, so the field
					// stays null.
					if (rewardAmount > 0) {
						orangeEventExchangeData = new ExchangeData(ExchangeType.SoftCurrency, (int) ScoreType.Orange, rewardAmount);
					}

					orangeRewards = null;

					// Tier checks use the unclamped target, so a tier can be reached even when the
					// per-level limit cut the grant shown to the player.
					if (deliveryValue < info.bronzeRewardAt && info.bronzeRewardAt <= clampedTarget) {
						orangeRewards = _rewardPackManager.Get(info.bronzeRewardPackName).Rewards;
						orangeRewardRank = 1;
						_logManager.logAction(200521);
					} else if (deliveryValue < info.silverRewardAt && info.silverRewardAt <= clampedTarget) {
						orangeRewards = _rewardPackManager.Get(info.silverRewardPackName).Rewards;
						orangeRewardRank = 2;
						_logManager.logAction(200522);
					} else if (deliveryValue < info.goldRewardAt && info.goldRewardAt <= clampedTarget) {
						orangeRewards = _rewardPackManager.Get(info.goldRewardPackName).Rewards;
						orangeRewardRank = 3;
						_logManager.logAction(200523);
						_weeklyEventManager.CompleteEvent(WeeklyEventType.OrangeEvent);
					}
				}

				superHardLevelRewards = null;

				if (!_levelManager.IsRandomMode() &&
				    _levelManager.GetLevelDifficulty(_levelManager.currentLevelNo, LevelType.Master) == LevelDifficultyType.SuperHardLevel) {
					// The configuration holds comma-separated pack names; the reward manager picks
					// one pack from that list.
					var rewardPackNames = _configurationManager.GetStringConfiguration("SuperHardLevel.RewardPacks", string.Empty).Split(',');
					superHardLevelRewards = _rewardPackManager.Pick(rewardPackNames).Rewards;
				}

				// Base coins are always committed; every other reward is committed only when it
				// was set above.
				_exchangeManager.CommitExchange(coinExchangeData, 100001);

				if (starExchangeData != null)
					_exchangeManager.CommitExchange(starExchangeData, 100001);

				if (deliveryEventExchangeData != null)
					_exchangeManager.CommitExchange(deliveryEventExchangeData, 100001);

				// Each pack item is committed with the reason matching its tier; a rank outside 1
				// to 3 would leave the reason at 0.
				if (deliveryRewards != null) {
					var reason = 0;

					switch(deliveryRewardRank) {
						case 1:
							reason = 200501;
							break;
						case 2:
							reason = 200502;
							break;
						case 3:
							reason = 200503;
							break;
					}

					foreach (var exchangeData in deliveryRewards) {
						_exchangeManager.CommitExchange(exchangeData, reason);
					}
				}

				if (orangeEventExchangeData != null)
					_exchangeManager.CommitExchange(orangeEventExchangeData, 100001);

				if (orangeRewards != null) {
					var reason = 0;

					switch(orangeRewardRank) {
						case 1:
							reason = 200521;
							break;
						case 2:
							reason = 200522;
							break;
						case 3:
							reason = 200523;
							break;
					}

					foreach (var exchangeData in orangeRewards) {
						_exchangeManager.CommitExchange(exchangeData, reason);
					}
				}

				if (superHardLevelRewards != null) {
					foreach (var exchangeData in superHardLevelRewards) {
						_exchangeManager.CommitExchange(exchangeData, 100022);
					}
				}

				// SpawnManager is switched to its additional-drop mode before the celebration
				// coroutine starts.
				SpawnManager.Instance.SetAdditionalDropMode();
				StartCoroutine(ShowGoalsCompletePopup());
				MetricsManager.Instance.SendLevelCompleteLogs();
				MetricsManager.Instance.SendLevelLogs();
				// The try count is reset only after it has been read for the first-try delivery
				// reward above.
				_match3ResultTracker.ResetTryCount();
			}
		}

		/// <summary>
		/// Complete wins over Fail: a level already won cannot be failed. The coroutine handle is
		/// stored so CompleteLevel can cancel the pending popup.
		/// </summary>
		public void FailLevel() {
			if (state != BoardState.Fail && state != BoardState.Complete) {
				state = BoardState.Fail;
				failPopupCoroutine = StartCoroutine(ShowFailPopup());
				HintManager.Instance.Clear();
				Match3SoundManager.Instance.PlayMegFailSound();
				MetricsManager.Instance.SendLevelLogs();
			}
		}

		/// <summary>
		/// Sets Unlocked without the terminal-state guard, so it is the path that reopens a failed
		/// level for further play.
		/// </summary>
		public void ContinueLevel() {
			state = BoardState.Unlocked;
		}

		public void DebugEnd() {
			CompleteLevel();
		}

		public void DebugFail() {
			FailLevel();
		}

		/// <summary>
		/// The first-try panel opens before loading ends, so it is already visible behind the
		/// loading screen.
		/// </summary>
		protected IEnumerator ShowGoalsStartPopup() {
			HintManager.Instance.DisableHints();

			if (_weeklyEventManager.IsEventActive(WeeklyEventType.DeliveryEvent) && _match3ResultTracker.GetTryCount() == 0) {
				deliveryEventFirstTryPanel.gameObject.SetActive(true);
				deliveryEventFirstTryPanel.Init();
			}

			// The goals panel waits until loading has finished so its show animation is not hidden
			// by the loading screen.
			yield return new WaitUntil(() => {
				return !_loadingManager.IsLoading();
			});

			goalsStartPanel.gameObject.SetActive(true);
			goalsStartPanel.Init();
			goalsStartPanel.Show();

			// The goals panel stays up for 1.5 seconds, then gets 0.5 seconds to animate out
			// before it is deactivated.
			yield return new WaitForSeconds(1.5f);

			goalsStartPanel.Hide();

			yield return new WaitForSeconds(0.5f);

			goalsStartPanel.gameObject.SetActive(false);

			// On multiple boards, CheckBoard runs only after the board animation calls back, so
			// input stays locked until that animation ends.
			if (BoardManager.Instance.IsMultipleBoard()) {
				BoardManager.Instance.StartMultipleBoardAnimation(() => {
					StartCoroutine(CheckBoard());
				});
			} else {
				StartCoroutine(CheckBoard());
			}

			// The first-try condition is checked again here; the try count is presumably
			// unchanged, so this matches the earlier check and hides the panel it opened.
			if (_weeklyEventManager.IsEventActive(WeeklyEventType.DeliveryEvent) && _match3ResultTracker.GetTryCount() == 0) {
				yield return new WaitForSeconds(1f);

				deliveryEventFirstTryPanel.Hide();

				yield return new WaitForSeconds(0.5f);

				deliveryEventFirstTryPanel.gameObject.SetActive(false);
			}
		}

		/// <summary>
		/// Exactly one path unlocks input. With boosters that fire at move 0, unlocking waits for
		/// the activation callback, so the player cannot move while boosters are still going off.
		/// </summary>
		protected IEnumerator CheckBoard() {
			if (Match3TutorialManager.Instance.HasTutorial()) {
				UnlockUserActions();
				HintManager.Instance.EnableHints();
				Match3TutorialManager.Instance.StartTutorials();
			} else if (BoosterManager.Instance.IsAnyBoosterSelected() &&
			           BoosterManager.Instance.GetBoosterActivationMove() == 0) {
				yield return new WaitForSeconds(0.2f);
				BoosterManager.Instance.ActivateBoosters(() => {
					UnlockUserActions();
					HintManager.Instance.EnableHints();
				});
			} else {
				UnlockUserActions();
				HintManager.Instance.EnableHints();
			}
		}

		protected IEnumerator ShowGoalsCompletePopup() {
			LimitManager.Instance.moveLimitView.UpdateMoveLimitView();
			// One life is given back on every win before any animation plays.
			_lifeManager.GainLife(1, 100001, 0, MetricsManager.Instance.GenerateLogExtras());

			if (!_levelManager.IsRandomMode()) {
				_mockScoreManager.IncreaseAndCommitLevel();
			}

            // Tournament points depend on difficulty and come from configuration. Hard is checked
            // before super hard, so a level counting as both gets the hard amount. A player not
            // yet in the tournament joins first, and the score is added once joining resolves.
            if (_tournamentManager.IsTournamentActive()) {
                var amount = 1;

                if (_levelManager.IsHardLevel(_levelManager.currentLevelNo, LevelType.Master)) {
                    amount = _configurationManager.GetIntConfiguration("Tournament.HardLevelReward", 2);
                } else if (_levelManager.IsSuperHardLevel(_levelManager.currentLevelNo, LevelType.Master)) {
                    amount = _configurationManager.GetIntConfiguration("Tournament.SuperHardLevelReward", 3);
                } else {
                    amount = _configurationManager.GetIntConfiguration("Tournament.NormalLevelReward", 1);
                }

                if (_tournamentManager.IsJoined()) {
                    _tournamentManager.AddScore(amount);
                } else {
                    _tournamentManager.JoinTournament().Then(() => {
                        _tournamentManager.AddScore(amount);
                    });
                }

                // The awarded amount is saved to PlayerPrefs so the HUD can read it later.
                PlayerPrefs.SetInt("TournamentRewardHudBuffer", amount);
            }

			yield return new WaitForSeconds(1f);

			// Waits in 0.25 second steps until no tracked animation is running, so the panel does
			// not cover pieces still clearing.
			while (AnimationTracker.Instance.GetRegisteredAnimaitonCount() != 0) {
				yield return new WaitForSeconds(0.25f);
			}

			goalsCompletePanel.SetActive(true);

			var rt = goalsCompletePanel.GetComponent<RectTransform>();

			// The panel starts 1000 units above its anchor, drops in with OutBack, and later
			// leaves the same way with InBack.
			rt.anchoredPosition = new Vector2(0, 1000);
			rt.DOAnchorPosY(0, 0.5f).SetEase(Ease.OutBack);

			TargetManager.Instance.targetsView.SetCoinItemView();

			yield return new WaitForSeconds(1f);

			musicComponent.OnWinning();

			yield return new WaitForSeconds(0.5f);

			rt.DOAnchorPosY(1000, 0.5f).SetEase(Ease.InBack);

			yield return new WaitForSeconds(0.5f);

			goalsCompletePanel.SetActive(false);

			yield return new WaitForSeconds(0.25f);

			// Level 1 skips the leftover power-up and move conversion, so it shows the popup right
			// away with no extra coins (null).
			if (_levelManager.currentLevelNo > 1) {
				StartCoroutine(UseRemainingPowerUps());
			} else {
				_popupManager.Show<LevelSuccessPopup>().Init(
					starExchangeData,
					coinExchangeData,
					null,
					deliveryEventExchangeData,
					deliveryRewards,
					deliveryRewardRank,
					orangeEventExchangeData,
					orangeRewards,
					orangeRewardRank,
					superHardLevelRewards,
					false
				);
				musicComponent.OnWinning();
				musicComponent.OnLevelSuccess();
				Match3SoundManager.Instance.PlayMegWinSound();
			}
		}

		/// <summary>
		/// First phase fires every rainbow with a random delay of up to 0.2 seconds, then rescans,
		/// because the blasts can leave new rainbows. Each pass waits for animations to settle
		/// before scanning again.
		/// </summary>
		protected IEnumerator UseRemainingPowerUps() {
			var rainbowPositions = new List<SquarePosition>();
			var searchRainbow = true;

			while (searchRainbow) {
				rainbowPositions.Clear();

				foreach (SquareModel squareModel in BoardManager.Instance) {
					if (squareModel.HasDrop() && !squareModel.HasObstacle() && squareModel.container.drop.type == DropType.Rainbow) {
						rainbowPositions.Add(squareModel.pos);
					}
				}

				if (rainbowPositions.Count > 0) {
					foreach (var rainbowPosition in rainbowPositions) {
						// The loop value is copied to a local so that each delayed callback holds
						// its own position.
						var position = rainbowPosition;

						DOVirtual.DelayedCall(UnityEngine.Random.Range(0f, 0.2f), () => {
							PowerUpManager.Instance.UsePowerUp(position);
						});
					}

					searchRainbow = true;

					yield return new WaitForSeconds(0.2f);
				} else {
					searchRainbow = false;
				}

				while (AnimationTracker.Instance.GetRegisteredAnimaitonCount() != 0) {
					yield return new WaitForSeconds(0.25f);
				}
			}

			// Second phase fires the remaining power-ups one at a time, 0.1 seconds apart, in
			// sorted order, and repeats until a scan finds none.
			var powerUpPositions = new List<SquarePosition>();
			var searchPowerUp = true;

			while (searchPowerUp) {
				powerUpPositions.Clear();

				foreach (SquareModel sq in BoardManager.Instance) {
					if (sq.HasDrop() && !sq.HasObstacle() && PowerUpManager.Instance.IsPowerUp(sq.container.drop)) {
						powerUpPositions.Add(sq.pos);
					}
				}

				if (powerUpPositions.Count > 0) {
					SortSquarePositions(powerUpPositions);

					foreach (SquarePosition position in powerUpPositions) {
						PowerUpManager.Instance.UsePowerUp(position);
						yield return new WaitForSeconds(0.1f);
					}

					searchPowerUp = true;
				} else {
					searchPowerUp = false;
				}

				while (AnimationTracker.Instance.GetRegisteredAnimaitonCount() != 0) {
					yield return new WaitForSeconds(0.25f);
				}
			}

			// Started as a new coroutine so move conversion begins only after both phases are
			// done.
			StartCoroutine(UseRemainingMoves());
		}

		protected IEnumerator UseRemainingMoves() {
			var moves = LimitManager.Instance.GetRemainingMoves();
			var randomSquares = RandomPowerUpPositions();

			// Conversion needs more than 10 candidate squares and at least one move, and always
			// leaves 10 candidates unconverted. Example: 7 moves and 25 squares convert 7; 7 moves
			// and 12 squares convert only 2.
			if (moves > 0 && randomSquares.Count > 10) {
				var positions = new List<SquarePosition>();
				var maxMoves = Mathf.Min(moves, randomSquares.Count - 10);
				
				for (var i = 0; i < maxMoves; i++) {
					// Candidates are shuffled, so taking them in order gives random squares.
					var randomPosition = randomSquares[i].pos;
					var targetPosition = BoardManager.Instance.SquarePositionToRealGlobalPosition(randomPosition);

					// The trail is taken from the TrashMan pool and its trail renderer is cleared,
					// so no old path from its last use is drawn.
					var trailObj = TrashMan.spawn(powerUpTrailObject, powerUpTrailStart.position, Quaternion.identity);
					trailObj.transform.SetParent(BoardManager.Instance.animationsRoot);
					var trailComponent = trailObj.GetComponent<CreatePowerUpTrailComponent>();
					trailComponent.trailRenderer.Clear();

					var diff = (Vector2) powerUpTrailStart.position - targetPosition;
					// Travel time is distance over speed, so each trail moves at the same speed: 6
					// units at speed 12 takes 0.5 seconds.
					var travelDuration = diff.magnitude / trailComponent.speed;

					trailObj.transform.DOMoveX(targetPosition.x, travelDuration).SetEase(Ease.Linear);
					// X moves linearly while Y uses one of two easings chosen at random, which
					// bends the path. The power-up is created only when the trail arrives, and the
					// trail returns to the pool after waitDuration.
					trailObj.transform.DOMoveY(targetPosition.y, travelDuration).SetEase(UnityEngine.Random.Range(0, 2) == 0 ? trailComponent.yEase1 : trailComponent.yEase2).OnComplete(() => {
						CreateRandomPowerUpAt(randomPosition);
						DOTween.Sequence().AppendInterval(trailComponent.waitDuration).OnComplete(() => {
							TrashMan.despawn(trailObj);
						});
					});

					positions.Add(randomPosition);

					// Each converted square uses one move and shakes the move counter, so the
					// remaining-move count drops to match.
					LimitManager.Instance.TriggerMove();
					LimitManager.Instance.moveLimitView.Shake();

					yield return new WaitForSeconds(trailComponent.durationBetween);
				}

				// The 1.5 second wait lets the last trails land and create their power-ups before
				// any of them are fired.
				yield return new WaitForSeconds(1.5f);

				SortSquarePositions(positions);

				foreach (SquarePosition pos in positions) {
					PowerUpManager.Instance.UsePowerUp(pos);
					yield return new WaitForSeconds(0.1f);
				}

				while (AnimationTracker.Instance.GetRegisteredAnimaitonCount() != 0) {
					yield return new WaitForSeconds(0.25f);
				}

				// New power-ups can chain into more rainbows or power-ups, so the board is scanned
				// again. Extra coins are paid once the moves run out or no square can be converted.
				StartCoroutine(UseRemainingPowerUps());
			} else {
				// Runs once no move or no convertible square is left: pays the extra coins shown
				// by the targets view, then opens the success popup.
				extraCoinExchangeData = new ExchangeData(ExchangeType.SoftCurrency, (int) ScoreType.Coin, TargetManager.Instance.targetsView.extraCoinAmount);
				_exchangeManager.CommitExchange(extraCoinExchangeData, 100001);

				_popupManager.Show<LevelSuccessPopup>().Init(
					starExchangeData,
					coinExchangeData,
					extraCoinExchangeData,
					deliveryEventExchangeData,
					deliveryRewards,
					deliveryRewardRank,
					orangeEventExchangeData,
					orangeRewards,
					orangeRewardRank,
					superHardLevelRewards,
					false
				);
				musicComponent.OnLevelSuccess();
				Match3SoundManager.Instance.PlayMegWinSound();
			}
		}

		protected IEnumerator ShowFailPopup() {
			while (AnimationTracker.Instance.GetRegisteredAnimaitonCount() != 0) {
				yield return new WaitForSeconds(0.25f);
			}

			// The state is checked after waiting, because the state can change during the wait.
			if (state == BoardState.Fail) {
				yield return new WaitForSeconds(0.5f);
				_popupManager.Show<LevelOutOfMovesPopup>().Init();
			} else if (state == BoardState.Complete) {
				// This branch duplicates the success ending: it pays extra coins and opens the
				// success popup with all stored rewards.
				extraCoinExchangeData = new ExchangeData(ExchangeType.SoftCurrency, (int) ScoreType.Coin, TargetManager.Instance.targetsView.extraCoinAmount);
				_exchangeManager.CommitExchange(extraCoinExchangeData, 100001);

				_popupManager.Show<LevelSuccessPopup>().Init(
					starExchangeData,
					coinExchangeData,
					extraCoinExchangeData,
					deliveryEventExchangeData,
					deliveryRewards,
					deliveryRewardRank,
					orangeEventExchangeData,
					orangeRewards,
					orangeRewardRank,
					superHardLevelRewards,
					false
				);
				musicComponent.OnWinning();
				musicComponent.OnLevelSuccess();
				Match3SoundManager.Instance.PlayMegWinSound();
			}
		}

		/// <summary>
		/// Returns only plain base squares holding an ordinary, unlocked, unobstructed drop that is
		/// not a power-up, cookie or limited drop, shuffled into random order.
		/// </summary>
		public List<SquareModel> RandomPowerUpPositions() {
			var randomPositions = new List<SquareModel>();

			foreach (SquareModel sq in BoardManager.Instance) {
				if (sq.type == SquareType.Base &&
				    ContainerManager.Instance.HasContainerAt(sq.pos) &&
				    sq.HasDrop() &&
				    !sq.HasObstacle() &&
				    !BoardManager.Instance.IsLocked(sq.pos) &&
				    !PowerUpManager.Instance.IsPowerUp(sq.container.drop) &&
				    !DropManager.Instance.IsCookie(sq.container.drop.type) &&
				    !SpawnManager.Instance.IsLimitedDrop(sq.container.drop.type)) {
					randomPositions.Add(sq);
				}
			}

			randomPositions.Shuffle();

			return randomPositions;
		}

		private void CreateRandomPowerUpAt(SquarePosition position) {
			// The particle is placed at the square's world position and moved under animationsRoot
			// with the board animations.
			var particleObject = Instantiate(powerUpCreateParticle, BoardManager.Instance.SquarePositionToRealGlobalPosition(position), Quaternion.identity);
			particleObject.transform.SetParent(BoardManager.Instance.animationsRoot);

			var sq = BoardManager.Instance.GetSquare(position);
			// The existing container is removed and destroyed first so the new power-up takes over
			// an empty square.
			ContainerManager.Instance.DestroyContainerOf(ContainerManager.Instance.RemoveContainerAt(sq));

			var randomType = 0;

			// Random.Range with ints excludes the upper bound: above level 3 all four types can
			// appear, level 3 allows fireworks and planes, and lower levels allow fireworks only.
			if (_levelManager.currentLevelNo > 3) {
				randomType = UnityEngine.Random.Range(0, 4);
			} else if (_levelManager.currentLevelNo == 3) {
				randomType = UnityEngine.Random.Range(0, 3);
			} else {
				randomType = UnityEngine.Random.Range(0, 2);
			}

			if (randomType == 0) {
				DropManager.Instance.CreatePowerUp(sq.pos, DropType.FireworkHorizontal, true, () => {}, () => {});
			} else if (randomType == 1) {
				DropManager.Instance.CreatePowerUp(sq.pos, DropType.FireworkVertical, true, () => {}, () => {});
			} else if (randomType == 2) {
				DropManager.Instance.CreatePowerUp(sq.pos, DropType.Plane, true, () => {}, () => {});
			} else {
				DropManager.Instance.CreatePowerUp(sq.pos, DropType.Bomb, true, () => {}, () => {});
			}
		}

		/// <summary>
		/// Sorts by row from high to low, then by column from low to high. Example: (2,1), (5,3),
		/// (5,0) become (5,0), (5,3), (2,1).
		/// </summary>
		private void SortSquarePositions(List<SquarePosition> positions) {
			positions.Sort(delegate(SquarePosition p1, SquarePosition p2) {
				if (p1.row != p2.row) {
					return p2.row.CompareTo(p1.row);
				}

				return p1.col.CompareTo(p2.col);
			});
		}

		public void RegisterOrangeEventMerge(SquarePosition position, DropType dropType) {
			// Oranges are earned only during play, not after the level has ended, and only for
			// power-up drop types; any other type returns with nothing earned.
			if (state != BoardState.Fail && state != BoardState.Complete && _weeklyEventManager.IsEventActive(WeeklyEventType.OrangeEvent)) {
				var amountToEarn = 0;

				switch(dropType) {
					case DropType.Bomb:
						amountToEarn = _configurationManager.GetIntConfiguration("OrangeEvent.Bomb.Reward", 1);
						break;
					case DropType.Rainbow:
						amountToEarn = _configurationManager.GetIntConfiguration("OrangeEvent.Rainbow.Reward", 1);
						break;
					case DropType.Plane:
						amountToEarn = _configurationManager.GetIntConfiguration("OrangeEvent.Plane.Reward", 1);
						break;
					case DropType.FireworkHorizontal:
					case DropType.FireworkVertical:
						amountToEarn = _configurationManager.GetIntConfiguration("OrangeEvent.Firework.Reward", 1);
						break;
					default:
						return;
				}

				var earnedAmount = _orangeEventHelper.GetEarnedAmount();
				var maxAmount = _configurationManager.GetIntConfiguration("OrangeEvent.OrangeLimit", 50);
				// The amount is capped at what is left under the per-level limit. Example: 48
				// already earned with limit 50 turns a reward of 5 into 2; once 50 is reached the
				// result is not positive and nothing is registered.
				amountToEarn = Mathf.Clamp(amountToEarn, 0, maxAmount - earnedAmount);

				if (amountToEarn > 0) {

					var obj = TrashMan.spawn(orangeEventTweenPrefab, BoardManager.Instance.SquarePositionToRealGlobalPosition(position), Quaternion.identity);
					obj.transform.SetParent(eventTweenCanvas);
					// SetParent keeps the world transform by default, so the scale is reset to one
					// under the canvas.
					obj.transform.localScale = Vector3.one;

					var component = obj.GetComponent<OrangeEventTweenComponent>();
					component.SetView(amountToEarn);

					// The pooled tween object is returned to TrashMan after a fixed delay.
					DOVirtual.DelayedCall(1.0833334f, () => {
						TrashMan.despawn(obj);
					});

					// The earned total recorded here is what CompleteLevel later reads to grant
					// oranges, and StartLevel resets it.
					_orangeEventHelper.RegisterMerge(amountToEarn);
				}
			}
		}

		/// <summary>
		/// Resets state without the terminal-state guard and stops every coroutine on this
		/// component, so a pending fail popup or reward sequence does not run after the level is
		/// cleared.
		/// </summary>
		public void Clear() {
			state = BoardState.Unlocked;
			StopAllCoroutines();

			if (_popupManager.IsOpen<LevelOutOfMovesPopup>())
				_popupManager.Hide<LevelOutOfMovesPopup>();
		}
	}
}
