/*
 * Maintains the tournament reminder. When no tournament is active, it schedules a notice for the
 * next one; while one is active, it schedules a warning that fires a configured interval before
 * the finish. The interval is read once after the tournament, notification and configuration
 * managers are ready. The schedule is then rebuilt on each tournament started, joined or finished
 * signal.
 */
using System.Collections;
using com.calnero.notification;
using UnityEngine;
using Zenject;

public class TournamentNotificationSetter : MonoBehaviour
{
    [Inject]
    private TournamentManager _tournamentManager;
    [Inject]
    private NotificationManager _notificationManager;
    [Inject]
    private GameConfigurationManager _configurationManager;
	[Inject]
	private SignalBus _signalBus;

	private int _intervalBeforeFinish;

    private IEnumerator Start()
    {
        yield return new WaitUntil(IsReady);
        // 28800 is the fallback passed to the lookup; the value is subtracted directly from
        // GetRemainingTime, so it shares its units.
        _intervalBeforeFinish = _configurationManager.GetIntConfiguration("Tournament.ReminderIntervalBeforeFinish", 28800);
        UpdateNotification();
        _signalBus.Subscribe<TournamentStartedSignal>(TournamentStarted);
	    _signalBus.Subscribe<TournamentJoinedSignal>(TournamentJoined);
	    _signalBus.Subscribe<TournamentFinishedSignal>(TournamentFinished);
    }

	protected void OnDestroy()
	{
		// TryUnsubscribe covers destruction before Start got past its wait and subscribed.
		_signalBus.TryUnsubscribe<TournamentStartedSignal>(TournamentStarted);
		_signalBus.TryUnsubscribe<TournamentJoinedSignal>(TournamentJoined);
		_signalBus.TryUnsubscribe<TournamentFinishedSignal>(TournamentFinished);
	}

    private bool IsReady()
    {
        return _tournamentManager.IsReady() && _notificationManager.IsReady() && _configurationManager.IsReady();
    }

	public void TournamentStarted(TournamentStartedSignal signal)
	{
		UpdateNotification();
	}

	public void TournamentJoined(TournamentJoinedSignal signal)
	{
		UpdateNotification();
	}

	public void TournamentFinished(TournamentFinishedSignal signal)
	{
		UpdateNotification();
	}

	private void UpdateNotification()
    {
        if (!_tournamentManager.IsTournamentActive())
        {
            var finishRemaining = _tournamentManager.GetNextRemainingTime();
            // With no positive time until the next tournament, nothing is ended or added.
            if (finishRemaining > 0)
            {
	            // Both tournament notifications are ended before the new one is added, so a notice
	            // left from the other phase does not also fire.
	            _notificationManager.EndNotification((int) NotificationIds.TournamentFinishing);
	            _notificationManager.EndNotification((int) NotificationIds.TournamentNext);
                _notificationManager.AddNotification(new NotificationDataNextTournament(finishRemaining));
            }
        }
        else
        {
            var tournamentRemaining = _tournamentManager.GetRemainingTime();
            // For example, 36000 remaining with the 28800 interval schedules the warning 7200
            // ahead; below the interval this branch is skipped and existing notifications are left
            // untouched.
            if (tournamentRemaining >= _intervalBeforeFinish)
            {
	            _notificationManager.EndNotification((int) NotificationIds.TournamentFinishing);
	            _notificationManager.EndNotification((int) NotificationIds.TournamentNext);
                _notificationManager.AddNotification(new NotificationDataTournamentFinishing(tournamentRemaining - _intervalBeforeFinish));
            }
        }
    }
}
