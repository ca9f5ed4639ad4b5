/// <summary>
/// Extends ISubscriber with a callback that receives the new spin state.
/// </summary>
public interface ISpinSubscriber : ISubscriber {
    void OnSpinStateChange(bool state);
}
