/*
 * Opens the downloading popup when an asset bundle status signal reports the download queue
 * running and that popup isn't already open. The signal subscription lives from Initialize to
 * Dispose.
 */
using Calnero.AssetBundles.ConditionalLoader;
using Zenject;
using System;

public class DownloadListener : IInitializable, IDisposable
{
    [Inject] private SignalBus _signalBus;
    [Inject] private PopupManager _popupManager;

    public void Initialize()
    {
        _signalBus.Subscribe<AssetBundleManager.StatusInfo>(OnBundleStatusChanged);
    }

    public void Dispose()
    {
        _signalBus.TryUnsubscribe<AssetBundleManager.StatusInfo>(OnBundleStatusChanged);
    }

    private void OnBundleStatusChanged(AssetBundleManager.StatusInfo data)
    {
        if (!data.IsDownloadQueueRunning)
        {
            return;
        }

        // Repeated status signals during one download don't stack popups.
        if (_popupManager.IsOpen<DownloadingPopup>())
        {
            return;
        }

        _popupManager.Show<DownloadingPopup>();
    }
}
