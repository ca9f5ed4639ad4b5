/// <summary>
/// Holds one achievement identifier string as a compile-time constant.
/// </summary>
public static class GPGSIds {
    public const string achievement_wellcome = "YOUR_ACHIEVEMENT_ID";
}
