/*
 * Starts a dialog picked from the dialog manager's list and can switch debug dialog titles on or
 * off. Prepare resets the typed DialogID to empty and adds one button per dialog. Each button
 * stores its dialog's id and runs ApplyCheat, which closes the cheat popup and starts the stored
 * id.
 */
using com.calnero.managers.cheatManager;
using Zenject;

public class CheatDialog : BaseCheat
{
    [Inject] private PopupManager _popupManager;
    [Inject] private DialogManager _dialogManager;

    private string _dialogID;

    public override void ApplyCheat()
    {
        DialogDebugTitle.Active = CheatArgumentHelper.GetBoolArgument(this, "TitleEnable").Value;
        // A typed DialogID replaces the id a button stored; when the field is empty, the last
        // stored id is used.
        if (!string.IsNullOrEmpty(CheatArgumentHelper.GetStringArgument(this, "DialogID")))
        {
            _dialogID = CheatArgumentHelper.GetStringArgument(this, "DialogID");
        }

        _popupManager.Hide<CheatPopup>();
        _dialogManager.StartDialog(_dialogID);
    }

    public override void Prepare()
    {
        CheatArgumentHelper.SetBoolArgument(this, "TitleEnable", DialogDebugTitle.Active);
        CheatArgumentHelper.SetStringArgument(this, "DialogID", string.Empty);

        foreach (Dialog dialog in _dialogManager.Dialogs.Dialogs)
        {
            // Since C# 5, foreach gives each pass its own dialog variable, so each button captures
            // its own id.
            CheatArgumentHelper.SetButtonArgument(this, dialog.id, delegate()
            {
                _dialogID = dialog.id;
                ApplyCheat();
            });
        }
    }
}
