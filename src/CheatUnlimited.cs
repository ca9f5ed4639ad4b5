/*
 * Cheat that starts or ends an unlimited mode of a type picked from a dropdown listing every
 * UnlimitedType name.
 */
using System.Linq;
using com.calnero.managers.cheatManager;
using FluxCore;
using Zenject;

public class CheatUnlimited : BaseCheat
{
    [Inject]
    private UnlimitedTypeManager _unlimitedTypeManager;

    public override void ApplyCheat()
    {
        // The duration is given in seconds; the default of 1800 is 30 minutes.
        _unlimitedTypeManager.Activate(CheatArgumentHelper.GetDropdownArgument(this, "Type").ToEnum<UnlimitedType>(), CheatArgumentHelper.GetIntArgument(this, "DurationAsSeconds").Value, 200004, 0);
    }

    public override void Prepare()
    {
        // The options follow the enum's declared order, and the default index of 0 picks the first
        // value.
        CheatArgumentHelper.SetDropdownArgument(this, "Type", System.Enum.GetValues(typeof(UnlimitedType)).Cast<UnlimitedType>().Select(v => v.ToString()).ToList());
        CheatArgumentHelper.SetIntArgument(this, "DurationAsSeconds", 1800);
        CheatArgumentHelper.SetButtonArgument(this, "End Limitless Mode", () => { _unlimitedTypeManager.End(CheatArgumentHelper.GetDropdownArgument(this, "Type").ToEnum<UnlimitedType>()); });
    }
}
