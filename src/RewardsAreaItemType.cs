/// <summary>
/// Three reward item sizes, Small to Large, numbered zero to two.
/// </summary>
public enum RewardsAreaItemType {
    Small,
    Medium,
    Large,
}
