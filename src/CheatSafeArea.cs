/*
 * Switches the safe-area black bars on or off; the checkbox starts from the manager's current
 * HasBlackBar.
 */
using Zenject;
using UnityEngine;
using com.calnero.managers.cheatManager;

public class CheatSafeArea : BaseCheat
{
    [Inject]
    private SafeAreaManager _safeAreaManager;

    public override void ApplyCheat()
    {
        // Bars are enabled only on a device with a notch and with the box checked; every other
        // case disables them.
        if (_safeAreaManager.HasNotch && CheatArgumentHelper.GetBoolArgument(this, "BlackBar").Value)
        {
            _safeAreaManager.EnableBlackBars();
        }
        else
        {
            _safeAreaManager.DisableBlackBars();
        }
    }

    public override void Prepare()
    {
        CheatArgumentHelper.SetBoolArgument(this, "BlackBar", _safeAreaManager.HasBlackBar);
    }
}
