/// <summary>
/// Fired by UnlimitedTypeManager when an unlimited period (lives, a booster) is finished.
/// </summary>
public class UnlimitedTypeFinishedSignal
{
    public UnlimitedType SubType;

    public UnlimitedTypeFinishedSignal(UnlimitedType subType)
    {
        SubType = subType;
    }
}
