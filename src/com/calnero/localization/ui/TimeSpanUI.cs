using System;
using UnityEngine;

namespace com.calnero.localization.ui
{
    /// <summary>
    /// Shows a length of time in words of the active language ("3 hours", "2 days", "30 minutes",
    /// "45 seconds" under a minute).
    /// With a LocalizedLabelUI on the same GameObject the value fills its "[[Time]]" placeholder,
    /// otherwise it is written to the text itself. Redrawn when the language changes.
    /// </summary>
    public class TimeSpanUI : MonoBehaviour, ILocalizationSubscriber
    {
        private TimeSpan _timeSpan;
        private bool _hasTimeSpan;
        private bool _isSubscribed;

        protected virtual void Start()
        {
            Subscribe();
            // Redrawn here as well, in case the language changed before this subscribed.
            LanguageChanged(null);
        }

        protected virtual void OnDestroy()
        {
            CancelSubscription();
        }

        public void SetTimeSpan(TimeSpan timeSpan)
        {
            _timeSpan = timeSpan;
            _hasTimeSpan = true;
            OnTimeSpanSet();
            Show(FormatSpan(timeSpan));
        }

        /// <summary>
        /// Lets a countdown stop when a fixed length is shown instead.
        /// </summary>
        protected virtual void OnTimeSpanSet()
        {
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

        public virtual void LanguageChanged(LanguageChangedSignal languageChangedSignal)
        {
            if (_hasTimeSpan)
            {
                Show(FormatSpan(_timeSpan));
            }
        }

        protected static string FormatSpan(TimeSpan timeSpan)
        {
            var localization = LocalizationManager.Instance;
            if (timeSpan.TotalDays >= 1)
            {
                return (int)timeSpan.TotalDays + " " + localization.GetLocalizedString("ui.time.day.plural");
            }
            if (timeSpan.TotalHours >= 1)
            {
                return (int)timeSpan.TotalHours + " " + localization.GetLocalizedString("ui.time.hour.plural");
            }
            if (timeSpan.TotalMinutes >= 1)
            {
                return (int)Math.Ceiling(timeSpan.TotalMinutes) + " " + localization.GetLocalizedString("ui.time.single.minute.plural");
            }
            // The last minute of a countdown (TimedTaskPopup's, redrawn every second) is shown in seconds.
            return (int)Math.Ceiling(Math.Max(0, timeSpan.TotalSeconds)) + " " + localization.GetLocalizedString("ui.time.second.plural");
        }

        protected void Show(string value)
        {
            var label = GetComponent<LocalizedLabelUI>();
            if (label != null)
            {
                label.SetReplacementList("Time", value);
                return;
            }
            LocalizedLabelUI.WriteText(this, value);
        }
    }
}
