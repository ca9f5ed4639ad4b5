/// <summary>
/// Unlockable kinds, with None at zero, then Food through Area.
/// </summary>
public enum UnlockType {
    None,
    Food,
    Category,
    Feature,
    Booster,
    Area,
}
