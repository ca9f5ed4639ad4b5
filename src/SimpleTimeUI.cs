/*
 * Counts down to an end time and writes the remaining time into a text field once per wait
 * interval. Set fixes the end time from server time and restarts the coroutine. Each pass picks a
 * days, hours or HH:MM:SS format from the remaining time, then calls OnStep, which subclasses
 * override. The component registers with the localization manager on Start and unregisters on
 * destroy. A language change restarts the coroutine against the same end time, so the day and hour
 * words are fetched again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using com.calnero.localization;
using com.calnero.localization.ui;
using FluxCore.Adaptors;
using UnityEngine;

public class SimpleTimeUI : MonoBehaviour, ILocalizationSubscriber
{
    public TMPro.TextMeshProUGUI text;
    protected DateTime endTime;
    /// <summary>
    /// Protected so subclasses can shorten the tick; the field is read at every yield, so it must
    /// be replaced before the coroutine starts.
    /// </summary>
    protected WaitForSeconds wait = new WaitForSeconds(1f);
    private bool _isSubcribed;
    private string seperator = ":";
    private string zero = "0";
    /// <summary>
    /// Shown once the countdown reaches zero.
    /// </summary>
    private string end = "00:00:00";

    private LocalizationManager _localizationManager =>
        FluxCore.SingletonComponent<LocalizationManager>.Instance;

    protected virtual void Start()
    {
        Subscribe();
    }

    protected virtual void OnDestroy()
    {
        CancelSubscription();
    }

    public virtual void Set(int seconds)
    {
        // Stops any earlier countdown so only one coroutine writes to the text.
        StopAllCoroutines();
        endTime = Timestamp.GetServerDateTime().AddSeconds(seconds);
        StartCoroutine(TimeCoroutine());
    }

    public IEnumerator TimeCoroutine()
    {
        while (true)
        {
            var diff = endTime - Timestamp.GetServerDateTime();
            // Only the seconds component (0 to 59) of the difference, which is passed on to
            // OnStep.
            int seconds = diff.Seconds;

            // At zero or below, the loop writes the end text and exits, and OnStep is not called
            // on that pass.
            if (diff.TotalSeconds <= 0)
            {
                text.text = end;
                break;
            }
            else if (diff.TotalSeconds >= TimeSpan.FromDays(2).TotalSeconds)
            {
                // Two days or more shows whole days only, for example 2 days 5 hours gives "2"
                // followed by the plural day word.
                text.text = ((int)Mathf.Floor((float)diff.TotalDays)) + " " + _localizationManager.GetLocalizedString("ui.time.day.plural");
            }
            else if (diff.TotalSeconds >= TimeSpan.FromDays(1).TotalSeconds)
            {
                // Between one and two days shows whole hours, for example 30 hours 10 minutes
                // gives "30" followed by the plural hour word.
                text.text = ((int)Mathf.Floor((float)diff.TotalHours)) + " " + _localizationManager.GetLocalizedString("ui.time.hour.plural");
            }
            else
            {
                // Under a day each field is padded by hand: a value below 10 gets one zero, and a
                // zero value gets a second zero in place of the number. For example 5 h 0 m 7 s
                // gives "05:00:07" and 12 h 34 m 0 s gives "12:34:00".
                string timeString = string.Empty;
                int hours = (int)diff.TotalHours;
                int minutes = diff.Minutes;
                seconds = diff.Seconds;

                if (hours < 10)
                {
                    timeString += zero;
                }
                if (hours == 0)
                {
                    timeString += zero;
                }
                else
                {
                    timeString += hours.ToString();
                }

                timeString += seperator;

                if (minutes < 10)
                {
                    timeString += zero;
                }
                if (minutes == 0)
                {
                    timeString += zero;
                }
                else
                {
                    timeString += minutes.ToString();
                }

                timeString += seperator;

                if (seconds < 10)
                {
                    timeString += zero;
                }
                if (seconds == 0)
                {
                    timeString += zero;
                }
                else
                {
                    timeString += seconds.ToString();
                }

                text.text = timeString;
            }

            OnStep(seconds);

            yield return wait;
        }
    }

    protected virtual void OnStep(int seconds)
    {

    }

    public void Subscribe()
    {
        if (FluxCore.SingletonComponent<LocalizationManager>.IsManagerActive())
        {
            _localizationManager.AddDelegate(this);
            // Recorded so that CancelSubscription removes only a delegate that was actually added.
            _isSubcribed = true;
        }
    }

    public void CancelSubscription()
    {
        if (FluxCore.SingletonComponent<LocalizationManager>.IsManagerActive() && _isSubcribed)
        {
            _localizationManager.RemoveDelegate(this);
        }
    }

    public void LanguageChanged(LanguageChangedSignal languageChangedSignal)
    {
        StopAllCoroutines();
        // Restarts only when the object is active and enabled, because a coroutine cannot be
        // started on an inactive object.
        if (isActiveAndEnabled)
        {
            StartCoroutine(TimeCoroutine());
        }
    }
}
