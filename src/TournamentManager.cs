/*
 * Tracks one default tournament for the local player: it finds the current event on the server,
 * joins it, and counts score online, or in PlayerPrefs when the score cannot be sent. It also
 * builds the ranked member list. Initialization waits until every injected manager it reads is
 * ready. It then builds the event and leaderboard helpers, loads the stored tournament state and
 * attaches the Flux connect and disconnect handlers. Most queries are derived from the shared
 * TournamentUserData and server time, and that state is saved whenever it changes. A time entry
 * set to the event's end drives onTimeFinish, and results reach other code only through SignalBus
 * signals and the returned promises.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Core.Client;
using Core.Model;
using FluxCore;
using FluxCore.Adaptors;
using FluxCore.DataGenerator;
using com.calnero.managers;
using RSG;
using UnityEngine;
using Zenject;

public class TournamentManager : ZenjectBaseManager<TournamentManager>, ITimeRegister {
    /// <summary>
    /// PlayerPrefs key for score that could not be sent; amounts add up across failures and are
    /// resent on the next connect.
    /// </summary>
    private const string playerPrefScoreKey = "TOURNAMENT_OFFLINE_SCR";
    /// <summary>
    /// Time-entry key for the current event's countdown; onTimeFinish reacts only to this key.
    /// </summary>
    private const string currentTournamentTimeEntryKey = "CURRENT_TOURNAMENT";
    /// <summary>
    /// Seconds a cached member list stays valid when GetTournamentMembers is called with caching
    /// enabled.
    /// </summary>
    private const int memberRequestCooldownInSeconds = 10;
    /// <summary>
    /// A pause longer than this (12 hours) triggers a tournament refresh on resume.
    /// </summary>
    private const int applicationPauseCooldownInSeconds = 43200;
    #region Injects

    [Inject] private LogManager _logManager;
    [Inject] private SignalBus _signalBus;
    [Inject] private FluxManager _fluxManager;
    [Inject] private DataManager _dataManager;
    [Inject] private TimeManager _timeManager;
    [Inject] private GameConfigurationManager _configurationManager;
    [Inject] private MockScoreManager _mockScoreManager;

    #endregion

    /// <summary>
    /// When true, IsOnline is false whatever the connection state, so all score goes to
    /// PlayerPrefs.
    /// </summary>
    private bool forceOfflineMode;
    private EventHelper eventHelper;
    private LeaderboardsHelper leaderboardsHelper;
    
    /// <summary>
    /// 1-based position of the local player in the last sorted member list, set by GetMembers; 0
    /// when unknown.
    /// </summary>
    private int selfRank;
    /// <summary>
    /// Local view of the player's score; replaced by the server value when a sync or member fetch
    /// succeeds, otherwise raised locally.
    /// </summary>
    private int activeScore;
    private int tournamentMemberCapacity = 10;
    private Core.Model.Event nextEvent;
    /// <summary>
    /// Cached result of the last full member fetch; paired with the server-second timestamp below,
    /// where 0 means nothing cached yet.
    /// </summary>
    private TournamentMembers lastDetailedMembers;
    private int lastDetailedMembersResponseTime;
    /// <summary>
    /// Server time in seconds when the app was last paused.
    /// </summary>
    private int applicationPauseTime;
    private TournamentUserData tournamentUserData;

    #region Manager Methods

    protected override bool CanInitialize() {
        return base.CanInitialize() && _fluxManager.IsReady() && _dataManager.IsReady() && _timeManager.IsReady() && _configurationManager.IsReady() && _mockScoreManager.IsReady();
    }
    
    protected override IEnumerator InitializeManager() {
        eventHelper = new EventHelper(_fluxManager.client);
        leaderboardsHelper = new LeaderboardsHelper(_fluxManager.client);
        
        // bool.TryParse and int.TryParse write false and 0 to their out fields when parsing fails,
        // overwriting the field initializers.
        bool.TryParse(_fluxManager.getSettings("tournamentForceOffline", bool.TrueString), out forceOfflineMode);
        int.TryParse(_fluxManager.getSettings("eventMemberGroupCapacity", memberRequestCooldownInSeconds.ToString()), out tournamentMemberCapacity);

        // LoadData runs before Subscribe so the connect handler finds tournamentUserData already
        // filled.
        LoadData();
        Subscribe();
        SetManagerReady();
        yield break;
    }

    #endregion

    
    #region Tournament Methods

    /// <summary>
    /// Checks the active tournament and refreshes it.
    /// </summary>
    public void RefreshTournament() {
        // Looks for a new event only when no event id is stored and there is no joined, ended
        // tournament waiting for results; ClearTournamentUserData resets eventId to -1 so this
        // check can pass again.
        if (!HasFinishedTournament() && tournamentUserData.eventId <= 0) {
            if (IsOnline()) {
                CheckTournament()
                    .Then(() => {
                        Debug.Log("TOURNAMENT | RefreshTournament - Event started");
                        _signalBus.Fire(new TournamentStartedSignal());
                        _signalBus.Fire(new TournamentOnlineSignal());
                    })
                    .Catch(error => {
                        // A 404 from the API means no event is running and is logged as normal
                        // rather than as an error.
                        if (error as ApiException != null && (error as ApiException).ErrorCode == 404) {
                            Debug.Log("TOURNAMENT | RefreshTournament - No event found");
                        }
                        else {
                            Debug.LogError("TOURNAMENT | RefreshTournament - Error");
                        }
                    });
            }
            else {
                Debug.Log("TOURNAMENT | RefreshTournament - offline");
            }
        }
    }

    /// <summary>
    /// Joins the current active tournament
    /// </summary>
    public IPromise JoinTournament() {
        // Joins the stored event id. On success it resets the local score to 0, records the
        // leaderboard this member was placed in, saves immediately and fires
        // TournamentJoinedSignal; on failure the promise rejects with the API error.
        Promise promise = new Promise();
        eventHelper.JoinEvent(
            tournamentUserData.eventId.ToString(),
            eventMember => {
                Debug.Log("TOURNAMENT | JoinTournament - join success");
                activeScore = 0;
                tournamentUserData.leaderboardId = eventMember.leaderboardId;
                tournamentUserData.joined = true;
                SaveData(true);
                _signalBus.Fire(new TournamentJoinedSignal());
                _logManager.logAction(200542, 0);
                promise.Resolve();
            },
            error => {
                Debug.LogError("TOURNAMENT | JoinTournament - error");
                promise.Reject(error);
            }
        );
        return promise;
    }

    /// <summary>
    /// Adds the amount of score
    /// Increases locally or on server
    /// </summary>
    /// <param name="amount">Amount.</param>
    public IPromise AddScore(int amount) {
        // The promise resolves in every branch, even when the send fails, so callers never see a
        // rejection. Example: with 30 points stored offline, a failed send of 5 makes the stored
        // value 35 and raises activeScore by 5.
        Promise promise = new Promise();
        if (IsTournamentActive()) {
            if (IsOnline()) {
                leaderboardsHelper.UpdateLeaderboardsMemberAsync(tournamentUserData.leaderboardId, amount, tag,
                    eventMember => {
                        Debug.Log("TOURNAMENT | AddScore - online, sync");
                        // The server's returned total replaces the local value rather than adding
                        // to it.
                        activeScore = int.Parse(eventMember.scr);
                        promise.Resolve();
                    },
                    error => {
                        Debug.Log("TOURNAMENT | AddScore - send failed, save player pref");
                        // A failed send falls back to the offline store, which OnFluxConnect
                        // resends later.
                        PlayerPrefs.SetInt(playerPrefScoreKey, PlayerPrefs.GetInt(playerPrefScoreKey) + amount);
                        activeScore += amount;

                        promise.Resolve();
                    }
                );
            }
            else {
                Debug.Log("TOURNAMENT | AddScore - offline, save player pref");
                PlayerPrefs.SetInt(playerPrefScoreKey, PlayerPrefs.GetInt(playerPrefScoreKey) + amount);
                activeScore += amount;
                promise.Resolve();
            }
            _logManager.logDiff(200544, 12, amount, activeScore, _mockScoreManager.GetLevel(), GetSelfRank());
        }
        else {
            Debug.Log("TOURNAMENT | AddScore - tournament not active");
            // Outside an active tournament, any pending offline score is discarded along with the
            // local score.
            activeScore = 0;
            PlayerPrefs.SetInt(playerPrefScoreKey, 0);
            promise.Resolve();
        }

        return promise;
    }

    /// <summary>
    /// Helper function of refresh, checks current event 
    /// </summary>
    private IPromise CheckTournament() {
        // Rejects at once, without calling the server, when the player's level is below
        // Tournament.MinLevel (default 20). When an event is found it stores the event's id and
        // times, saves, restarts the countdown time entry, resolves, and only then requests the
        // next event for the nextEvent cache.
        Promise promise = new Promise();
        
        // Check if player's level is enough
        if (_mockScoreManager.GetLevel() < _configurationManager.GetIntConfiguration("Tournament.MinLevel", 20)) {
            promise.Reject(new Exception("Level not enough"));
            return promise;
        }

        eventHelper.GetCurrentEvent(
            currentEvent => {
                Debug.Log("TOURNAMENT | CheckTournament - Event Found");
                // Logs only when the event differs from the stored one, so rechecking the same
                // event is not logged again.
                if (tournamentUserData.eventId != (int) currentEvent.id.Value) {
                    _logManager.logAction(200540, 0);
                }
                tournamentUserData.eventId = (int) currentEvent.id.Value;
                tournamentUserData.startTime = (int) currentEvent.startTime.Value;
                tournamentUserData.endTime = (int) currentEvent.endTime.Value;
                SaveData(true);

                // The old entry under the same key is removed first so the countdown restarts from
                // the new end time.
                if (_timeManager.activeEntryExists(gameObject, currentTournamentTimeEntryKey)) {
                    _timeManager.deleteTimeEntry(gameObject, currentTournamentTimeEntryKey);
                }
                
                // GetRemainingTime reads the eventId and endTime just stored; an event whose end
                // has already passed gives 0.
                _timeManager.startTimeEntry(gameObject, currentTournamentTimeEntryKey, GetRemainingTime(), false);
                // Resolves before the next-event request finishes, so nextEvent may still hold its
                // earlier value when the caller fires its signals.
                promise.Resolve();

                eventHelper.GetNextEvent(
                    nextEventResponse => {
                        nextEvent = nextEventResponse;
                    },
                    error => {
                        // A failed next-event fetch clears the cache, so GetNextRemainingTime
                        // returns 0.
                        nextEvent = null;
                    }
                );

            },
            error => {
                if (error.ErrorCode == 404) {
                    Debug.Log("TOURNAMENT | CheckTournament - No event found");
                }
                else {
                    Debug.LogError("TOURNAMENT | CheckTournament - Error");
                }
                activeScore = 0;
                promise.Reject(error);
            }
        );
        
        return promise;
    }
    
    
    
    /// <summary>
    /// Gets the members of tournament members.
    /// </summary>
    /// <returns>The tournament members.</returns>
    /// <param name="leaderboardId">Leaderboard identifier.</param>
    private IPromise<TournamentMembers> GetMembers(string leaderboardId) {
        // Turns leaderboard rows into TournamentMembers. The local player's name comes from the
        // local Common data, and activeScore is refreshed from the local player's server score.
        // The list is then sorted by score descending, with ties ordered by userId descending.
        // Example: scores 80, 50 for "b" and 50 for "a" sort as 80, b, a, so a local player "a"
        // gets selfRank 3.
        Promise<TournamentMembers> promise = new Promise<TournamentMembers>();
        
        leaderboardsHelper.GetLeaderboardsMembersAsync(leaderboardId.ToString(),
            leaderboardUsers => {
                Debug.Log("TOURNAMENT | GetMembers - success");
                
                TournamentMembers fluxTournamentMembers = new TournamentMembers();
                TournamentMember selfMember = null;
                
                foreach (UserLeaderBoard leaderBoardUser in leaderboardUsers) {
                    TournamentMember tournamentMember = new TournamentMember();
                    tournamentMember.userId = leaderBoardUser.appuid;
                    tournamentMember.score = int.Parse(leaderBoardUser.scr);
                    tournamentMember.joinTime = int.Parse(leaderBoardUser.join);
                    
                    if (leaderBoardUser.appuid == _fluxManager.client.appuid) {
                        selfMember = tournamentMember;
                        tournamentMember.username = _dataManager.GetData<FluxCommonData>("Common").Name;
                        activeScore = int.Parse(leaderBoardUser.scr);
                    }
                    
                    fluxTournamentMembers.members.Add(tournamentMember);
                }
                
                fluxTournamentMembers.members.Sort((m1, m2) => {
                    int result = m2.score.CompareTo(m1.score);
                    return result == 0 ? m2.userId.CompareTo(m1.userId) : result;
                });
                
                if (selfMember != null) {
                    // IndexOf is 0-based, so adding 1 gives rank 1 to the top scorer.
                    selfRank = fluxTournamentMembers.members.IndexOf(selfMember) + 1;
                }
                else {
                    throw new Exception("Self user not exist in leaderboard!");
                }
                
                promise.Resolve(fluxTournamentMembers);
            },
            error => {
                Debug.LogError("TOURNAMENT | GetMembers - error");
                promise.Reject(error);
            }
        );
        return promise;
    }

    /// <summary>
    /// Gets the details of the tournament members.
    /// </summary>
    /// <returns>The details of tournament members.</returns>
    /// <param name="tournamentMembers">Tournament members.</param>
    private IPromise<TournamentMembers> GetMemberDetails(TournamentMembers tournamentMembers) {
        // Queues a Common data lookup for every member except the local player, who is already
        // named by GetMembers, inside one client batch. Each lookup writes username onto the same
        // member object, and the same TournamentMembers instance is resolved once the batch is
        // sent.
        Promise<TournamentMembers> promise = new Promise<TournamentMembers>();
        
        // The lookups are queued between startBatch and sendBatchAsync so they go out together in
        // one batch.
        _fluxManager.client.startBatch();
        foreach (TournamentMember member in tournamentMembers.members) {
            if (member.userId != _fluxManager.client.appuid) {
                _fluxManager.DataProvider.getDataByIdAsync(member.userId, "Common", data => {
                        member.username = FluxCore.FluxUtils.parse<FluxCommonData>(data).Name;
                });
            }
        }
        _fluxManager.client.sendBatchAsync(
            () => {

                Debug.Log("TOURNAMENT | GetMemberDetails - success");
                promise.Resolve(tournamentMembers);
            },
            FluxCoreClients.Default, 
            error => {

                Debug.LogError("TOURNAMENT | GetMemberDetails - error");
                promise.Reject(error);
            });
        
        return promise;
    }

    /// <summary>
    /// Gets the tournament members.
    /// </summary>
    /// <returns>The tournament members.</returns>
    /// <param name="leaderboardId">Leaderboard identifier.</param>
    /// <param name="enableCache">If set to <c>true</c> enable cache.</param>
    public IPromise<TournamentMembers> GetTournamentMembers(string leaderboardId, bool enableCache) {
        // With caching on, a fetch less than 10 seconds old is returned as is. Example: cached at
        // 1000, a call at 1009 gives 9 < 10 and returns the cache, while a call at 1010 fetches
        // again. Before any fetch the stored time is 0, so the gap is large and a fetch always
        // runs. The cache is not keyed by leaderboardId.
        Promise<TournamentMembers> promise = new Promise<TournamentMembers>();
        
        // Check cooldown in seconds first, immedietaly fire if cache is available
        if (enableCache &&
            (int) Timestamp.GetServerTimeInSeconds() - lastDetailedMembersResponseTime <
            memberRequestCooldownInSeconds) {
            promise.Resolve(lastDetailedMembers);
            return promise;
        }

        GetMembers(leaderboardId)
            .Then(tournamentMembers => GetMemberDetails(tournamentMembers))
            .Then(detailedTournamentMembers => {
                Debug.Log("TOURNAMENT | GetActiveTournamentMembers - success");
                // Stores the result together with the current server second for the cooldown check
                // above.
                lastDetailedMembers = detailedTournamentMembers;
                lastDetailedMembersResponseTime = (int) Timestamp.GetServerTimeInSeconds();
                promise.Resolve(detailedTournamentMembers);
            })
            .Catch(error => {
                Debug.LogError("TOURNAMENT | GetActiveTournamentMembers - error");
                promise.Reject(error);
            });
        return promise;
    }

    /// <summary>
    /// Clears the tournament user data.
    /// </summary>
    public void ClearTournamentUserData() {
        // These sentinels make IsTournamentActive and HasFinishedTournament false, so
        // RefreshTournament will look for a new event.
        tournamentUserData.eventId = -1;
        tournamentUserData.leaderboardId = string.Empty;
        tournamentUserData.joined = false;
        tournamentUserData.endTime = -1;
        tournamentUserData.startTime = -1;
        SaveData(true);

        PlayerPrefs.SetInt(playerPrefScoreKey, 0);
        // Rank and member cache are reset too, so standings from the old event are not served.
        selfRank = 0;
        lastDetailedMembers = null;
        lastDetailedMembersResponseTime = 0;
    }
    #endregion


    #region Public Methods

    public bool IsTournamentActive() {
        // Requires a stored event and a server time strictly before its end.
        return tournamentUserData.eventId > 0 && Timestamp.GetServerTimeInSeconds() < tournamentUserData.endTime;
    }

    public bool IsJoined() {
        return tournamentUserData.joined;
    }

    public int GetSelfRank() {
        return IsTournamentActive() ? selfRank : 0;
    }

    public int GetRemainingTime() {
        // Remaining seconds are clamped at 0 and are 0 whenever no tournament is active.
        return IsTournamentActive() ? Math.Max(tournamentUserData.endTime - (int) Timestamp.GetServerTimeInSeconds(), 0) : 0;
    }

    public Core.Model.Event GetNextEventCache() {
        return nextEvent;
    }

    public int GetNextRemainingTime() {
        // Counts down to the next event's end time, clamped at 0, and is 0 when nothing is cached.
        return nextEvent != null ? Math.Max((int) nextEvent.endTime.Value - (int) Timestamp.GetServerTimeInSeconds(), 0) : 0;
    }

    public int GetScore() {
        return activeScore;
    }

    public bool HasFinishedTournament() {
        // True only for joined players once the end time is reached; unlike IsTournamentActive it
        // does not look at eventId.
        return tournamentUserData.joined && Timestamp.GetServerTimeInSeconds() >= tournamentUserData.endTime;
    }

    public long GetTournamentEndDate() {
        return tournamentUserData.endTime;
    }

    public string GetTournamentLeaderboardId() {
        return tournamentUserData.leaderboardId;
    }

    public int GetTournamentEventId() {
        return tournamentUserData.eventId;
    }

    public bool HasJoinedTournament() {
        return IsTournamentActive() && tournamentUserData.joined;
    }

    public bool IsOnline() {
        // Offline when the Flux manager reports offline mode or when the forced-offline setting is
        // on.
        return !_fluxManager.OfflineReady && !forceOfflineMode;
    }

    public  int GetTournamentMemberCapacity() {
        return tournamentMemberCapacity;
    }

    #endregion
    

    #region ITimeRegister

    public void onTimeFinish(string subscribeKey, int callTimes = 1) {
        // Acts only on the current tournament's countdown entry. When online and joined, it
        // fetches members, which also refreshes activeScore and selfRank, logs the final rank and
        // score, fills in names and fires the finished signal with the list; any failure fires it
        // with no members. Players who did not join have their data cleared. Offline joined
        // players keep their data and get a signal with no members.
        if (subscribeKey.Equals(currentTournamentTimeEntryKey)) {
            Debug.Log("TOURNAMENT | OnTimeFinish - tournament finished");
            if (IsOnline()) {
                if (tournamentUserData.joined) {
                    GetMembers(tournamentUserData.leaderboardId)
                        .Then(tournamentMembers => {
                            // activeScore here already holds the server value set by GetMembers.
                            var attrMap = new Dictionary<string, object> {{"score", activeScore}};
                            _logManager.logAction(200543, GetSelfRank(), attrMap);
                            return GetMemberDetails(tournamentMembers);
                        })
                        .Then(detailedTournamentMembers => {
                            Debug.Log("TOURNAMENT | OnTimeFinish - success");
                            _signalBus.Fire(new TournamentFinishedSignal(detailedTournamentMembers));
                        })
                        .Catch(error => {
                            Debug.LogError("TOURNAMENT | OnTimeFinish - error");
                            _signalBus.Fire(new TournamentFinishedSignal());
                        });
                }
                else {
                    Debug.LogError("TOURNAMENT | OnTimeFinish - not joined,clearing data");
                    ClearTournamentUserData();
                    _signalBus.Fire(new TournamentFinishedSignal());
                }
            }
            else {
                if (!tournamentUserData.joined) {
                    Debug.LogError("TOURNAMENT | OnTimeFinish not online- not joined,clearing data");
                    ClearTournamentUserData();
                }
                Debug.LogError("TOURNAMENT | OnTimeFinish - not online");
                _signalBus.Fire(new TournamentFinishedSignal());
            }
        }
    }
    #endregion

    #region Signal Methods

    private void OnFluxConnect() {
        // With no stored event it searches for one. Otherwise it resends any offline score and
        // then fires the online signal.
        if (tournamentUserData.eventId <= 0) {
            Debug.Log("TOURNAMENT | OnFluxConnect - No active event, check new");
            RefreshTournament();
        }
        else {
            if (PlayerPrefs.GetInt(playerPrefScoreKey) > 0) {
                Debug.Log("TOURNAMENT | OnFluxConnect - Event exists, send offline scores");
                int tempScore = PlayerPrefs.GetInt(playerPrefScoreKey);
                // The store is zeroed before AddScore, so if the send fails again the stored value
                // becomes tempScore rather than double it.
                PlayerPrefs.SetInt(playerPrefScoreKey, 0);
                AddScore(tempScore);
                _logManager.logAction(200546, GetSelfRank(), null, null, 0, string.Empty, LogPriority.LOW);
            }
            _signalBus.Fire(new TournamentOnlineSignal());
        }
    }

    private void OnFluxDisconnect() {
        Debug.Log("TOURNAMENT | OnFluxDisconnect");
        _signalBus.Fire(new TournamentOfflineSignal());
    }

    #endregion

    #region Mono Methods

    protected override void OnApplicationPause(bool pauseStatus) {
        // Ignored until the manager is ready.
        if (!IsReady()) {
            return;
        }

        if (pauseStatus) {
            // On pause, records the server time; on resume, refreshes if more than 12 hours have
            // passed since then.
            applicationPauseTime = (int) Timestamp.GetServerTimeInSeconds();
        }
        else if ((int) Timestamp.GetServerTimeInSeconds() - applicationPauseTime > applicationPauseCooldownInSeconds) {
            RefreshTournament();
        }

        base.OnApplicationPause(pauseStatus);
    }

    #endregion

    #region Save/Load Methods

    protected override void LoadData() {
        // Reads only the Default tournament entry. Without an entry, tournamentUserData stays new
        // with eventId 0 and joined false, which counts as no event. Joined is stored as a number
        // and converted back to bool.
        FluxTournamentsData tournamentsData = _dataManager.GetData<FluxTournamentsData> ("Tournaments");
        if(tournamentsData != null){
            tournamentUserData = new TournamentUserData();
            string eventKey = TournamentType.Default.ToString();
            if(tournamentsData.Tournaments.ContainsKey(eventKey)){
                tournamentUserData.endTime = tournamentsData.Tournaments[eventKey].TournamentEventEndTime;
                tournamentUserData.eventId = tournamentsData.Tournaments[eventKey].TournamentEventId;
                tournamentUserData.leaderboardId = tournamentsData.Tournaments[eventKey].TournamentLeaderboardId;
                tournamentUserData.joined = Convert.ToBoolean(tournamentsData.Tournaments[eventKey].Joined);
            }
        }
    }

    protected override void SaveData(bool isImmediate=false) {
        
        // Rebuilds the Tournaments map with only the Default key, so any other entries are
        // dropped; joined is saved as 1 or 0, and startTime is not saved.
        FluxTournamentsData tournamentsData = _dataManager.GetData<FluxTournamentsData> ("Tournaments");
        if (tournamentsData != null) {
            
            tournamentsData.Tournaments.Clear();
            string eventKey = TournamentType.Default.ToString();
            tournamentsData.Tournaments[eventKey] = new FluxTournamentData();
            tournamentsData.Tournaments[eventKey].TournamentEventEndTime = tournamentUserData.endTime;
            tournamentsData.Tournaments[eventKey].TournamentEventId = tournamentUserData.eventId;
            tournamentsData.Tournaments[eventKey].TournamentLeaderboardId = tournamentUserData.leaderboardId;
            tournamentsData.Tournaments[eventKey].Joined = Convert.ToInt32(tournamentUserData.joined);

            _dataManager.SetData("Tournaments",tournamentsData);
        }
    }


    #endregion

    #region Subscribe Methods

    public void Subscribe() {
        // Time entries are rebound to this gameObject before the Flux connect and disconnect
        // handlers are attached.
        _timeManager.reboundAllUnboundedTimeEntries(gameObject);
        _fluxManager.OnFluxConnect += OnFluxConnect;
        _fluxManager.OnFluxDisconnect += OnFluxDisconnect;
    }

    public void CancelSubscription() {
        // Removes only the Flux handlers attached in Subscribe.
        _fluxManager.OnFluxConnect -= OnFluxConnect;
        _fluxManager.OnFluxDisconnect -= OnFluxDisconnect;
    }

    public override void Dispose() {
        base.Dispose();
        CancelSubscription();
    }

    #endregion
    
}


/// <summary>
/// Fired when RefreshTournament finds and stores an event.
/// </summary>
public class TournamentStartedSignal {
    
}

public class TournamentJoinedSignal {
    
}

/// <summary>
/// tournamentMembers is null when the parameterless constructor is used: after fetch failures, for
/// players who did not join, and when offline.
/// </summary>
public class TournamentFinishedSignal {
    public TournamentMembers tournamentMembers;

    public TournamentFinishedSignal(TournamentMembers tournamentMembers) {
        this.tournamentMembers = tournamentMembers;
    }

    public TournamentFinishedSignal() {
    }
}

public class TournamentOfflineSignal {
    
}

/// <summary>
/// Fired after a new event is found, and on reconnect when an event is stored.
/// </summary>
public class TournamentOnlineSignal {
    
}

/// <summary>
/// score and joinTime are parsed from leaderboard strings; username is set for the local player in
/// GetMembers and for the others in GetMemberDetails.
/// </summary>
public class TournamentMember {
    public string userId;
    public string username;
    public int score;
    public int joinTime;
}

public class TournamentMembers {
    /// <summary>
    /// After GetMembers this list is sorted by score descending, ties by userId descending.
    /// </summary>
    public List<TournamentMember> members = new List<TournamentMember>();
}
