/*
 * Shows the current server time as UTC text and turns the seasonal event's cheat activation on or
 * off from the Active checkbox. The checkbox is prefilled with whether the event is active now.
 */
using com.calnero.managers.cheatManager;
using FluxCore.Adaptors;
using FluxCore.DataGenerator;
using Zenject;

public class CheatSeasonalEvent: BaseCheat
{
    [Inject] private SeasonalEventManager _seasonalEventManager;

    public override void Prepare()
    {
        CheatArgumentHelper.SetInfo(this, "Current Data:", Timestamp.GetServerDateTime().ToString("dd.MM.yyyy HH:mm:ss UTC"));
        CheatArgumentHelper.SetBoolArgument(this, "Active", _seasonalEventManager.IsEventActive());
    }

    public override void ApplyCheat()
    {
        // An unset checkbox counts as false, which turns the cheat activation off.
        _seasonalEventManager.SetEventCheatActive(CheatArgumentHelper.GetBoolArgument(this, "Active") ?? false);
    }
}
