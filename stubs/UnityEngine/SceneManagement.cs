// Stand-in for the Unity engine's scenes: Scene, SceneManager and AsyncOperation. Scenes are not files: the start
// sets SceneManager.SceneBuilder, which builds a scene's objects when it is loaded (with none, a scene loads empty).
// Loading a scene (Single) destroys the previous scenes' objects except DontDestroyOnLoad ones; LoadSceneAsync
// completes over the next frames of the PlayerLoop.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        internal Action<AsyncOperation> m_Completed;
        internal bool m_Done;
        public bool isDone => m_Done;
        public float progress { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
        public int priority { get; set; }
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
    public enum UnloadSceneOptions { None, UnloadAllEmbeddedSceneObjects }

    public struct LoadSceneParameters
    {
        public LoadSceneMode loadSceneMode;
        public LoadSceneParameters(LoadSceneMode mode) { loadSceneMode = mode; }
    }

    public struct Scene : IEquatable<Scene>
    {
        internal int m_Handle;
        internal Scene(int handle) { m_Handle = handle; }
        public int handle => m_Handle;
        SceneManager.SceneInfo Info => SceneManager.Info(m_Handle);
        public string name => Info?.name;
        public string path => Info == null ? null : "Assets/Scenes/" + Info.name + ".unity";
        public int buildIndex => Info?.buildIndex ?? -1;
        public bool isLoaded => Info != null && Info.loaded;
        public bool IsValid() => Info != null;
        public int rootCount => GetRootGameObjects().Length;
        public GameObject[] GetRootGameObjects()
        {
            int h = m_Handle;
            return GameObject.s_All.Where(g => !g.m_Destroyed && g.m_Transform.m_Parent is null && !g.m_IsAsset && g.m_SceneHandle == h).ToArray();
        }
        public void GetRootGameObjects(List<GameObject> list) { list.Clear(); list.AddRange(GetRootGameObjects()); }
        public static bool operator ==(Scene a, Scene b) => a.m_Handle == b.m_Handle;
        public static bool operator !=(Scene a, Scene b) => a.m_Handle != b.m_Handle;
        public bool Equals(Scene o) => m_Handle == o.m_Handle;
        public override bool Equals(object o) => o is Scene s && Equals(s);
        public override int GetHashCode() => m_Handle;
    }

    public static class SceneManager
    {
        internal class SceneInfo { public string name; public int handle, buildIndex; public bool loaded; }

        static readonly List<SceneInfo> s_Scenes = new List<SceneInfo>();
        static readonly List<(AsyncOperation op, string name, LoadSceneMode mode, int frames, SceneInfo unload)> s_Pending =
            new List<(AsyncOperation, string, LoadSceneMode, int, SceneInfo)>();
        static int s_NextHandle = 2;
        internal static int s_ActiveHandle = 1;
        internal const int DontDestroyHandle = -1;

        /// <summary>Stand-in hook: the start sets it to build the objects of the named scene (called with the new scene active).</summary>
        public static Action<string> SceneBuilder;
        /// <summary>Stand-in: the scene names in build order (for buildIndex and LoadScene(int)).</summary>
        public static List<string> BuildScenes = new List<string>();

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static event UnityAction<Scene> sceneUnloaded;
        public static event UnityAction<Scene, Scene> activeSceneChanged;

        static SceneManager()
        {
            s_Scenes.Add(new SceneInfo { name = "Untitled", handle = 1, buildIndex = -1, loaded = true });
        }

        internal static SceneInfo Info(int handle) => s_Scenes.FirstOrDefault(s => s.handle == handle);

        public static int sceneCount => s_Scenes.Count(s => s.loaded);
        public static int sceneCountInBuildSettings => BuildScenes.Count;
        public static Scene GetActiveScene() => new Scene(s_ActiveHandle);
        public static bool SetActiveScene(Scene scene)
        {
            if (!scene.isLoaded) return false;
            Scene old = GetActiveScene();
            s_ActiveHandle = scene.handle;
            activeSceneChanged?.Invoke(old, scene);
            return true;
        }
        public static Scene GetSceneAt(int index) => new Scene(s_Scenes.Where(s => s.loaded).ElementAt(index).handle);
        public static Scene GetSceneByName(string name) => new Scene(s_Scenes.FirstOrDefault(s => s.loaded && s.name == name)?.handle ?? 0);
        public static Scene GetSceneByBuildIndex(int index) => new Scene(s_Scenes.FirstOrDefault(s => s.loaded && s.buildIndex == index)?.handle ?? 0);

        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);
        public static void LoadScene(int sceneBuildIndex) => LoadScene(NameOf(sceneBuildIndex), LoadSceneMode.Single);
        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode) => LoadScene(NameOf(sceneBuildIndex), mode);
        public static Scene LoadScene(string sceneName, LoadSceneParameters p) { LoadScene(sceneName, p.loadSceneMode); return GetSceneByName(sceneName); }
        // As in Unity, LoadScene does not load at once: the scene loads at the start of the next frame.
        public static void LoadScene(string sceneName, LoadSceneMode mode) => s_Pending.Add((new AsyncOperation(), sceneName, mode, 1, null));

        /// <summary>Stand-in: loads the scenes that LoadScene/LoadSceneAsync queued, now (the start calls it outside the loop).</summary>
        public static void FinishPendingLoads()
        {
            while (s_Pending.Count > 0)
            {
                var p = s_Pending[0];
                s_Pending.RemoveAt(0);
                if (p.name != null) DoLoad(p.name, p.mode);
                else if (p.unload != null && p.unload.loaded) Unload(p.unload);
                p.op.Complete();
            }
        }

        public static AsyncOperation LoadSceneAsync(string sceneName) => LoadSceneAsync(sceneName, LoadSceneMode.Single);
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) => LoadSceneAsync(NameOf(sceneBuildIndex), LoadSceneMode.Single);
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode) => LoadSceneAsync(NameOf(sceneBuildIndex), mode);
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneParameters p) => LoadSceneAsync(sceneName, p.loadSceneMode);
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            var op = new AsyncOperation();
            s_Pending.Add((op, sceneName, mode, 0, null));
            return op;
        }

        public static AsyncOperation UnloadSceneAsync(string sceneName) => UnloadSceneAsync(GetSceneByName(sceneName));
        public static AsyncOperation UnloadSceneAsync(int sceneBuildIndex) => UnloadSceneAsync(GetSceneByBuildIndex(sceneBuildIndex));
        public static AsyncOperation UnloadSceneAsync(Scene scene)
        {
            var op = new AsyncOperation();
            s_Pending.Add((op, null, LoadSceneMode.Additive, 0, Info(scene.handle)));
            return op;
        }
        public static AsyncOperation UnloadSceneAsync(Scene scene, UnloadSceneOptions options) => UnloadSceneAsync(scene);
        public static bool UnloadScene(string sceneName) { var i = Info(GetSceneByName(sceneName).handle); if (i == null) return false; Unload(i); return true; }

        static string NameOf(int index) => index >= 0 && index < BuildScenes.Count ? BuildScenes[index] : "Scene" + index;

        static void DoLoad(string name, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
                foreach (var s in s_Scenes.Where(s => s.loaded).ToArray()) Unload(s);
            var info = new SceneInfo { name = name, handle = s_NextHandle++, buildIndex = BuildScenes.IndexOf(name), loaded = true };
            s_Scenes.Add(info);
            int previous = s_ActiveHandle;
            s_ActiveHandle = info.handle;
            Time.MarkLevelLoad();
            SceneBuilder?.Invoke(name);
            if (mode == LoadSceneMode.Additive && Info(previous) != null) s_ActiveHandle = previous;
            else activeSceneChanged?.Invoke(new Scene(previous), new Scene(info.handle));
            sceneLoaded?.Invoke(new Scene(info.handle), mode);
        }

        static void Unload(SceneInfo s)
        {
            foreach (var go in GameObject.s_All.ToArray())
                if (!go.m_Destroyed && go.m_Transform.m_Parent is null && !go.m_IsAsset && go.m_SceneHandle == s.handle)
                    go.DestroyTree();
            s.loaded = false;
            s_Scenes.Remove(s);
            if (s_ActiveHandle == s.handle)
                s_ActiveHandle = s_Scenes.FirstOrDefault(x => x.loaded)?.handle ?? s_ActiveHandle;
            sceneUnloaded?.Invoke(new Scene(s.handle));
        }

        // Called by the PlayerLoop once a frame: pending async loads progress over two frames, then load.
        // Zeroth pass: scenes that LoadScene asked for in the previous frame.
        internal static void Update()
        {
            foreach (var p in s_Pending.ToArray())
            {
                int i = s_Pending.IndexOf(p);
                if (p.frames == 0)
                {
                    p.op.progress = 0.9f;
                    s_Pending[i] = (p.op, p.name, p.mode, 1, p.unload);
                    continue;
                }
                if (p.name != null && !p.op.allowSceneActivation) continue;
                s_Pending.RemoveAt(i);
                if (p.name != null) DoLoad(p.name, p.mode);
                else if (p.unload != null && p.unload.loaded) Unload(p.unload);
                p.op.Complete();
            }
        }
    }
}
