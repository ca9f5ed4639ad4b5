using System;
using System.Collections;
using System.IO;
using Calnero.AssetBundles.ConditionalLoader;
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
    public abstract class BaseManager<T> : MonoBehaviour, IDisposable where T : BaseManager<T>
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
            if (_assetBundleManager == null)
            {
                var asset = Resources.Load<TCollection>(name);
                if (asset == null)
                {
                    var text = Resources.Load<TextAsset>(name);
                    asset = text != null ? FromJson<TCollection>(text.text) : null;
                }
                callback(asset);
                return;
            }
            _pendingAssets++;
            _assetBundleManager.GetAssetBundle(CollectionBundle, bundle =>
            {
                _pendingAssets--;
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
            if (_assetBundleManager == null)
            {
                callback(Resources.Load<TAsset>(assetName));
                return;
            }
            _pendingAssets++;
            _assetBundleManager.LoadAsset<TAsset>(bundleName, assetName, asset =>
            {
                _pendingAssets--;
                callback(asset);
            });
        }

        /// <summary>
        /// Fetches a bundle the manager keeps for its whole life; the identifier names the holder
        /// in the log.
        /// </summary>
        protected void GetAssetBundleLocked(string service, string identifier, Action<AssetBundle> completeCallback)
        {
            if (_assetBundleManager == null)
            {
                Debug.LogWarning(identifier + ": no bundle loader for " + service);
                completeCallback(null);
                return;
            }
            _pendingAssets++;
            _assetBundleManager.GetAssetBundle(service, bundle =>
            {
                _pendingAssets--;
                completeCallback(bundle);
            });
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

        public virtual void Dispose()
        {
            if (_readyInstance == this)
            {
                _readyInstance = null;
            }
        }
    }
}
