/// <summary>
/// Five loading hint kinds; None is zero, the default.
/// </summary>
public enum LoadingHintType {
    None,
    Merge,
    DoubleClick,
    Booster,
    Combo,
}
