using System;
using System.Collections;
using System.IO;
using Calnero.AssetBundles.ConditionalLoader;
using FluxCore;
using UnityEngine;
using Zenject;

namespace com.calnero.managers
{
    /// <summary>
    /// Life cycle of a manager component: from Start it waits until CanInitialize holds, runs
    /// PreloadAssets, then InitializeManager, which calls SetManagerReady once the manager can be
    /// used. Loads started with ReadCollection, LoadAsset or GetAssetBundleLocked are counted, and
    /// WaitForAssets holds until every one of them has called back.
    /// </summary>
    public abstract class BaseManager<T> : MonoBehaviour, IManager, IDisposable where T : BaseManager<T>
    {
        public const string CollectionBundle = "collections";

        private static T _readyInstance;

        [InjectOptional] private AssetBundleManager _assetBundleManager;

        private bool _isReady;
        private bool _started;
        private int _pendingAssets;

        /// <summary>
        /// Managers that load nothing through the asset bundles return false, so they do not wait
        /// for the bundle loader.
        /// </summary>
        protected virtual bool IsUseAssetLoader
        {
            get { return true; }
        }

        protected virtual bool CanInitialize()
        {
            return !IsUseAssetLoader || _assetBundleManager == null || _assetBundleManager.IsReady();
        }

        protected virtual IEnumerator PreloadAssets()
        {
            yield break;
        }

        protected virtual IEnumerator InitializeManager()
        {
            SetManagerReady();
            yield break;
        }

        public bool IsReady()
        {
            return _isReady;
        }

        protected void SetManagerReady()
        {
            _isReady = true;
            _readyInstance = (T)this;
        }

        protected virtual void Start()
        {
            if (_started)
            {
                return;
            }
            _started = true;
            StartCoroutine(RunLifeCycle());
        }

        private IEnumerator RunLifeCycle()
        {
            while (!CanInitialize())
            {
                yield return null;
            }
            yield return StartCoroutine(PreloadAssets());
            yield return StartCoroutine(InitializeManager());
        }

        /// <summary>
        /// Waits for the ready instance of this manager type, e.g. from a scene loader.
        /// </summary>
        public static IEnumerator WaitForActivation()
        {
            while (_readyInstance == null || !_readyInstance.IsReady())
            {
                yield return null;
            }
        }

        /// <summary>
        /// Waits until this manager is ready, then runs the callback.
        /// </summary>
        public IEnumerator WaitForActivation(Action onActivated = null)
        {
            while (!IsReady())
            {
                yield return null;
            }
            if (onActivated != null)
            {
                onActivated();
            }
        }

        protected IEnumerator WaitForAssets()
        {
            while (_pendingAssets > 0)
            {
                yield return null;
            }
        }

        /// <summary>
        /// Reads a collection by name: a JSON file under persistentDataPath/collections (written by
        /// the cutscene editor's asset update) wins, else the "collections" bundle, else Resources.
        /// </summary>
        protected void ReadCollection<TCollection>(string name, Action<TCollection> callback) where TCollection : ScriptableObject
        {
            var path = Path.Combine(Application.persistentDataPath, "collections", name.ToLowerInvariant() + ".json");
            if (File.Exists(path))
            {
                callback(FromJson<TCollection>(File.ReadAllText(path)));
                return;
            }
            OpenBundle(CollectionBundle, bundle =>
            {
                TCollection asset = null;
                if (bundle != null)
                {
                    asset = bundle.LoadAsset<TCollection>(name);
                    if (asset == null)
                    {
                        var text = bundle.LoadAsset<TextAsset>(name + ".json");
                        asset = text != null ? FromJson<TCollection>(text.text) : null;
                    }
                }
                if (asset == null)
                {
                    asset = Resources.Load<TCollection>(name);
                }
                if (asset == null)
                {
                    Debug.LogError("Collection not found: " + name);
                }
                callback(asset);
            });
        }

        private static TCollection FromJson<TCollection>(string json) where TCollection : ScriptableObject
        {
            var collection = ScriptableObject.CreateInstance<TCollection>();
            JsonUtility.FromJsonOverwrite(json, collection);
            return collection;
        }

        protected void LoadAsset<TAsset>(string bundleName, string assetName, Action<TAsset> callback) where TAsset : UnityEngine.Object
        {
            OpenBundle(bundleName, bundle =>
            {
                var asset = bundle != null ? bundle.LoadAsset<TAsset>(assetName) : null;
                callback(asset != null ? asset : Resources.Load<TAsset>(assetName));
            });
        }

        /// <summary>
        /// The asset's sub-assets (e.g. an atlas's sprites); the engine keeps one asset per name,
        /// so that asset alone, or none.
        /// </summary>
        protected void LoadAssetWithSubAssets<TAsset>(string bundleName, string assetName, Action<TAsset[]> callback) where TAsset : UnityEngine.Object
        {
            LoadAsset<TAsset>(bundleName, assetName, asset =>
            {
                callback(asset != null ? new[] { asset } : new TAsset[0]);
            });
        }

        /// <summary>
        /// Fetches a bundle the manager keeps for its whole life; the identifier names the holder
        /// in the log when the bundle is missing.
        /// </summary>
        protected void GetAssetBundleLocked(string service, string identifier, Action<AssetBundle> completeCallback)
        {
            OpenBundle(service, bundle =>
            {
                if (bundle == null)
                {
                    Debug.LogWarning(identifier + ": asset bundle " + service + " is missing");
                }
                completeCallback(bundle);
            });
        }

        /// <summary>
        /// Opens a bundle through the bundle loader, or straight from the engine when there is
        /// none; counted until it calls back, for WaitForAssets.
        /// </summary>
        private void OpenBundle(string bundleName, Action<AssetBundle> callback)
        {
            _pendingAssets++;
            Action<AssetBundle> done = bundle =>
            {
                _pendingAssets--;
                callback(bundle);
            };
            if (_assetBundleManager != null)
            {
                _assetBundleManager.GetAssetBundle(bundleName, done);
                return;
            }
            AssetBundle found = null;
            foreach (var loaded in AssetBundle.GetAllLoadedAssetBundles())
            {
                if (loaded.name == bundleName)
                {
                    found = loaded;
                }
            }
            done(found != null ? found : AssetBundle.LoadFromFile(bundleName));
        }

        /// <summary>
        /// Stores the manager's state in the saved data.
        /// </summary>
        protected void Save(bool isImmediate = false)
        {
            SaveFluxData(isImmediate);
        }

        protected virtual void LoadFluxData()
        {
        }

        protected virtual void SaveFluxData(bool isImmediate)
        {
        }

        public virtual void AddDelegate(ISubscriber subscriber)
        {
        }

        public virtual void RemoveDelegate(ISubscriber subscriber)
        {
        }

        protected virtual void OnApplicationPause(bool pauseStatus)
        {
            if (pauseStatus && _isReady)
            {
                Save(true);
            }
        }

        /// <summary>
        /// Writes the state once more when the container shuts down.
        /// </summary>
        public virtual void Dispose()
        {
            if (_isReady)
            {
                Save(true);
            }
            if (_readyInstance == this)
            {
                _readyInstance = null;
            }
        }
    }
}
