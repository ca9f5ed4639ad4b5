using System;
using UnityEngine;

namespace com.calnero.localization.ui
{
    /// <summary>
    /// Shows a length of time in words of the active language ("1 hour", "2 days", "30 minutes",
    /// "45 seconds" under a minute).
    /// With a LocalizedLabelUI on the same GameObject the value fills its "[[Time]]" (a countdown's)
    /// and "[[timespan]]" (a time reward's) placeholders, otherwise it is written to the text itself.
    /// Redrawn when the language changes.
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
            if (timeSpan.TotalDays >= 1)
            {
                return Words((int)timeSpan.TotalDays, "ui.time.day.singular", "ui.time.day.plural");
            }
            if (timeSpan.TotalHours >= 1)
            {
                return Words((int)timeSpan.TotalHours, "ui.time.hour.singular", "ui.time.hour.plural");
            }
            if (timeSpan.TotalMinutes >= 1)
            {
                return Words((int)Math.Ceiling(timeSpan.TotalMinutes), "ui.time.single.minute.singular", "ui.time.single.minute.plural");
            }
            // The last minute of a countdown (TimedTaskPopup's, redrawn every second) is shown in seconds.
            return Words((int)Math.Ceiling(Math.Max(0, timeSpan.TotalSeconds)), "ui.time.second.singular", "ui.time.second.plural");
        }

        /// <summary>The count and its unit's word in the active language: "1 hour", "3 hours".</summary>
        private static string Words(int count, string singular, string plural)
        {
            return count + " " + LocalizationManager.Instance.GetLocalizedString(count == 1 ? singular : plural);
        }

        protected void Show(string value)
        {
            var label = GetComponent<LocalizedLabelUI>();
            if (label != null)
            {
                label.SetReplacementList("Time", value, "timespan", value);
                return;
            }
            LocalizedLabelUI.WriteText(this, value);
        }
    }
}
