using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using FluxCore.Adaptors;
using Newtonsoft.Json;
using Zenject;

namespace FluxCore.DataGenerator
{
    /// <summary>
    /// Keeps the player's saved data sections ("Common", "Inventory", ...; section Key is the class
    /// Flux&lt;Key&gt;Data). Every change is written at once to a JSON file under the player's data
    /// folder, so it survives a restart. When the backend is reached, the device's copy is compared
    /// with the cloud's: if the cloud is ahead the player chooses which to keep, otherwise the
    /// device's copy is uploaded; later changes go to the cloud on SyncData(true).
    /// </summary>
    public class DataManager : IInitializable, IDisposable, IManager
    {
        public const string LocalFile = "FluxData/data";

        [Inject] private FluxManager _fluxManager;
        [InjectOptional] private IDataConflictController _conflictController;
        [InjectOptional] private IDataSelectionController _selectionController;
        [InjectOptional] private IDataLogGenerator _logGenerator;

        private readonly Dictionary<string, SerializableData> _sections = new Dictionary<string, SerializableData>();
        private readonly Dictionary<string, string> _unknownSections = new Dictionary<string, string>();
        private readonly HashSet<string> _cloudDirty = new HashSet<string>();
        private bool _ready;
        private bool _cloudChecked;
        private bool _selecting;

        public bool EnableLocalSync { get; set; } = true;

        public bool EnableCloudSync { get; set; } = true;

        public bool IsReady()
        {
            return _ready;
        }

        public void Initialize()
        {
            Load();
            _ready = true;
            if (_fluxManager != null)
            {
                _fluxManager.OnFluxConnect += OnFluxConnect;
                if (_fluxManager.IsReady() && !_fluxManager.OfflineReady)
                {
                    OnFluxConnect();
                }
            }
        }

        public void Dispose()
        {
            if (_fluxManager != null)
            {
                _fluxManager.OnFluxConnect -= OnFluxConnect;
            }
            SaveLocal();
        }

        /// <summary>
        /// The section under key; a section never saved starts with its defaults. Null when T is
        /// not the section's class.
        /// </summary>
        public T GetData<T>(string key) where T : SerializableData
        {
            SerializableData data;
            if (!_sections.TryGetValue(key, out data))
            {
                data = (SerializableData) Activator.CreateInstance(typeof(T));
                _sections[key] = data;
            }
            return data as T;
        }

        /// <summary>
        /// Stores the section and writes the device's copy; the cloud gets it at the next cloud
        /// sync, or at once when isImmediate.
        /// </summary>
        public void SetData(string key, SerializableData data, bool isImmediate = false)
        {
            if (data == null)
            {
                return;
            }
            _sections[key] = data;
            _cloudDirty.Add(key);
            SaveLocal();
            if (isImmediate)
            {
                Upload(new List<string> { key });
            }
        }

        /// <summary>
        /// Writes the device's copy, and with cloud also uploads the sections changed since the last
        /// upload (when cloud sync is on and the backend is connected).
        /// </summary>
        public void SyncData(bool cloud)
        {
            SaveLocal();
            if (cloud)
            {
                Upload(_cloudDirty.ToList());
            }
        }

        private void Load()
        {
            var saved = JsonSupport.LoadFromPersistent<Dictionary<string, string>>(LocalFile);
            if (saved == null)
            {
                return;
            }
            foreach (var pair in saved)
            {
                var data = Parse(pair.Key, pair.Value);
                if (data != null)
                {
                    _sections[pair.Key] = data;
                }
                else
                {
                    _unknownSections[pair.Key] = pair.Value;
                }
            }
        }

        private void SaveLocal()
        {
            if (!EnableLocalSync || !_ready)
            {
                return;
            }
            var saved = new Dictionary<string, string>(_unknownSections);
            foreach (var pair in _sections)
            {
                saved[pair.Key] = JsonConvert.SerializeObject(pair.Value);
            }
            try
            {
                JsonSupport.SaveToPersistent(LocalFile, saved);
            }
            catch (IOException e)
            {
                // The previous file stays whole (writes go to a temporary file first).
                LogManager.sendLogErrorEvent("Saved data could not be written: " + e.Message, LogPriority.Critical, "DataManager", "SaveLocal");
            }
        }

        private static SerializableData Parse(string key, string json)
        {
            var type = SerializableData.TypeOfKey(key);
            if (type == null || string.IsNullOrEmpty(json))
            {
                return null;
            }
            return (SerializableData) JsonConvert.DeserializeObject(json, type);
        }

        private bool CloudAvailable()
        {
            return EnableCloudSync && _fluxManager != null && _fluxManager.client.IsConnected;
        }

        private void Upload(List<string> keys)
        {
            if (!CloudAvailable() || _selecting || keys.Count == 0)
            {
                return;
            }
            var client = _fluxManager.client;
            var common = GetData<FluxCommonData>("Common");
            if (common != null)
            {
                common.LastDevice = FluxManager.GetUserDeviceID();
                common.LastUpdateTime = Timestamp.GetServerTimeInSeconds();
                keys = keys.Union(new[] { "Common" }).ToList();
            }
            var documents = keys.Where(_sections.ContainsKey).ToDictionary(k => k, k => JsonConvert.SerializeObject(_sections[k]));
            string appuid = client.appuid;
            client.Send(server =>
            {
                foreach (var document in documents)
                {
                    server.PutData(appuid, document.Key, document.Value);
                }
                return true;
            }, done =>
            {
                foreach (var key in documents.Keys)
                {
                    _cloudDirty.Remove(key);
                }
            }, null);
        }

        /// <summary>
        /// First contact with the backend in this run: compares the device's and the cloud's data.
        /// </summary>
        private void OnFluxConnect()
        {
            if (_cloudChecked || !CloudAvailable())
            {
                if (_cloudChecked) Upload(_cloudDirty.ToList());
                return;
            }
            string appuid = _fluxManager.client.appuid;
            _fluxManager.client.Send(server => server.GetAllData(appuid), documents =>
            {
                _cloudChecked = true;
                var cloud = new Dictionary<string, SerializableData>();
                foreach (var document in documents ?? new Dictionary<string, string>())
                {
                    var data = Parse(document.Key, document.Value);
                    if (data != null)
                    {
                        cloud[document.Key] = data;
                    }
                }
                if (cloud.Count > 0 && _conflictController != null && _selectionController != null
                    && _conflictController.HasConflict(_sections, cloud))
                {
                    LogConflict(cloud);
                    _selecting = true;
                    _selectionController.DataSelection(_sections, cloud, keepLocal => Resolve(keepLocal, cloud));
                }
                else
                {
                    Upload(_sections.Keys.ToList());
                }
            }, null);
        }

        private void Resolve(bool keepLocal, Dictionary<string, SerializableData> cloud)
        {
            _selecting = false;
            if (keepLocal)
            {
                Upload(_sections.Keys.ToList());
                return;
            }
            ReplaceWith(cloud);
        }

        /// <summary>
        /// Takes another copy of the saved data (the cloud's, or another account's) as the device's
        /// own and writes it; until the restart that follows, nothing more is written, so the
        /// running game's old state cannot overwrite it.
        /// </summary>
        public void ReplaceWith(Dictionary<string, SerializableData> data)
        {
            _sections.Clear();
            foreach (var pair in data)
            {
                _sections[pair.Key] = pair.Value;
            }
            _cloudDirty.Clear();
            EnableLocalSync = true;
            SaveLocal();
            EnableLocalSync = false;
            EnableCloudSync = false;
        }

        private void LogConflict(Dictionary<string, SerializableData> cloud)
        {
            var extra = new Dictionary<string, object>();
            if (_logGenerator != null)
            {
                foreach (var key in _sections.Keys.Union(cloud.Keys))
                {
                    SerializableData local, remote;
                    _sections.TryGetValue(key, out local);
                    cloud.TryGetValue(key, out remote);
                    var details = _logGenerator.GetLogExtra(key, local, remote);
                    if (details == null) continue;
                    foreach (var detail in details)
                    {
                        extra[detail.Key] = detail.Value;
                    }
                }
            }
            LogManager.sendLogWarningEvent("Saved data conflict between device and cloud", LogPriority.High, "DataManager", "OnFluxConnect", extra);
        }
    }
}
