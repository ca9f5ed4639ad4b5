using System;
using System.Collections.Generic;
using com.calnero.localization;
using DeviceNotifications;
using FluxCore.Adaptors;
using UnityEngine;
using Zenject;

namespace com.calnero.notification
{
    /// <summary>
    /// Schedules and cancels the game's local notifications with the device, one per id, their
    /// title and body translated when scheduled. The player's on/off setting is kept in PlayerPrefs:
    /// while off nothing reaches the device, and turning it on again schedules what is still due.
    /// At start and on every return to the game it reports the delivered notifications and the one
    /// the game was opened from.
    /// </summary>
    public class NotificationManager : MonoBehaviour, IInitializable
    {
        private const string EnabledPrefsKey = "Notification.Enabled";

        [Inject] private SignalBus _signalBus;
        [InjectOptional] private LocalizationManager _localizationManager;

        private readonly Dictionary<int, NotificationData> _pending = new Dictionary<int, NotificationData>();
        private readonly Dictionary<int, DateTime> _fireTimes = new Dictionary<int, DateTime>();
        private bool _isReady;

        public bool IsReady()
        {
            return _isReady;
        }

        public bool NotificationEnabled
        {
            get { return PlayerPrefs.GetInt(EnabledPrefsKey, 1) == 1; }
            set
            {
                PlayerPrefs.SetInt(EnabledPrefsKey, value ? 1 : 0);
                PlayerPrefs.Save();
                if (value)
                {
                    foreach (var data in new List<NotificationData>(_pending.Values))
                    {
                        if (_fireTimes[data.Id] > Timestamp.GetServerDateTime())
                        {
                            Schedule(data, _fireTimes[data.Id]);
                        }
                    }
                }
                else
                {
                    LocalNotificationService.CancelAll();
                }
            }
        }

        public void Initialize()
        {
            if (_isReady) return;
            _isReady = true;
            ReportDelivered();
        }

        /// <summary>
        /// Also ready when the container did not call Initialize.
        /// </summary>
        private void Start()
        {
            Initialize();
        }

        /// <summary>
        /// Replaces the notification of the same id; it fires Delay seconds from now.
        /// </summary>
        public void AddNotification(NotificationData data)
        {
            var fireTime = Timestamp.GetServerDateTime().AddSeconds(Math.Max(0, data.Delay));
            _pending[data.Id] = data;
            _fireTimes[data.Id] = fireTime;
            if (NotificationEnabled)
            {
                Schedule(data, fireTime);
            }
        }

        public void EndNotification(int id)
        {
            _pending.Remove(id);
            _fireTimes.Remove(id);
            LocalNotificationService.Cancel(id);
        }

        private void OnApplicationPause(bool isPaused)
        {
            if (!isPaused && _isReady)
            {
                ReportDelivered();
            }
        }

        private void Schedule(NotificationData data, DateTime fireTime)
        {
            LocalNotificationService.Schedule(new ScheduledNotification
            {
                Id = data.Id,
                Channel = data.Profile,
                Title = Translate(data.TitleText),
                Body = Translate(data.BodyText),
                FireTime = fireTime
            });
        }

        private string Translate(string key)
        {
            return _localizationManager != null ? _localizationManager.GetLocalizedString(key) : key;
        }

        private void ReportDelivered()
        {
            var received = new List<NotificationData>();
            foreach (var notification in LocalNotificationService.TakeDelivered(Timestamp.GetServerDateTime()))
            {
                received.Add(ToData(notification));
                _pending.Remove(notification.Id);
                _fireTimes.Remove(notification.Id);
            }
            if (received.Count > 0)
            {
                _signalBus.Fire(new NotificationReceivedSignal(received));
            }

            var opened = LocalNotificationService.TakeOpened();
            if (opened != null)
            {
                _signalBus.Fire(new NotificationClickedSignal(ToData(opened)));
            }
        }

        private NotificationData ToData(ScheduledNotification notification)
        {
            NotificationData data;
            if (_pending.TryGetValue(notification.Id, out data))
            {
                return data;
            }
            return new NotificationData
            {
                Id = notification.Id,
                Profile = notification.Channel,
                TitleText = notification.Title,
                BodyText = notification.Body
            };
        }
    }
}
