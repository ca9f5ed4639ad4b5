/// <summary>
/// Reason ids of the framework's own logged actions.
/// </summary>
public static class FluxLogReason
{
    /// <summary>
    /// The player chose to update the app (the store opens).
    /// </summary>
    public const int Update = 200700;
}
