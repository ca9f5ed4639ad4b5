/// <summary>
/// Fired by UnlimitedTypeManager when an unlimited period (lives, a booster) is activated.
/// </summary>
public class UnlimitedTypeActivatedSignal
{
    public UnlimitedType SubType;

    public UnlimitedTypeActivatedSignal(UnlimitedType subType)
    {
        SubType = subType;
    }
}
