/*
 * Closes the cheat popup and shows the intro popup; this cheat takes no arguments.
 */
using com.calnero.managers.cheatManager;
using Zenject;

public class CheatIntro : BaseCheat
{
    [Inject] private PopupManager _popupManager;

    public override void ApplyCheat()
    {
        _popupManager.Hide<CheatPopup>();
        _popupManager.Show<IntroPopup>();
    }

    public override void Prepare()
    {
    }
}
