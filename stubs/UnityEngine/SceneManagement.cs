// Stand-in for the Unity engine's scenes: Scene, SceneManager and AsyncOperation. Scenes are not files: the start
// sets SceneManager.SceneBuilder, which builds a scene's objects when it is loaded (with none, a scene loads empty).
// As in Unity, LoadScene loads at the start of the next frame and LoadSceneAsync over the next two frames of the
// PlayerLoop (FinishPendingLoads does it at once); loading a scene (Single) destroys the previous scenes' objects
// except DontDestroyOnLoad ones.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        Action<AsyncOperation> m_Completed;
        bool m_Done;
        public bool isDone => m_Done;
        public float progress { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
        public event Action<AsyncOperation> completed
        {
            add { if (m_Done) value?.Invoke(this); else m_Completed += value; }
            remove => m_Completed -= value;
        }
        internal void Complete()
        {
            progress = 1f;
            m_Done = true;
            m_Completed?.Invoke(this);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene : IEquatable<Scene>
    {
        readonly int m_Handle;
        internal Scene(int handle) { m_Handle = handle; }
        public int handle => m_Handle;
        public string name => SceneManager.NameOf(m_Handle);
        public bool isLoaded => SceneManager.NameOf(m_Handle) != null;
        public bool IsValid() => isLoaded;
        public GameObject[] GetRootGameObjects()
        {
            int h = m_Handle;
            return GameObject.s_All.Where(g => !g.m_Destroyed && g.m_Transform.m_Parent is null && !g.m_IsAsset && g.m_SceneHandle == h).ToArray();
        }
        public static bool operator ==(Scene a, Scene b) => a.m_Handle == b.m_Handle;
        public static bool operator !=(Scene a, Scene b) => a.m_Handle != b.m_Handle;
        public bool Equals(Scene o) => m_Handle == o.m_Handle;
        public override bool Equals(object o) => o is Scene s && Equals(s);
        public override int GetHashCode() => m_Handle;
    }

    public static class SceneManager
    {
        sealed class Pending { public AsyncOperation op; public string name; public LoadSceneMode mode; public int frames; }

        // Loaded scenes by handle; -1 holds the DontDestroyOnLoad objects.
        static readonly SortedDictionary<int, string> s_Scenes = new SortedDictionary<int, string> { { 1, "Untitled" } };
        static readonly List<Pending> s_Pending = new List<Pending>();
        static int s_NextHandle = 2;
        internal static int s_ActiveHandle = 1;
        internal const int DontDestroyHandle = -1;

        /// <summary>Stand-in hook: the start sets it to build the objects of the named scene (called with the new scene active).</summary>
        public static Action<string> SceneBuilder;

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static event UnityAction<Scene> sceneUnloaded;
        public static event UnityAction<Scene, Scene> activeSceneChanged;

        internal static string NameOf(int handle) =>
            handle == DontDestroyHandle ? "DontDestroyOnLoad" : s_Scenes.TryGetValue(handle, out var n) ? n : null;

        public static int sceneCount => s_Scenes.Count;
        public static Scene GetActiveScene() => new Scene(s_ActiveHandle);
        public static Scene GetSceneAt(int index) => new Scene(s_Scenes.Keys.ElementAt(index));

        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);
        public static void LoadScene(string sceneName, LoadSceneMode mode) =>
            s_Pending.Add(new Pending { op = new AsyncOperation(), name = sceneName, mode = mode, frames = 1 });
        public static AsyncOperation LoadSceneAsync(string sceneName) => LoadSceneAsync(sceneName, LoadSceneMode.Single);
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            var p = new Pending { op = new AsyncOperation(), name = sceneName, mode = mode };
            s_Pending.Add(p);
            return p.op;
        }

        /// <summary>Stand-in: loads at once the scenes that LoadScene/LoadSceneAsync queued (the start calls it outside the loop).</summary>
        public static void FinishPendingLoads()
        {
            while (s_Pending.Count > 0) Finish(s_Pending[0]);
        }

        static void Finish(Pending p)
        {
            s_Pending.Remove(p);
            DoLoad(p.name, p.mode);
            p.op.Complete();
        }

        static void DoLoad(string name, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
                foreach (var h in s_Scenes.Keys.ToArray()) Unload(h);
            int handle = s_NextHandle++;
            s_Scenes[handle] = name;
            int previous = s_ActiveHandle;
            s_ActiveHandle = handle;
            Time.MarkLevelLoad();
            SceneBuilder?.Invoke(name);
            if (mode == LoadSceneMode.Additive && s_Scenes.ContainsKey(previous)) s_ActiveHandle = previous;
            else activeSceneChanged?.Invoke(new Scene(previous), new Scene(handle));
            sceneLoaded?.Invoke(new Scene(handle), mode);
        }

        static void Unload(int handle)
        {
            foreach (var go in GameObject.s_All.ToArray())
                if (!go.m_Destroyed && go.m_Transform.m_Parent is null && !go.m_IsAsset && go.m_SceneHandle == handle)
                    go.DestroyTree();
            s_Scenes.Remove(handle);
            sceneUnloaded?.Invoke(new Scene(handle));
        }

        // Called by the PlayerLoop at the start of each frame: an async load reports 0.9 one frame, then loads
        // (when allowSceneActivation); LoadScene's loads happen at once.
        internal static void Update()
        {
            foreach (var p in s_Pending.ToArray())
            {
                if (p.frames == 0)
                {
                    p.op.progress = 0.9f;
                    p.frames = 1;
                }
                else if (p.op.allowSceneActivation) Finish(p);
            }
        }
    }
}
