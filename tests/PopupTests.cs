using UnityEngine;
using Xunit;
using Zenject;

/// <summary>
/// PopupManager: queued popups wait, highest priority first, while a popup is open or a queue lock is
/// held; they are made from PopupPrefabManager's prefabs on the main canvas and closed again.
/// </summary>
public class PopupTests
{
    private static PopupManager QuietPopupManager()
    {
        GameFixture.Load("MainScene");
        var popupManager = GameFixture.Resolve<PopupManager>();
        popupManager.ClearQueue();
        for (int i = 0; i < 10 && popupManager.CurrentPopup != null; i++)
        {
            popupManager.Hide(popupManager.CurrentPopup);
            GameFixture.RunSeconds(1f);
        }
        Assert.Null(popupManager.CurrentPopup);
        return popupManager;
    }

    private static string Open(PopupManager popupManager)
    {
        GameFixture.RunSeconds(0.1f);
        var popup = popupManager.CurrentPopup;
        return popup == null ? null : popup.name;
    }

    [Fact]
    public void QueuedPopupsWaitForTheCutsceneThenShowByPriorityAndCloseOnTap()
    {
        var popupManager = QuietPopupManager();
        var signalBus = GameFixture.Resolve<SignalBus>();

        // A cutscene starts: what is queued meanwhile waits.
        signalBus.Fire(new CutsceneSignal(true));
        popupManager.Queue<ConnectionErrorPopup>(100);
        popupManager.Queue<LifeFullPopup>(1500);
        Assert.Null(Open(popupManager));
        Assert.True(popupManager.IsInQueue<LifeFullPopup>());

        // It ends: the highest priority shows, made from its prefab in the main canvas's popup container.
        signalBus.Fire(new CutsceneSignal(false));
        Assert.Equal("LifeFullPopup", Open(popupManager));
        var shown = popupManager.GetActivePopup<LifeFullPopup>();
        Assert.Equal(popupManager.DefaultContainer, shown.transform.parent);
        Assert.Equal("MainCanvas", popupManager.DefaultCanvas.name);
        Assert.Equal("LifeFullPopup", shown.Data.Name);
        Assert.True(GameObject.Find("BackgroundBlocker").activeInHierarchy);

        // The player taps it away; the next one shows, and a tap on the blocker beside it closes it.
        GameFixture.Input("tap LifeFullPopup");
        Assert.False(popupManager.IsOpen<LifeFullPopup>());
        Assert.Equal("ConnectionErrorPopup", Open(popupManager));
        GameFixture.Input("tap BackgroundBlocker");
        Assert.Null(Open(popupManager));
        Assert.False(popupManager.IsAnyPopupOpen());
        Assert.Null(GameObject.Find("BackgroundBlocker"));
    }

    [Fact]
    public void PriorityTiesLockNestingAndPopupsDestroyedWithoutHide()
    {
        var popupManager = QuietPopupManager();

        // Two locks held: the queue waits until both are gone.
        popupManager.AddQueueLock("cutscene");
        popupManager.AddQueueLock("SkinSelection");
        popupManager.Queue<ConnectionErrorPopup>(200);
        popupManager.Queue<LifeFullPopup>(200);
        popupManager.Queue<ZendeskPopup>(100);
        popupManager.RemoveQueueLock("cutscene");
        Assert.Null(Open(popupManager));
        popupManager.RemoveQueueLock("SkinSelection");

        // Equal priorities keep their queue order.
        Assert.Equal("ConnectionErrorPopup", Open(popupManager));

        // Shown directly, a popup opens over the current one; the queue still waits for both.
        popupManager.Show<NoLevelPopup>();
        Assert.Equal("NoLevelPopup", Open(popupManager));
        popupManager.Hide<NoLevelPopup>();
        Assert.Equal("ConnectionErrorPopup", Open(popupManager));

        // Destroyed without Hide, a popup is forgotten and the queue goes on.
        Object.Destroy(popupManager.CurrentPopup.gameObject);
        Assert.Equal("LifeFullPopup", Open(popupManager));
        popupManager.Hide<LifeFullPopup>();
        Assert.Equal("ZendeskPopup", Open(popupManager));
        popupManager.Hide<ZendeskPopup>();
        Assert.Null(Open(popupManager));
    }
}
