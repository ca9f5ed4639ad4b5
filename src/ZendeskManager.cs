using System.Collections;
using com.calnero.managers;
using Zenject;

/// <summary>
/// The player's support conversation: how many replies from support are unread. The support
/// service is not reachable from here, so the count changes only through SetUpdateCount; every
/// change is announced with ZendeskCommentUpdatedSignal.
/// </summary>
public class ZendeskManager : ZenjectBaseManager<ZendeskManager>
{
    [Inject] private SignalBus _signalBus;

    public int UpdateCount { get; private set; }

    protected override bool IsUseAssetLoader
    {
        get { return false; }
    }

    protected override IEnumerator InitializeManager()
    {
        SetManagerReady();
        yield break;
    }

    public void SetUpdateCount(int count)
    {
        if (count == UpdateCount)
        {
            return;
        }

        UpdateCount = count;
        _signalBus.Fire(new ZendeskCommentUpdatedSignal(count));
    }
}
