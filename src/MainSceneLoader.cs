/*
 * Drives the main scene's start-up. A coroutine waits in turn for quest activation, skin data,
 * area loading and atlas loading, while a weighted progress tracker reports loading progress on
 * the signal bus. It then fires SceneReadySignal, waits for every other scene to unload and for
 * the tournament to activate, and runs the start sequence. That sequence spawns idle characters
 * and customers, focuses the camera, and either plays the opening cutscene at level 1 or queues
 * popups by priority. The popup queue lock and the interaction lock taken at the top of Start are
 * released only at the end of the sequence.
 */
using com.calnero.RateApp;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using com.calnero.sounds;
using com.calnero.puzzlecafe;
using com.calnero.quests;
using com.calnero.managers.inventoryManager;
using com.calnero.managers.exchangeManager;
using Match3;
using UnityEngine;
using UnityEngine.SceneManagement;
using Zenject;
using FluxCore;
using com.calnero.notification;

public class MainSceneLoader : MonoBehaviour
{
	[Inject] LogManager _logManager;
	[Inject] AreaLoader _areaLoader;
	[Inject] ItemDataManager _itemDataManager;
	[Inject] ExtendedQuestManager _extendedQuestManager;
	[Inject] CharacterManager _characterManager;
	[Inject] SignalBus _signalBus;
	[Inject] PopupManager _popupManager;
	[Inject] CustomerManager _customerManager;
	[Inject] UnlockManager _unlockManager;
	[Inject] InventoryManager _inventoryManager;
	[Inject] CutsceneManager _cutsceneManager;
	[Inject] TutorialManager _tutorialManager;
	[Inject] Match3ResultTracker _match3ResultTracker;
	[Inject] TournamentManager _tournamentManager;
	[Inject] GameConfigurationManager _gameConfigurationManager;
	[Inject] AtlasManager _atlasManager;
	[Inject] FluxManager _fluxManager;
	[Inject] MockScoreManager _mockScoreManager;
	[Inject] LevelManager _levelManager;
	[Inject] TimeManager _timeManager;
	[Inject] SoundManager _soundManager;
	[Inject] ItemInteractionManager _itemInteractionManager;
	[Inject] QuestManager _questManager;
	[Inject] SkinInfoManager _skinInfoManager;
	[Inject] SceneResourceHolder _sceneResourceHolder;
	[Inject] SpecialOfferManager _specialOfferManager;
	[Inject] SocialApiManager _socialApiManager;
	[Inject] RateAppManager _rateAppManager;
	[Inject] AreaDataManager _areaDataManager;
	[Inject] IdleManager _idleManager;
	[Inject] CharacterInfoManager _characterInfoManager;
	[Inject] ComebackManager _comebackManager;
	[Inject] WeeklyEventManager _weeklyEventManager;
	[Inject] UpdateRewardManager _updateRewardManager;
	[Inject] NewspaperManager _newspaperManager;
	[Inject] CommunityNewsManager _communityNewsManager;
	[Inject] NotificationManager _notificationManager;
	[Inject] FluxPaymentManager _fluxPaymentManager;
	[Inject] SpinManager _spinManager;

	/// <summary>
	/// Not injected; used after loading to centre on Meg and hand camera control to the player.
	/// </summary>
	public IsometricCameraController isometricCameraController;

	/// <summary>
	/// Static, so it survives reloads of this scene and AppStarted is logged only the first time
	/// LoginAndStart runs in the process.
	/// </summary>
	private static bool _isStateLogged;

	/// <summary>
	/// Set inside the nested callbacks below, which run outside this coroutine; Start polls it to
	/// know when area loading has finished.
	/// </summary>
	private bool _isAreaLoaded;
	
	private ProgressTracker _progressTracker;
	
	private IEnumerator Start()
	{
		// Both locks use the name "MainSceneLoader", which must match the later RemoveQueueLock
		// and EnableInteraction calls or popups and taps stay blocked.
		_popupManager.AddQueueLock("MainSceneLoader");
		_itemInteractionManager.DisableInteraction("MainSceneLoader");
		Application.targetFrameRate = 30;
		_progressTracker = new ProgressTracker("MainScene");
		// Weights of the four parts are 7, 1, 18 and 5; the area loader's own tracker and the
		// atlas callback supply their parts' progress.
		_progressTracker.AddProgress("extended_quest", 7);
		_progressTracker.AddProgress("skin_data", 1);
		_progressTracker.AddProgress(_areaLoader.ProgressTracker, 18);
		_progressTracker.AddProgress(() =>
		{
			return _atlasManager.GetAtlasLoadingProgress();
		}, 5);
		_progressTracker.BroadcastToSignalBus(_signalBus);
		
		yield return ExtendedQuestManager.WaitForActivation();
		
		_progressTracker.UpdateProgress("extended_quest", 1);
		
		yield return new WaitUntil(() => _skinInfoManager.IsReady());
		
		_progressTracker.UpdateProgress("skin_data", 1);
		
		_mockScoreManager.Submit();
		
		// Area loading may begin only when both area data and item data report ready.
		this.WaitUntilWithCallback(() => _areaDataManager.IsReady() && _itemDataManager.IsReady(), () =>
		{
			this.WaitWithCallback(_areaLoader.LoadAllAreas(), () =>
			{
				_isAreaLoaded = true;
			});
		});
		
		yield return new WaitUntil(() => _isAreaLoaded);
		
		// The atlas count is checked only after areas finish loading, with three-frame waits on
		// either side.
		yield return new WaitForFrame(3);
		yield return new WaitWhile(() => _atlasManager.GetLoadingAtlasCount() > 0);
		yield return new WaitForFrame(3);
		
		_signalBus.Fire<SceneReadySignal>();
		
		// Continues only once every other loaded scene has been unloaded.
		yield return new WaitWhile(() => SceneManager.sceneCount > 1);
		
		yield return _tournamentManager.WaitForActivation();
		
		LoginAndStart();
	}

	private void CreateCharacters()
	{
		foreach (var character in _characterInfoManager.GetCharacters())
		{
			IdleData idleData;
			// Customers are skipped; other characters start their spawn cutscene only if an idle
			// entry exists. Id must parse as an int, or int.Parse throws.
			if (!character.IsCustomer && _idleManager.TryFindSpawnIdle(int.Parse(character.Id), out idleData))
			{
				_cutsceneManager.GetCutscene(idleData.CutsceneName).Start();
			}
		}

		_customerManager.StartWorking();

		// A duration of 0 moves the camera at once; Meg is created if she does not exist yet.
		isometricCameraController.MoveTo(_characterManager.CreateOrGetCharacter("Meg").transform.position, 0);
		isometricCameraController.SetUserInteraction(true);
	}

	private void LoginAndStart()
	{
		if (!_isStateLogged)
		{
			_logManager.logState(LogConstants.AppStarted, null, 0, string.Empty, LogPriority.IMMEDIATE);
			_isStateLogged = true;
		}
		
		StandardStart();
		// The HUD is shown and made interactive only after the start sequence has run.
		CanvasGroup hudCanvasGroup = _sceneResourceHolder.Hud.GetComponent<CanvasGroup>();
		hudCanvasGroup.alpha = 1;
		hudCanvasGroup.interactable = true;
		_timeManager.reboundAllTimeEntries(_extendedQuestManager.gameObject);

		// The completion signal fires before item interaction is re-enabled.
		_signalBus.Fire<MainSceneLoaderCompleteSignal>();
		_itemInteractionManager.EnableInteraction("MainSceneLoader");
	}
	
	private void StandardStart()
	{
		CreateCharacters();

		_weeklyEventManager.CheckEvents();
		_tournamentManager.RefreshTournament();

		// At level 1 only the gamestart cutscene plays: no quest is activated and no popups are
		// queued, though the queue lock is still released below.
		if (_mockScoreManager.GetLevel() == 1)
		{
			_cutsceneManager.PlayCutsceneByName("gamestart");
		}
		else
		{
			_extendedQuestManager.ActivateNextQuest();
			
			// Popups in this branch are queued with priorities from 1300 (NotifyMe) down to 100
			// (tournament, tester).
			IEnumerable<Newspaper> supports = _newspaperManager.MailboxNewspapers.Where(n => n.Layout == NewspaperLayout.Support);
			foreach (Newspaper support in supports)
			{
				_popupManager.Queue<SupportPopup>(1200, null, support);
			}

			Newspaper rewardNewspaper;
			if (_updateRewardManager.TryGetRewardNewspaper(out rewardNewspaper))
			{
				_popupManager.Queue<RelaseNewsPopup>(1100, null, rewardNewspaper);
			}

			if (_comebackManager.IsRewardReady())
			{
				_popupManager.Queue<ComebackPopup>(1000);
			}

			// With no configuration the minimum level is 27, so a level-30 player sees every
			// unseen news item.
			if (_mockScoreManager.GetLevel() >= _gameConfigurationManager.GetIntConfiguration("CommunityNews.MinLevel", 27))
			{
				foreach (var communityNews in _communityNewsManager.GetUnseenCommunityNews())
				{
					_popupManager.Queue<CommunityNewsPopup>(200, null, communityNews);
				}
			}

			// The wheel of fortune, once ready, opens after the booster claims (800).
			if (_spinManager.IsSpinReady())
			{
				_popupManager.Queue<SpinPopup>(800);
			}

			CheckTournament();
			CheckBoosterUnlocks();
			CheckNotificationStatus();

			// A new offer is requested only if package info exists, the offer manager is ready and
			// no offer is active; a null result queues nothing.
			if (_fluxPaymentManager.HasInAppPackageInfos && _specialOfferManager.IsReady() && !_specialOfferManager.HaveActiveOffer())
			{
				SpecialOffer specialOffer = _specialOfferManager.RequestNewSpecialOffer();
				if (specialOffer != null)
				{
					_popupManager.Queue<SpecialOfferPopup>(600, null, specialOffer);
				}
			}

			// Takes the session result with the highest sessionIndex; an empty list yields null
			// and skips the rating and tester checks.
			Match3Result lastResult = _match3ResultTracker.GetSessionResults()
				.OrderBy(r => r.sessionIndex)
				.LastOrDefault();
			if(lastResult != null && lastResult.resultType == Match3ResultType.Win)
			{
				_rateAppManager.TraceTriggerAction("LevelUp", true);
				
				
				// An empty vendor user id blocks the tester popup below.
				string userId = !string.IsNullOrEmpty(_socialApiManager.getSocialApi(VendorType.An_Game_Connector)
					.VendorUserId)
					? _socialApiManager.getSocialApi(VendorType.An_Game_Connector).VendorUserId
					: string.Empty;
				// Once the key is stored, holding the app version, the tester popup is never
				// queued again on this device.
				if (_gameConfigurationManager.GetBoolConfiguration("ShowTesterApply", false) 
				    && !string.IsNullOrEmpty(userId) 
				    && _mockScoreManager.GetLevel() > 300 
				    && !PlayerPrefs.HasKey("ShowBecomeTester")
				    && !_cutsceneManager.IsAnyCutsceneRunning())
				{
					_popupManager.Queue<BecomeTesterPopup>(100);
					PlayerPrefs.SetString("ShowBecomeTester", Application.version);
					PlayerPrefs.Save();
				}
			}
			
		}
		// Both branches reach this line, so queued popups can start showing.
		_popupManager.RemoveQueueLock("MainSceneLoader");
	}

	public void CheckBoosterUnlocks()
	{
		// Rainbow, BombAndFirework and DoublePlanes pass no tutorial, so the default None grants
		// their free booster at the unlock level whatever the tutorial state.
		CheckTutorialBoosterAdd(BoosterType.Hammer, TutorialDataType.HammerTutorial);
		CheckTutorialBoosterAdd(BoosterType.Rainbow);
		CheckTutorialBoosterAdd(BoosterType.RainbowHammer, TutorialDataType.RainbowHammerTutorial);
		CheckTutorialBoosterAdd(BoosterType.BombAndFirework);
		CheckTutorialBoosterAdd(BoosterType.DoublePlanes);
		
		CheckTutorialBoosterReward(BoosterType.Hammer, TutorialDataType.BoosterHammerClaim);
		CheckTutorialBoosterReward(BoosterType.Rainbow, TutorialDataType.BoosterRainbowClaim);
		CheckTutorialBoosterReward(BoosterType.RainbowHammer, TutorialDataType.BoosterRainbowHammerClaim);
		CheckTutorialBoosterReward(BoosterType.BombAndFirework, TutorialDataType.BoosterBombFireworkClaim);
		CheckTutorialBoosterReward(BoosterType.DoublePlanes, TutorialDataType.BoosterDoublePlaneClaim);
	}
	
	public void CheckTournament()
	{
		// A finished tournament takes precedence over the prompt to join an active one; nothing is
		// queued while offline.
		if(_tournamentManager.IsOnline())
		{
			if (_tournamentManager.HasFinishedTournament())
			{
				_popupManager.Queue<TournamentDetailLoadPopup>(100, null, false);
			}
			else if (_tournamentManager.IsTournamentActive() && !_tournamentManager.IsJoined())
			{
				_popupManager.Queue<TournamentStartPopup>(100);
			}
		}
	}

	private void CheckTutorialBoosterAdd(BoosterType booster, TutorialDataType tutorialDataType = TutorialDataType.None)
	{
		// A booster with no configured unlock level falls back to 50000.
		int unlockLevel = _gameConfigurationManager.GetIntConfiguration("UnlockLevel.Booster." + booster, 50000);
		if (_mockScoreManager.GetLevel() >= unlockLevel && !_unlockManager.IsUnlocked(UnlockType.Booster, (int)booster))
		{
			_unlockManager.Unlock(UnlockType.Booster, (int)booster);
		}
		// The free booster is granted only at exactly the unlock level and only when the player
		// holds none. For example, with unlock level 12, a player at level 12 with zero hammers
		// and an incomplete tutorial gets one; at level 13 they get nothing.
		if (_mockScoreManager.GetLevel() == unlockLevel && (tutorialDataType == TutorialDataType.None || !_tutorialManager.IsTutorialComplete(tutorialDataType)))
		{
			if (_inventoryManager.GetValue(ExchangeType.BOOSTER, (int)booster) == 0)
			{
				_inventoryManager.Process(new ExchangeData(ExchangeType.BOOSTER, (int)booster, 1), 100015, (int)booster);
			}
		}
	}

	private void CheckTutorialBoosterReward(BoosterType booster, TutorialDataType tutorialDataType)
	{
		// Strictly above the unlock level, the claim popup is queued on every start until its
		// tutorial completes; with unlock level 12 that begins at level 13.
		if (_mockScoreManager.GetLevel() > _gameConfigurationManager.GetIntConfiguration("UnlockLevel.Booster." + booster, 50000) && !_tutorialManager.IsTutorialComplete(tutorialDataType))
		{
			_popupManager.Queue<BoosterClaimPopup>(900, null, booster);
		}
	}

	private void CheckNotificationStatus()
	{
		string lastStatusKey = "NotifyMe.LastEnabledDate";
		// Defaults apply when configuration is missing: level multiple 35, wait of 4 days.
		int notifyMeLevel = _gameConfigurationManager.GetIntConfiguration("NotifyMe.MinLevel", 35 /* default value */);
		int notifyMeMaxDays = _gameConfigurationManager.GetIntConfiguration("NotifyMe.MaxDays", 4 /* default value */);  
		bool dataInitialized = PlayerPrefs.HasKey(lastStatusKey);
		DateTime dt = DateTime.Now;
		// The stored date is written only the first time notifications are found off, and is never
		// updated here. If notifications are on and no date is stored, dt stays now, so no popup
		// can follow.
		if (dataInitialized)
		{
			// ToShortDateString and DateTime.Parse both use the current culture.
			dt = DateTime.Parse(PlayerPrefs.GetString(lastStatusKey));
		}
		else if (!dataInitialized && !_notificationManager.NotificationEnabled)
		{
			PlayerPrefs.SetString(lastStatusKey, dt.ToShortDateString());
		}
  
		// Example: notifications off, date stored five days ago, level 70. Since 70 % 35 is 0 and
		// 5 ≥ 4, the popup is queued.
		if (!_notificationManager.NotificationEnabled && _mockScoreManager.GetLevel() % notifyMeLevel == 0 && (DateTime.Now - dt).TotalDays >= notifyMeMaxDays)
		{
			_popupManager.Queue<NotifyMePopup>(1300, null);
		}
	}
}

/// <summary>
/// Fired with no payload at the end of LoginAndStart.
/// </summary>
public class MainSceneLoaderCompleteSignal
{}
