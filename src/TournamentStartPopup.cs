/*
 * Shows the time left in the running tournament and offers to enter a level. Start subscribes to
 * the finish signal so the popup hides itself if the tournament ends while it is open, and OnClose
 * drops that subscription.
 */
using Zenject;

public class TournamentStartPopup : BasePopup
{
    [Inject]
    private TournamentManager _tournamentManager;

    [Inject]
    private SignalBus _signalBus;
    
    [Inject]
    private LogManager _logManager;

    public SimpleTimeUI tournamentTime;

    protected void Start()
    {
        tournamentTime.Set(_tournamentManager.GetRemainingTime());

        _signalBus.Subscribe<TournamentFinishedSignal>(OnTournamentFinish);
    }

    public void PlayButtonClick()
    {
        _logManager.logAction(200541,0);
        // This popup is hidden before the level entry popup is shown and initialised with false.
        PopupManager.Hide<TournamentStartPopup>();
        PopupManager.Show<LevelEnterPopup>().Init(false);
    }

    public void OnInfoButtonClick()
    {
        PopupManager.Show<TournamentInfoPopup>();
    }

    private void OnTournamentFinish(TournamentFinishedSignal signal)
    {
        PopupManager.Hide<TournamentStartPopup>();
    }

    public override void OnClose()
    {
        _signalBus.TryUnsubscribe<TournamentFinishedSignal>(OnTournamentFinish);
        
        base.OnClose();
    }

    public void OnCloseButtonClick()
    {
        PopupManager.Hide<TournamentStartPopup>();
    }
}
