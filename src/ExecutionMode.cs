/// <summary>
/// Four execution modes; Normal is zero and so the default.
/// </summary>
public enum ExecutionMode {
    Normal,
    Startup,
    Skip,
    Idle,
}
