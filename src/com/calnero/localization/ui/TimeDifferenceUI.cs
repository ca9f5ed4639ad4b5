/*
 * Runs a countdown on top of TimeSpanUI: SetCountdown fixes an end moment in server time, and
 * Update polls real time, calling Refresh whenever the scheduled moment has passed. Refresh shows
 * its text through the base class's Show, so a LocalizedLabelUI on the same object gets it as
 * placeholder values. A call to SetTimeSpan stops the countdown through OnTimeSpanSet, and after
 * that a language change redraws the fixed length instead.
 */
using System;
using FluxCore.Adaptors;
using UnityEngine;

namespace com.calnero.localization.ui
{
    /// <summary>
    /// Counts down to an end in server time, redrawing every refresh interval of real time (so a
    /// paused game keeps counting): "H:MM:SS" under a day, whole days beyond. At zero it shows
    /// "00:00" and calls the complete callback once.
    /// </summary>
    public class TimeDifferenceUI : TimeSpanUI
    {
        private DateTime _endTime;
        private float _refreshInterval = 1f;
        /// <summary>
        /// Real-time moment of the next redraw; Refresh sets it before doing anything else, so
        /// every redraw path, Update or not, pushes the next one a full interval away.
        /// </summary>
        private float _nextRefresh;
        private bool _isRunning;
        private Action _completeCallback;

        public void SetCountdown(int seconds, float refreshInterval = 1f)
        {
            _endTime = Timestamp.GetServerDateTime().AddSeconds(seconds);
            _refreshInterval = refreshInterval;
            _isRunning = true;
            Refresh();
        }

        public void SetCompleteCallback(Action completeCallback)
        {
            _completeCallback = completeCallback;
        }

        protected override void OnTimeSpanSet()
        {
            _isRunning = false;
        }

        public override void LanguageChanged(LanguageChangedSignal languageChangedSignal)
        {
            if (_isRunning)
            {
                Refresh();
            }
            else
            {
                base.LanguageChanged(languageChangedSignal);
            }
        }

        protected void Update()
        {
            if (_isRunning && Time.realtimeSinceStartup >= _nextRefresh)
            {
                Refresh();
            }
        }

        private void Refresh()
        {
            _nextRefresh = Time.realtimeSinceStartup + _refreshInterval;
            // Recomputed from the server clock on each call, so a change in server time shows at
            // the next redraw.
            var remaining = _endTime - Timestamp.GetServerDateTime();
            if (remaining.TotalSeconds <= 0)
            {
                _isRunning = false;
                Show("00:00");
                // The callback is cleared before it runs, so a callback that starts a new
                // countdown and sets a new callback does not have it wiped on return, and a
                // zero-length countdown started inside it does not run the old callback again.
                var callback = _completeCallback;
                _completeCallback = null;
                if (callback != null)
                {
                    callback();
                }
                return;
            }

            // For example, 90061 seconds left (1 day, 1 hour, 1 minute, 1 second) gives TotalDays
            // of about 1.04, so FormatSpan shows "1" and the singular day word.
            if (remaining.TotalDays >= 1)
            {
                Show(FormatSpan(remaining));
            }
            else if (remaining.Hours > 0)
            {
                // For example, 3725 seconds left gives "1:02:05"; the hour is not padded.
                Show(string.Format("{0}:{1:00}:{2:00}", remaining.Hours, remaining.Minutes, remaining.Seconds));
            }
            else
            {
                // Under an hour, for example 125 seconds left gives "02:05".
                Show(string.Format("{0:00}:{1:00}", remaining.Minutes, remaining.Seconds));
            }
        }
    }
}
