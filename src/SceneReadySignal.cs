/// <summary>
/// Fired by a scene's loader when the scene has finished loading its content.
/// </summary>
public class SceneReadySignal
{
}
