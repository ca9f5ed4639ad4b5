/// <summary>
/// Something that registers itself with a notifier (Subscribe) and unregisters again
/// (CancelSubscription).
/// </summary>
public interface ISubscriber
{
    void Subscribe();

    void CancelSubscription();
}
