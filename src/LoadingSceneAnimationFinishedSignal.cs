/// <summary>
/// Fired when the loading screen has gone and the loaded scene is in view.
/// </summary>
public class LoadingSceneAnimationFinishedSignal
{
}
