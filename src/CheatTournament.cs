/*
 * Cheat with buttons to refresh the tournament, join it and add an editable score.
 */
using com.calnero.managers.cheatManager;
using RSG;
using Zenject;

public class CheatTournament : BaseCheat
{
    [Inject]
    private TournamentManager _tournamentManager;

    public override void Prepare()
    {
        CheatArgumentHelper.SetButtonArgument(this, "Check Tournament", () => { _tournamentManager.RefreshTournament(); });
        // AddScore(1) runs only after the JoinTournament promise resolves.
        CheatArgumentHelper.SetButtonArgument(this, "Join Tournament", () => { _tournamentManager.JoinTournament().Then(() => _tournamentManager.AddScore(1)); });
        CheatArgumentHelper.SetIntArgument(this, "Score", 1);
        // The Score argument is read when the button is clicked, so the value last entered in the
        // view is the one used.
        CheatArgumentHelper.SetButtonArgument(this, "Add Score to Tournament", () => { _tournamentManager.AddScore(CheatArgumentHelper.GetIntArgument(this, "Score").Value); });
    }

    public override void ApplyCheat()
    {
    }
}
