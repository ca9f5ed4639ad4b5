using System;
using com.calnero.core.assetloader;
using UnityEngine;
using Zenject;

namespace com.calnero.localization
{
    /// <summary>
    /// Keeps the font bundle of the active language loaded: at start and after every language
    /// change it asks the asset loader for the bundle that FontHelper names for the language.
    /// </summary>
    public class LocalizationFontChanger : MonoBehaviour, IInitializable, IDisposable
    {
        [Inject] private SignalBus _signalBus;
        [Inject] private LocalizationManager _localizationManager;
        [InjectOptional] private IAssetLoader _assetLoader;

        /// <summary>
        /// The bundle holding the active language's font, empty when the default font is used.
        /// </summary>
        public string ActiveFontBundle { get; private set; } = string.Empty;

        public void Initialize()
        {
            _signalBus.Subscribe<LanguageChangedSignal>(OnLanguageChanged);
            Apply(_localizationManager.ActiveLanguage);
        }

        public void Dispose()
        {
            _signalBus.TryUnsubscribe<LanguageChangedSignal>(OnLanguageChanged);
        }

        private void OnLanguageChanged(LanguageChangedSignal signal)
        {
            Apply(signal.LanguageCode);
        }

        private void Apply(string languageCode)
        {
            var config = FontHelper.GetConfig(languageCode);
            if (config == null)
            {
                ActiveFontBundle = string.Empty;
                return;
            }

            if (_assetLoader == null)
            {
                return;
            }
            _assetLoader.PrefetchAssetBundle(config.BundleName, isLoaded =>
            {
                if (isLoaded)
                {
                    ActiveFontBundle = config.BundleName;
                }
            });
        }
    }
}
