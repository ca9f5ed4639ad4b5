using FluxCore;

/// <summary>
/// The running app: whether it is paused (sent to the background) right now.
/// </summary>
public class FluxApplication : SingletonComponent<FluxApplication>
{
    public bool IsApplicationPaused { get; private set; }

    private void OnApplicationPause(bool paused)
    {
        IsApplicationPaused = paused;
    }
}
