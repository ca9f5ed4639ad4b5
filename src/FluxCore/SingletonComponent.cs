using UnityEngine;
using Zenject;

namespace FluxCore
{
    /// <summary>
    /// One shared component of type T: the one already in the scene, or else a new one on its own
    /// GameObject that survives scene loads. Inject hands that instance to a Zenject FromMethod
    /// binding, so the container and Instance share it.
    /// </summary>
    public class SingletonComponent<T> : MonoBehaviour where T : MonoBehaviour
    {
        private static T _instance;
        private static T _injectedInstance;
        private static DiContainer _injectedBy;

        public static T Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = FindObjectOfType<T>();
                    if (_instance == null)
                    {
                        var gameObject = new GameObject(typeof(T).Name);
                        DontDestroyOnLoad(gameObject);
                        _instance = gameObject.AddComponent<T>();
                    }
                }
                return _instance;
            }
        }

        /// <summary>
        /// True while an instance exists; unlike Instance it never creates one.
        /// </summary>
        public static bool IsManagerActive()
        {
            return _instance != null;
        }

        /// <summary>
        /// For FromMethod: the shared instance, injected once by each container that asks for it (a
        /// persistent one gets the bindings of each new scene).
        /// </summary>
        public static T Inject(InjectContext context)
        {
            var instance = Instance;
            if (_injectedInstance != instance || _injectedBy != context.Container)
            {
                _injectedInstance = instance;
                _injectedBy = context.Container;
                context.Container.Inject(instance);
            }
            return instance;
        }

        protected virtual void Awake()
        {
            if (_instance == null)
            {
                _instance = this as T;
            }
        }

        protected virtual void OnDestroy()
        {
            if (_instance == this)
            {
                _instance = null;
                _injectedInstance = null;
            }
        }
    }
}
