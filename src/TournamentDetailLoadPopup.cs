/*
 * Loading popup that fetches tournament members and then swaps itself for the detail popup. The
 * bool in Data.Parameters[0] picks the current or the finished tournament. On success it hides
 * this popup and shows the detail popup with the members; on failure it only hides this popup. A
 * TournamentFinishedSignal received during the wait still lets this popup hide on success, but
 * stops the detail popup from opening.
 */
using DG.Tweening;
using UnityEngine;
using Zenject;

public class TournamentDetailLoadPopup : BasePopup
{
    #region Inject Properties

    [Inject]
    private TournamentManager _tournamentManager;
    [Inject]
    private SignalBus _signalBus;

    #endregion

    #region Variables

    public RectTransform loadingIcon;

    private TournamentMembers tournamentMembers;

    private bool cancelLoad;

    #endregion

    #region Unity Methods

    // Start is called before the first frame update
    protected void Start()
    {
        if (Data != null)
        {
            // The first parameter must be a boxed bool, or the cast throws.
            bool isCurrent = (bool)Data.Parameters[0];
            _tournamentManager.GetTournamentMembers
            (
                _tournamentManager.GetTournamentLeaderboardId(),
                isCurrent
            )
            .Then(members =>
            {
                this.PopupManager.Hide<TournamentDetailLoadPopup>();

                if (!cancelLoad)
                {
                    this.PopupManager.Show<TournamentDetailPopup>()
                    .Init(members, isCurrent);
                }
            })
            .Catch(error =>
            {
                this.PopupManager.Hide<TournamentDetailLoadPopup>();
            });
        }

        _signalBus.Subscribe<TournamentFinishedSignal>(OnTournamentFinish);
    }

    public void OnTournamentFinish(TournamentFinishedSignal signal)
    {
        cancelLoad = true;
    }

    public override void OnClose()
    {
        // Removes the subscription made in Start.
        _signalBus.TryUnsubscribe<TournamentFinishedSignal>(OnTournamentFinish);
        base.OnClose();
    }

    #endregion

    #region Custom Methods

    public void OnCloseButtonClick()
    {
        this.PopupManager.Hide<TournamentDetailLoadPopup>();
    }

    #endregion
}
