using System.Collections.Generic;
using FluxCore;
using Newtonsoft.Json;
using UnityEngine;
using Zenject;

namespace com.calnero.localization
{
    /// <summary>
    /// Resolves translation keys to the texts of the active language. The languages are listed in
    /// Resources "Localization/languages", the texts of each in "Localization/translation-&lt;code&gt;".
    /// The chosen language is kept in PlayerPrefs; changing it reloads the texts, tells every
    /// subscriber and fires LanguageChangedSignal.
    /// </summary>
    public class LocalizationManager : SingletonComponent<LocalizationManager>
    {
        private const string LanguagesPath = "Localization/languages";
        private const string TranslationPath = "Localization/translation-";
        private const string LanguagePrefsKey = "Localization.Language";

        private class LanguageList
        {
            public string DefaultLanguage;
            public List<Language> Languages = new List<Language>();
        }

        [InjectOptional] private SignalBus _signalBus;

        private LanguageList _languageList;
        private readonly Dictionary<string, string> _texts = new Dictionary<string, string>();
        private readonly List<ILocalizationSubscriber> _subscribers = new List<ILocalizationSubscriber>();
        private string _activeLanguage;

        public string ActiveLanguage
        {
            get
            {
                EnsureLoaded();
                return _activeLanguage;
            }
        }

        public List<Language> GetLanguages()
        {
            EnsureLoaded();
            return new List<Language>(_languageList.Languages);
        }

        /// <summary>
        /// An unknown code or the active one changes nothing.
        /// </summary>
        public void ChangeLanguage(string languageCode)
        {
            EnsureLoaded();
            if (languageCode == _activeLanguage || FindLanguage(languageCode) == null)
            {
                return;
            }

            LoadTexts(languageCode);
            PlayerPrefs.SetString(LanguagePrefsKey, languageCode);
            PlayerPrefs.Save();

            var signal = new LanguageChangedSignal(languageCode);
            // Copied, since a subscriber may unsubscribe while redrawing.
            foreach (var subscriber in _subscribers.ToArray())
            {
                subscriber.LanguageChanged(signal);
            }
            if (_signalBus != null)
            {
                _signalBus.Fire(signal);
            }
        }

        /// <summary>
        /// The text of the key in the active language, or the key itself when there is none (names
        /// and numbers are passed through this way). The replacements come in pairs: each
        /// "[[Name]]" in the text becomes the value given after "Name", itself translated when the
        /// value is a key.
        /// </summary>
        public string GetLocalizedString(string key, params string[] replacements)
        {
            EnsureLoaded();
            if (string.IsNullOrEmpty(key))
            {
                return string.Empty;
            }

            string text;
            if (!_texts.TryGetValue(key, out text))
            {
                text = key;
            }

            if (replacements != null)
            {
                for (int i = 0; i + 1 < replacements.Length; i += 2)
                {
                    var value = replacements[i + 1] ?? string.Empty;
                    string translated;
                    if (_texts.TryGetValue(value, out translated))
                    {
                        value = translated;
                    }
                    text = text.Replace("[[" + replacements[i] + "]]", value);
                }
            }
            return text;
        }

        public void AddDelegate(ILocalizationSubscriber subscriber)
        {
            if (!_subscribers.Contains(subscriber))
            {
                _subscribers.Add(subscriber);
            }
        }

        public void RemoveDelegate(ILocalizationSubscriber subscriber)
        {
            _subscribers.Remove(subscriber);
        }

        private void EnsureLoaded()
        {
            if (_languageList != null)
            {
                return;
            }

            var asset = Resources.Load<TextAsset>(LanguagesPath);
            _languageList = asset != null ? JsonConvert.DeserializeObject<LanguageList>(asset.text) : new LanguageList();

            var saved = PlayerPrefs.GetString(LanguagePrefsKey, string.Empty);
            var code = FindLanguage(saved) != null ? saved : _languageList.DefaultLanguage;
            LoadTexts(code);
        }

        private Language FindLanguage(string languageCode)
        {
            return _languageList.Languages.Find(language => language.LanguageCode == languageCode);
        }

        private void LoadTexts(string languageCode)
        {
            _activeLanguage = languageCode;
            _texts.Clear();
            if (string.IsNullOrEmpty(languageCode))
            {
                return;
            }

            var asset = Resources.Load<TextAsset>(TranslationPath + languageCode);
            if (asset == null)
            {
                Debug.LogWarning("No translation found for language " + languageCode);
                return;
            }

            var translation = JsonConvert.DeserializeObject<Translation>(asset.text);
            foreach (var entry in translation.Entries)
            {
                _texts[entry.Key] = entry.Text;
            }
        }
    }
}
