/// <summary>
/// Fired by UnlimitedTypeManager when an unlimited period (lives, a booster) is extended.
/// </summary>
public class UnlimitedTypeExtendedSignal
{
    public UnlimitedType SubType;

    public UnlimitedTypeExtendedSignal(UnlimitedType subType)
    {
        SubType = subType;
    }
}
