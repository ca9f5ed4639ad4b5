/*
 * A language entry in the settings list that shows itself as selected or unselected and, when
 * clicked, switches the active language. If the language has a font config whose bundle is not
 * cached, it downloads that bundle first. Start's first Refresh reads _language, so SetLanguage
 * has to run before it, as LanguageSelectPopup does right after Instantiate. Every
 * LanguageChangedSignal re-runs Refresh, so all entries follow the new language together.
 */
using System;
using com.calnero.core.assetloader;
using com.calnero.localization;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class LanguageButton : MonoBehaviour
{
    [Inject] private SignalBus _signalBus;
    [Inject] private LocalizationManager _localizationManager;
    [Inject] private ConnectionManager _connectionManager;
    [Inject] private PopupManager _popupManager;
    [Inject] private IAssetLoader _assetLoader;
    
    public TMPro.TextMeshProUGUI SelectedText, UnselectedText;
    public GameObject SelectedIcon;
    public Button _button;
    
    private Language _language;

    private void Start()
    {
        Refresh();
        _button.onClick.AddListener(OnButtonClicked);
        _signalBus.Subscribe<LanguageChangedSignal>(OnLanguageChanged);
    }

    private void OnDestroy()
    {
        _signalBus.TryUnsubscribe<LanguageChangedSignal>(OnLanguageChanged);
    }

    public void SetLanguage(Language language)
    {
        _language = language;
    }
    
    public void Refresh()
    {
        // The selected branch shows the icon and the selected label, and the other branch hides
        // them. Only one of the two labels carries the name at a time.
        if (_language.LanguageCode == _localizationManager.ActiveLanguage)
        {
            SelectedIcon.SetActive(true);
            SelectedText.gameObject.SetActive(true);
            SelectedText.text = _language.Name;
            UnselectedText.gameObject.SetActive(false);
        }
        else
        {
            UnselectedText.gameObject.SetActive(true);
            UnselectedText.text = _language.Name;
            SelectedIcon.SetActive(false);
            SelectedText.gameObject.SetActive(false);
        }
    }

    private void OnLanguageChanged(LanguageChangedSignal languageChangedSignal)
    {
        Refresh();
    }

    private void OnButtonClicked()
    {
        // Languages without a font config skip the download check and change immediately at the
        // end.
        var config = FontHelper.GetConfig(_language.LanguageCode);
        if (config != null)
        {
            if (!_assetLoader.IsBundleCached(config.BundleName))
            {
                if (_connectionManager.HasNetworkConnection())
                {
                    // The callback re-enters OnButtonClicked, so the cache check runs again before
                    // the language is changed. A failed load returns early and leaves the language
                    // as it was.
                    _assetLoader.PrefetchAssetBundle(config.BundleName, (bool isLoaded) =>
                    {
                        if (!isLoaded) return;
                        if (_popupManager.IsOpen<DownloadingPopup>())
                        {
                            _popupManager.Hide<DownloadingPopup>();
                        }
                        OnButtonClicked();
                    });
                }
                else
                {
                    _popupManager.Show<ConnectionErrorPopup>();
                }
                // Both the download and offline paths stop here, so the language is changed only
                // from the retried click.
                return;
            }
        }
        _localizationManager.ChangeLanguage(_language.LanguageCode);
    }
}
