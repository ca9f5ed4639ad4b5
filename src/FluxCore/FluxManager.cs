using System;
using System.Collections.Generic;
using Core.Model;
using FluxCore.Adaptors;
using FluxCore.DataGenerator;
using Newtonsoft.Json;
using UnityEngine;
using Zenject;

namespace FluxCore
{
    /// <summary>
    /// Connection to the game's backend: signs the device in, keeps the user's app uid, the remote
    /// settings, staff flag and test group (cached for offline launches), and tells listeners when
    /// the server is reached or lost. With no server it is ready offline (OfflineReady) and keeps
    /// checking for one.
    /// </summary>
    public class FluxManager : SingletonComponent<FluxManager>, IManager
    {
        private const string AppUserIdKey = "FluxAppUserID";
        private const string DeviceIdKey = "DeviceUniqueIdentifier";
        private const string CacheKey = "FluxUserCache";
        private const float CheckPeriod = 5f;

        [InjectOptional] private SignalBus _signalBus;

        public DevelopmentPlatform developmentPlatform = DevelopmentPlatform.Editor;

        private readonly FluxCoreClient _client = new FluxCoreClient();
        private DataProvider _dataProvider;
        private UserCache _cache;
        private bool _ready;
        private bool _offline;
        private float _sinceCheck;

        public event Action OnFluxConnect;
        public event Action OnFluxDisconnect;

        private class UserCache
        {
            public Dictionary<string, string> Settings = new Dictionary<string, string>();
            public bool Staff;
            public string TestGroup = string.Empty;
        }

        public FluxCoreClient client
        {
            get { return _client; }
        }

        public DataProvider DataProvider
        {
            get { return _dataProvider ?? (_dataProvider = new DataProvider(_client)); }
        }

        /// <summary>
        /// Ready and working without the server.
        /// </summary>
        public bool OfflineReady
        {
            get { return _ready && _offline; }
        }

        public bool IsReady()
        {
            return _ready;
        }

        protected override void Awake()
        {
            base.Awake();
            // A build marked PRODUCTION keeps it; otherwise the running platform decides.
            if (developmentPlatform == DevelopmentPlatform.Editor && !Application.isEditor)
            {
                if (Application.platform == RuntimePlatform.Android)
                {
                    developmentPlatform = DevelopmentPlatform.AndroidPlayer;
                }
                else if (Application.platform == RuntimePlatform.IPhonePlayer)
                {
                    developmentPlatform = DevelopmentPlatform.IPhonePlayer;
                }
            }
        }

        protected virtual void Start()
        {
            EnsureStarted();
        }

        private void EnsureStarted()
        {
            if (_ready)
            {
                return;
            }
            LoadCache();
            _ready = true;
            if (!TryConnect())
            {
                _offline = true;
            }
        }

        protected virtual void Update()
        {
            if (!_ready)
            {
                return;
            }
            _sinceCheck += Time.deltaTime;
            if (_sinceCheck < CheckPeriod)
            {
                return;
            }
            _sinceCheck = 0;
            if (_offline && _client.IsServerReachable)
            {
                TryConnect();
            }
            else if (!_offline && !_client.IsServerReachable)
            {
                _client.Disconnect();
                _offline = true;
                if (OnFluxDisconnect != null) OnFluxDisconnect();
            }
        }

        private bool TryConnect()
        {
            string storedId = PlayerPrefs.GetString(AppUserIdKey, string.Empty);
            if (!_client.Connect(storedId, GetUserDeviceID()))
            {
                return false;
            }
            if (!string.IsNullOrEmpty(storedId) && storedId != _client.appuid)
            {
                // The stored user stays until the player restarts (the conflict handler deletes it).
                if (_signalBus != null) _signalBus.Fire(new AppUserIdConflictSignal(_client.appuid, storedId));
            }
            else
            {
                PlayerPrefs.SetString(AppUserIdKey, _client.appuid);
                PlayerPrefs.Save();
            }
            _client.Send(server =>
            {
                var user = server.GetUser(_client.appuid);
                return new UserCache { Settings = server.GetSettings(), Staff = user.Staff, TestGroup = user.TestGroup };
            }, fresh =>
            {
                _cache = fresh;
                PlayerPrefs.SetString(CacheKey, JsonConvert.SerializeObject(_cache));
            }, null);
            _client.Send(server => FluxServer.FluxBackend.Now(), Timestamp.SetServerTime, null);
            _offline = false;
            if (OnFluxConnect != null) OnFluxConnect();
            return true;
        }

        private void LoadCache()
        {
            if (_cache != null)
            {
                return;
            }
            var json = PlayerPrefs.GetString(CacheKey, string.Empty);
            _cache = (string.IsNullOrEmpty(json) ? null : JsonConvert.DeserializeObject<UserCache>(json)) ?? new UserCache();
        }

        /// <summary>
        /// A remote setting, or defaultValue when the server never sent it.
        /// </summary>
        public string getSettings(string key, string defaultValue = null)
        {
            LoadCache();
            string value;
            return _cache.Settings != null && _cache.Settings.TryGetValue(key, out value) ? value : defaultValue;
        }

        public bool IsStaff()
        {
            LoadCache();
            return _cache.Staff;
        }

        /// <summary>
        /// The user's test group name from the server; "None" (no group) while the server never sent one.
        /// </summary>
        public string getTestGroup()
        {
            LoadCache();
            return string.IsNullOrEmpty(_cache.TestGroup) ? "None" : _cache.TestGroup;
        }

        /// <summary>
        /// The user's app uid: the signed-in one, else the one stored from the last sign-in.
        /// </summary>
        public string GetFluxAppUID()
        {
            return _client.appuid ?? PlayerPrefs.GetString(AppUserIdKey, string.Empty);
        }

        public UserApp GetUserApp()
        {
            return new UserApp { appuid = GetFluxAppUID() };
        }

        /// <summary>
        /// Makes this device sign in under another identifier from the next launch on.
        /// </summary>
        public void ChangeFluxUniqueIdentifier(string identifier)
        {
            PlayerPrefs.SetString(DeviceIdKey, identifier);
            PlayerPrefs.DeleteKey(AppUserIdKey);
            PlayerPrefs.Save();
        }

        /// <summary>
        /// This device's identifier, created once and kept in PlayerPrefs.
        /// </summary>
        public static string GetUserDeviceID()
        {
            var id = PlayerPrefs.GetString(DeviceIdKey, string.Empty);
            if (string.IsNullOrEmpty(id))
            {
                id = Guid.NewGuid().ToString("N");
                PlayerPrefs.SetString(DeviceIdKey, id);
                PlayerPrefs.Save();
            }
            return id;
        }
    }
}
