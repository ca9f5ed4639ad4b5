/*
 * Scene component that subscribes to all five tournament signals on SignalBus in Initialize and
 * removes them in Dispose. Only the finished signal has an effect: it queues the tournament detail
 * popup when the player is online and holds a joined tournament whose end time has passed. The
 * other handlers are empty.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Zenject;

public class TournamentSignalListener : MonoBehaviour, IInitializable, IDisposable {

    
    [Inject] TournamentManager _tournamentManager;
    [Inject] FluxCore.FluxManager _fluxManager;
    [Inject] PopupManager _popupManager;
    [Inject] SignalBus _signalBus;

    protected IEnumerator Start() {
        yield break;
    }
    
    public void Initialize() {
        _signalBus.Subscribe<TournamentStartedSignal>(TournamentStarted);
        _signalBus.Subscribe<TournamentJoinedSignal>(TournamentJoined);
        _signalBus.Subscribe<TournamentFinishedSignal>(TournamentFinished);
        _signalBus.Subscribe<TournamentOnlineSignal>(TournamentOnline);
        _signalBus.Subscribe<TournamentOfflineSignal>(TournamentOffline);
    }
    
    public void Dispose() {
        // TryUnsubscribe does not throw for handlers that were never subscribed, so Dispose also
        // works if Initialize never ran.
        _signalBus.TryUnsubscribe<TournamentStartedSignal>(TournamentStarted);
        _signalBus.TryUnsubscribe<TournamentJoinedSignal>(TournamentJoined);
        _signalBus.TryUnsubscribe<TournamentFinishedSignal>(TournamentFinished);
        _signalBus.TryUnsubscribe<TournamentOnlineSignal>(TournamentOnline);
        _signalBus.TryUnsubscribe<TournamentOfflineSignal>(TournamentOffline);
    }

    public void TournamentStarted(TournamentStartedSignal signal) {
    }
    
    public void TournamentJoined(TournamentJoinedSignal signal) {
    }
    
    public void TournamentFinished(TournamentFinishedSignal signal) {
        // ATTENTION: This event fires even if user has not joined in tournament
        if (_tournamentManager.IsOnline() && _tournamentManager.HasFinishedTournament()) {
            
            // Reached only when online and joined with the end time passed; for players who did
            // not join, onTimeFinish has already reset joined.
            _popupManager.Queue<TournamentDetailLoadPopup>(100, null, false);
        }
    }
    
    public void TournamentOnline(TournamentOnlineSignal signal) {
    }
    
    
    public void TournamentOffline(TournamentOfflineSignal signal) {
    }
}
