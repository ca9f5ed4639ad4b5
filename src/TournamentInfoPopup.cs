/*
 * Info popup that hides itself when a TournamentFinishedSignal arrives. It subscribes in Start and
 * removes the subscription in OnClose, so the handler is tied to the popup's lifetime. It keeps no
 * state of its own, and its close button and the signal both hide it the same way.
 */
using DG.Tweening;
using UnityEngine;
using Zenject;

public class TournamentInfoPopup : BasePopup
{
    #region Inject Properties

    [Inject]
    private TournamentManager _tournamentManager;
    [Inject]
    private SignalBus _signalBus;

    #endregion

    #region Variables

    #endregion

    #region Unity Methods

    // Start is called before the first frame update
    protected void Start()
    {
        _signalBus.Subscribe<TournamentFinishedSignal>(OnTournamentFinish);
    }

    public void OnTournamentFinish(TournamentFinishedSignal signal)
    {
        this.PopupManager.Hide<TournamentInfoPopup>();
    }

    public override void OnClose()
    {
        _signalBus.TryUnsubscribe<TournamentFinishedSignal>(OnTournamentFinish);
        base.OnClose();
    }

    #endregion

    #region Custom Methods

    public void OnCloseButtonClick()
    {
        this.PopupManager.Hide<TournamentInfoPopup>();
    }

    #endregion
}
