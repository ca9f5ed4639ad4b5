/*
 * Shows asset bundle download progress. It updates from the manager's current status on start and
 * then from each status signal until the popup closes and unsubscribes. Clicking outside hides the
 * popup only when no download queue is running.
 */
using com.calnero.localization.ui;
using Calnero.AssetBundles.ConditionalLoader;
using UnityEngine;
using Zenject;

public class DownloadingPopup : BasePopup
{
    [Inject]
    private SignalBus _signalBus;

    [Inject]
    private AssetBundleManager _assetBundleManager;

    [SerializeField]
    protected LocalizedLabelUI InfoText;

    private bool _isDownloading;

    protected void Start()
    {
        OnBundleStatusChanged(_assetBundleManager.Status);

        _signalBus.Subscribe<AssetBundleManager.StatusInfo>(OnBundleStatusChanged);
    }

    public override void OnClose()
    {
        base.OnClose();

        _signalBus.TryUnsubscribe<AssetBundleManager.StatusInfo>(OnBundleStatusChanged);
    }

    public override void OnOutsideClick()
    {
        if (!_isDownloading)
        {
            PopupManager.Hide<DownloadingPopup>();
        }
    }

    private void OnBundleStatusChanged(AssetBundleManager.StatusInfo data)
    {
        _isDownloading = data.IsDownloadQueueRunning;

        if (data.IsDownloadQueueRunning)
        {
            // Progress is rounded up, so 0.423 shows 43 and any nonzero progress shows at least 1.
            var progress = Mathf.CeilToInt(data.GetProgress() * 100).ToString();
            InfoText.SetLocalizationTextKey("ui.popup.downloading.progress", new []{"Percentage",progress});
        }
        else
        {
            // Once the queue stops, the text reads complete at 100 percent.
            InfoText.SetLocalizationTextKey("ui.popup.downloading.complete", new []{"Percentage","100"});
        }
    }
}
