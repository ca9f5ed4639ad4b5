using UnityEngine;
using UnityEngine.UI;

namespace com.calnero.localization.ui
{
    /// <summary>
    /// Shows the text of localizationKey in the active language on the Text or TextMeshPro text of
    /// its GameObject, filling "[[Name]]" placeholders from the replacement list (name, value
    /// pairs), and redraws itself when the language changes.
    /// </summary>
    public class LocalizedLabelUI : MonoBehaviour, ILocalizationSubscriber
    {
        public string localizationKey;

        private string[] _replacementList;
        private bool _isSubscribed;

        protected void Start()
        {
            Subscribe();
            Refresh();
        }

        protected void OnDestroy()
        {
            CancelSubscription();
        }

        /// <summary>
        /// A null list keeps the replacements set before, so SetReplacementList may come first.
        /// </summary>
        public void SetLocalizationTextKey(string key, string[] replacementList = null)
        {
            localizationKey = key;
            if (replacementList != null)
            {
                _replacementList = replacementList;
            }
            Refresh();
        }

        public void SetReplacementList(params string[] replacementList)
        {
            _replacementList = replacementList;
            Refresh();
        }

        public void Subscribe()
        {
            if (!_isSubscribed)
            {
                LocalizationManager.Instance.AddDelegate(this);
                _isSubscribed = true;
            }
        }

        public void CancelSubscription()
        {
            if (_isSubscribed && LocalizationManager.IsManagerActive())
            {
                LocalizationManager.Instance.RemoveDelegate(this);
            }
            _isSubscribed = false;
        }

        public void LanguageChanged(LanguageChangedSignal languageChangedSignal)
        {
            Refresh();
        }

        private void Refresh()
        {
            var value = string.IsNullOrEmpty(localizationKey)
                ? string.Empty
                : LocalizationManager.Instance.GetLocalizedString(localizationKey, _replacementList);

            WriteText(this, value);
        }

        /// <summary>
        /// Writes to the TextMeshPro text of the component's GameObject, or else to its Text.
        /// </summary>
        internal static void WriteText(Component target, string value)
        {
            var tmpText = target.GetComponent<TMPro.TMP_Text>();
            if (tmpText != null)
            {
                tmpText.text = value;
                return;
            }
            var uiText = target.GetComponent<Text>();
            if (uiText != null)
            {
                uiText.text = value;
            }
        }
    }
}
