/*
 * Cheat that opens the support message popup and closes the cheat popup; it takes no arguments.
 */
using com.calnero.managers.cheatManager;
using Zenject;

public class CheatSupport : BaseCheat
{
    [Inject]
    private PopupManager _popupManager;

    public override void Prepare()
    {
        
    }

    public override void ApplyCheat()
    {
        _popupManager.Show<SupportMessagePopup>();
        _popupManager.Hide<CheatPopup>();
    }
}
