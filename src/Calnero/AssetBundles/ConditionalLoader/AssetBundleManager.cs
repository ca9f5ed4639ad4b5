using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using com.calnero.core.assetloader;
using UnityEngine;
using Zenject;
using Object = UnityEngine.Object;

namespace Calnero.AssetBundles.ConditionalLoader
{
    /// <summary>
    /// Hands out asset bundles by name (the engine reads them from src/AssetBundles) and the assets
    /// in them. Fetching runs as a queue, one bundle a frame; its state goes out as StatusInfo
    /// signals. A fetched bundle stays cached, remembered in PlayerPrefs across sessions.
    /// </summary>
    public class AssetBundleManager : MonoBehaviour, IAssetLoader
    {
        private const string CachedPrefsKey = "AssetBundles.Cached";

        /// <summary>
        /// The download queue's state; also fired as a signal whenever it changes.
        /// </summary>
        public class StatusInfo
        {
            public bool IsDownloadQueueRunning;
            public int TotalCount;
            public int CompletedCount;
            /// <summary>
            /// Hash of the cached bundle set, telling apart the content a player has.
            /// </summary>
            public string DownloaderHash;

            public float GetProgress()
            {
                return TotalCount == 0 ? 0f : (float)CompletedCount / TotalCount;
            }
        }

        private class QueueItem
        {
            public string BundleName;
            public Action<bool> OnComplete;
        }

        [InjectOptional] private SignalBus _signalBus;

        private readonly Dictionary<string, AssetBundle> _bundles = new Dictionary<string, AssetBundle>();
        private readonly List<QueueItem> _queue = new List<QueueItem>();
        private HashSet<string> _cached;
        private bool _isQueueRunning;

        public StatusInfo Status { get; private set; } = new StatusInfo();

        private void Awake()
        {
            LoadCachedList();
        }

        public bool IsReady()
        {
            LoadCachedList();
            return _cached != null;
        }

        public bool IsBundleCached(string bundleName)
        {
            LoadCachedList();
            return _cached.Contains(bundleName);
        }

        public bool IsAllBundlesCached(string[] bundleNames)
        {
            foreach (var bundleName in bundleNames)
            {
                if (!IsBundleCached(bundleName)) return false;
            }
            return true;
        }

        public void PrefetchAssetBundle(string bundleName, Action<bool> onComplete)
        {
            Enqueue(bundleName, onComplete);
        }

        /// <summary>
        /// Calls back once with the bundles that loaded and those that failed.
        /// </summary>
        public void PrefetchAssetBundles(string[] bundleNames, Action<List<string>, List<string>> onComplete)
        {
            var loaded = new List<string>();
            var failed = new List<string>();
            var remaining = bundleNames.Length;
            if (remaining == 0)
            {
                if (onComplete != null) onComplete(loaded, failed);
                return;
            }
            foreach (var bundleName in bundleNames)
            {
                var name = bundleName;
                Enqueue(name, isLoaded =>
                {
                    (isLoaded ? loaded : failed).Add(name);
                    remaining--;
                    if (remaining == 0 && onComplete != null) onComplete(loaded, failed);
                });
            }
        }

        /// <summary>
        /// Calls back with the bundle, or null when there is no bundle of that name.
        /// </summary>
        public void GetAssetBundle(string bundleName, Action<AssetBundle> callback)
        {
            var bundle = Open(bundleName);
            if (callback != null) callback(bundle);
        }

        /// <summary>
        /// Calls back with the asset, or null when the bundle or the asset is missing.
        /// </summary>
        public void LoadAsset<T>(string bundleName, string assetName, Action<T> callback) where T : Object
        {
            var bundle = Open(bundleName);
            var asset = bundle != null ? bundle.LoadAsset<T>(assetName) : null;
            if (callback != null) callback(asset);
        }

        /// <summary>
        /// The asset's sub-assets (e.g. an atlas's sprites); the engine stand-in keeps one asset
        /// per name, so that asset alone, or none.
        /// </summary>
        public void LoadAssetWithSubAssets<T>(string bundleName, string assetName, Action<T[]> callback) where T : Object
        {
            LoadAsset<T>(bundleName, assetName, asset =>
            {
                if (callback != null) callback(asset != null ? new[] { asset } : new T[0]);
            });
        }

        private AssetBundle Open(string bundleName)
        {
            AssetBundle bundle;
            if (_bundles.TryGetValue(bundleName, out bundle) && bundle != null)
            {
                return bundle;
            }
            bundle = null;
            // A bundle that other code opened already is shared rather than opened twice.
            foreach (var loaded in AssetBundle.GetAllLoadedAssetBundles())
            {
                if (loaded.name == bundleName)
                {
                    bundle = loaded;
                }
            }
            if (bundle == null)
            {
                bundle = AssetBundle.LoadFromFile(bundleName);
            }
            if (bundle != null)
            {
                _bundles[bundleName] = bundle;
                MarkCached(bundleName);
            }
            return bundle;
        }

        private void Enqueue(string bundleName, Action<bool> onComplete)
        {
            _queue.Add(new QueueItem { BundleName = bundleName, OnComplete = onComplete });
            Status.TotalCount++;
            if (!_isQueueRunning)
            {
                StartCoroutine(RunQueue());
            }
        }

        private IEnumerator RunQueue()
        {
            _isQueueRunning = true;
            Status.IsDownloadQueueRunning = true;
            FireStatus();

            while (_queue.Count > 0)
            {
                yield return null;
                var item = _queue[0];
                _queue.RemoveAt(0);
                var isLoaded = Open(item.BundleName) != null;
                Status.CompletedCount++;
                if (item.OnComplete != null) item.OnComplete(isLoaded);
                if (_queue.Count > 0) FireStatus();
            }

            _isQueueRunning = false;
            Status = new StatusInfo { DownloaderHash = Status.DownloaderHash };
            FireStatus();
        }

        private void FireStatus()
        {
            if (_signalBus != null)
            {
                // TryFire: the signal is only there when an installer declared it.
                _signalBus.TryFire(Status);
            }
        }

        private void MarkCached(string bundleName)
        {
            LoadCachedList();
            if (_cached.Add(bundleName))
            {
                var names = new List<string>(_cached);
                names.Sort(StringComparer.Ordinal);
                PlayerPrefs.SetString(CachedPrefsKey, string.Join(",", names));
                PlayerPrefs.Save();
                UpdateHash(names);
            }
        }

        private void LoadCachedList()
        {
            if (_cached != null) return;
            _cached = new HashSet<string>();
            var saved = PlayerPrefs.GetString(CachedPrefsKey, string.Empty);
            foreach (var name in saved.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                _cached.Add(name);
            }
            var names = new List<string>(_cached);
            names.Sort(StringComparer.Ordinal);
            UpdateHash(names);
        }

        private void UpdateHash(List<string> names)
        {
            using (var sha = SHA1.Create())
            {
                var hash = sha.ComputeHash(Encoding.UTF8.GetBytes(string.Join(",", names)));
                Status.DownloaderHash = BitConverter.ToString(hash).Replace("-", string.Empty).ToLowerInvariant();
            }
        }
    }
}
