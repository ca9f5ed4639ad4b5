/*
 * Shows an error screen that survives scene loads, with a line of build and session info and a
 * quit button. Local and cloud data writes are turned off while it is shown. SetError and SetStaff
 * must be called before Start runs; staff users also get a close button, which turns writes back
 * on, and a details view with the message and stack trace. The managers are injected as optional,
 * so each use checks for null.
 */
using FluxCore;
using FluxCore.DataGenerator;
using Calnero.AssetBundles.ConditionalLoader;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Zenject;

public class ExceptionPopup : MonoBehaviour
{
    [SerializeField] protected Button QuitButton;
    [SerializeField] protected Button CloseButton;
    [SerializeField] protected TMP_Text GameInfoText;
    [SerializeField] protected GameObject DetailContainer;
    [SerializeField] protected TMP_InputField DetailText;
    [SerializeField] protected Button ShowDetailButton;
    [SerializeField] protected Button DetailCloseButton;

    [Inject(Optional = true)]
    private FluxManager _fluxManager;
    [Inject(Optional = true)]
    private DataManager _dataManager;
    [Inject(Optional = true)]
    private AssetBundleManager _assetBundleManager;

    private string _errorMessage;

    private string _stackTrace;

    private bool _isStaff;

    private void Awake()
    {
        // Keeps the popup alive across scene changes so the error stays visible.
        DontDestroyOnLoad(this);
    }

    private void Start()
    {
        // Turning off both local and cloud sync stops data from being saved while the game is in
        // an error state.
        SetDataWrite(false);
        if (_isStaff)
        {
            CloseButton.gameObject.SetActive(true);
            CloseButton.onClick.AddListener(() =>
            {
                // Writes are turned back on before the object is destroyed, so staff can continue
                // playing with saving restored.
                SetDataWrite(true);
                Destroy(gameObject);
            });

            ShowDetailButton.gameObject.SetActive(true);
            ShowDetailButton.onClick.AddListener(OnDetailButtonClicked);

            DetailCloseButton.onClick.AddListener(OnDetailCloseClicked);
        }
        else
        {
            ShowDetailButton.gameObject.SetActive(false);
            CloseButton.gameObject.SetActive(false);
        }

        // The quit button is wired up for every user, unlike the staff-only controls.
        QuitButton.onClick.AddListener(QuitHelper.QuitGame);

        FillGameInfo();
    }

    private void FillGameInfo()
    {
        try
        {
            // Missing managers give empty parts instead of stopping. Example: with no FluxManager
            // and no asset bundle status the text becomes " 1.2-", with the app version in the
            // middle.
            var fluxApplicationUid = _fluxManager != null ? _fluxManager.GetFluxAppUID() : string.Empty;
            // Only the first 8 characters of the downloader hash are shown.
            var bundleDowloaderHash = _assetBundleManager != null && _assetBundleManager.Status != null
                    && !string.IsNullOrEmpty(_assetBundleManager.Status.DownloaderHash)
                ? _assetBundleManager.Status.DownloaderHash.Substring(0, 8)
                : string.Empty;

            // gameversion-AssetBundlehash
            GameInfoText.text =
                string.Format("{0} {1}-{2}", fluxApplicationUid, Application.version, bundleDowloaderHash);
        }
        catch
        {
            // ignored
        }
    }

    /// <summary>
    /// Only stores the values; they are read when the details button is clicked.
    /// </summary>
    public void SetError(string error, string stackTrace)
    {
        _errorMessage = error;
        _stackTrace = stackTrace;
    }

    public void SetStaff()
    {
        _isStaff = true;
    }

    private void SetDataWrite(bool enable)
    {
        if (_dataManager != null)
        {
            _dataManager.EnableCloudSync = enable;
            _dataManager.EnableLocalSync = enable;
        }
    }

    private void OnDetailCloseClicked()
    {
        DetailContainer.SetActive(false);
    }

    private void OnDetailButtonClicked()
    {
        // Repeats the staff check so the details stay hidden even if the button is reached without
        // staff access.
        if (!_isStaff)
        {
            return;
        }

        DetailContainer.SetActive(true);
        DetailText.text = _errorMessage + "\n=================\n" + _stackTrace;
    }
}
