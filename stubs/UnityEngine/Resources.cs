// Stand-in for the Unity engine's Resources, TextAsset, AssetBundle and their requests. Assets are files: Resources
// reads the folder src/Resources (env var UNITY_RESOURCES_PATH, else found by walking up from the program folder),
// an asset bundle reads src/AssetBundles/<bundle>/ (env var UNITY_ASSETBUNDLES_PATH). A text file (.json .txt
// .bytes .xml .csv) is a TextAsset, or a ScriptableObject (or a prefab's component) filled from its JSON; a missing text is null; art that
// is not here (Sprite, Texture, prefab GameObject or component, Material, AudioClip, ...) is a blank placeholder of
// that type with that name (a prefab's component with its serialized fields blank placeholders too). The start or a
// test may supply assets through Resources.AssetProvider.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly byte[] m_Bytes;
        public TextAsset() : this("") { }
        public TextAsset(string text) { m_Bytes = Encoding.UTF8.GetBytes(text ?? ""); }
        internal TextAsset(byte[] bytes, string name) { m_Bytes = bytes; m_Name = name; }
        public string text
        {
            get
            {
                int skip = m_Bytes.Length >= 3 && m_Bytes[0] == 0xEF && m_Bytes[1] == 0xBB && m_Bytes[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(m_Bytes, skip, m_Bytes.Length - skip);
            }
        }
        public byte[] bytes => m_Bytes;
        public override string ToString() => text;
    }

    public class ResourceRequest : AsyncOperation
    {
        internal Object m_Asset;
        public Object asset => m_Asset;
    }

    public static class Resources
    {
        static readonly string[] s_TextExt = { ".json", ".txt", ".bytes", ".xml", ".csv", ".html", ".htm", ".yaml", ".fnt" };
        static readonly Dictionary<string, Object> s_Cache = new Dictionary<string, Object>();
        static string s_Root;

        /// <summary>Stand-in hook: the start or a test may supply the asset for a path and type (null: look in the folder).</summary>
        public static Func<string, Type, Object> AssetProvider;

        internal static string Root
        {
            get
            {
                if (s_Root != null) return s_Root;
                string env = Environment.GetEnvironmentVariable("UNITY_RESOURCES_PATH");
                s_Root = !string.IsNullOrEmpty(env) ? env : FindUp(Path.Combine("src", "Resources")) ?? "";
                return s_Root;
            }
        }

        internal static string FindUp(string relative)
        {
            foreach (var start in new[] { AppContext.BaseDirectory, Directory.GetCurrentDirectory() })
                for (var d = new DirectoryInfo(start); d != null; d = d.Parent)
                {
                    string p = Path.Combine(d.FullName, relative);
                    if (Directory.Exists(p)) return p;
                }
            return null;
        }

        internal static bool IsText(string file) => s_TextExt.Contains(Path.GetExtension(file).ToLowerInvariant());

        // Builds the asset that a file (or no file) stands for.
        internal static Object Make(string file, string name, Type type)
        {
            bool text = file != null && IsText(file);
            if (type == typeof(TextAsset) || (type == typeof(Object) && text))
                return text ? new TextAsset(File.ReadAllBytes(file), name) : null;
            // An untyped load of art that is not here is taken for a prefab (what the code loads that way).
            if (type == typeof(Object)) return Placeholder(typeof(GameObject), name);
            if (typeof(ScriptableObject).IsAssignableFrom(type))
            {
                if (!text || type.IsAbstract) return null;
                var so = ScriptableObject.Create(type);
                so.name = name;
                JsonUtility.FromJsonOverwrite(File.ReadAllText(file), so);
                ScriptableObject.Enable(so);
                return so;
            }
            var o = Placeholder(type, name);
            // A JSON file standing for a prefab holds the serialized fields of its component.
            if (text && o is Component c) JsonUtility.FromJsonOverwrite(File.ReadAllText(file), c);
            return o;
        }

        /// <summary>A blank object of the given engine type (a prefab GameObject for GameObject and component types).</summary>
        public static Object Placeholder(Type type, string name)
        {
            if (type == typeof(Object) || type.IsAbstract || type.IsInterface) return null;
            if (type == typeof(GameObject)) return GameObject.CreateAsset(name);
            if (typeof(Component).IsAssignableFrom(type))
            {
                var go = GameObject.CreateAsset(name, type == typeof(RectTransform));
                var c = go.AddComponent(type);
                SceneObjects.FillPlaceholders(c);
                return c;
            }
            if (type == typeof(Texture2D)) return new Texture2D(4, 4) { name = name };
            if (type == typeof(Material)) return new Material((Shader)null) { name = name };
            if (type == typeof(Sprite)) return Sprite.Create(new Texture2D(4, 4) { name = name }, new Rect(0, 0, 4, 4), new Vector2(0.5f, 0.5f), 100f);
            if (typeof(ScriptableObject).IsAssignableFrom(type)) { var so = ScriptableObject.CreateInstance(type); so.name = name; return so; }
            var o = (Object)Activator.CreateInstance(type, true);
            o.name = name;
            return o;
        }

        static string FindFile(string dir, string path)
        {
            string full = Path.Combine(dir, path.Replace('\\', '/'));
            string folder = Path.GetDirectoryName(full), stem = Path.GetFileName(full);
            if (!Directory.Exists(folder)) return null;
            return Directory.GetFiles(folder).Where(f => !f.EndsWith(".meta"))
                .OrderBy(f => IsText(f) ? 0 : 1)
                .FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == stem || Path.GetFileName(f) == stem);
        }

        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));
        public static Object Load(string path) => Load(path, typeof(Object));
        public static Object Load(string path, Type type)
        {
            string key = type.FullName + "|" + path;
            if (s_Cache.TryGetValue(key, out var cached) && Object.Alive(cached)) return cached;
            Object o = AssetProvider?.Invoke(path, type);
            if (o is null)
            {
                string file = Root.Length > 0 ? FindFile(Root, path) : null;
                o = Make(file, Path.GetFileName(path), type);
            }
            if (o is GameObject g && !g.IsAsset) g.m_IsAsset = true;
            if (o is object) s_Cache[key] = o;
            return o;
        }

        public static T[] LoadAll<T>(string path) where T : Object => LoadAll(path, typeof(T)).Cast<T>().ToArray();
        public static Object[] LoadAll(string path, Type type)
        {
            string dir = Root.Length > 0 ? Path.Combine(Root, path) : null;
            if (dir == null || !Directory.Exists(dir))
            {
                var single = Root.Length > 0 ? FindFile(Root, path) : null;
                return single == null ? new Object[0] : new[] { Load(path, type) }.Where(x => x is object).ToArray();
            }
            return Directory.GetFiles(dir, "*", SearchOption.AllDirectories).Where(f => !f.EndsWith(".meta")).OrderBy(f => f, StringComparer.Ordinal)
                .Select(f => Path.Combine(path, Path.GetRelativePath(dir, Path.ChangeExtension(f, null))).Replace('\\', '/'))
                .Distinct().Select(p => Load(p, type)).Where(x => x is object).ToArray();
        }

        public static ResourceRequest LoadAsync<T>(string path) where T : Object => LoadAsync(path, typeof(T));
        public static ResourceRequest LoadAsync(string path, Type type)
        {
            var r = new ResourceRequest { m_Asset = Load(path, type) };
            r.Complete();
            return r;
        }

        public static void UnloadAsset(Object asset)
        {
            foreach (var k in s_Cache.Where(p => ReferenceEquals(p.Value, asset)).Select(p => p.Key).ToList()) s_Cache.Remove(k);
        }
        public static AsyncOperation UnloadUnusedAssets() { var op = new AsyncOperation(); op.Complete(); return op; }
        public static Object[] FindObjectsOfTypeAll(Type type) => Object.FindObjectsOfType(type, true);
    }

    public class AssetBundleCreateRequest : AsyncOperation
    {
        internal AssetBundle m_Bundle;
        public AssetBundle assetBundle => m_Bundle;
    }

    public class AssetBundle : Object
    {
        static readonly List<AssetBundle> s_Loaded = new List<AssetBundle>();
        static string s_Root;
        readonly string m_Dir;
        readonly Dictionary<string, Object> m_Cache = new Dictionary<string, Object>();

        AssetBundle(string dir, string name) { m_Dir = dir; m_Name = name; }

        internal static string Root
        {
            get
            {
                if (s_Root != null) return s_Root;
                string env = Environment.GetEnvironmentVariable("UNITY_ASSETBUNDLES_PATH");
                s_Root = !string.IsNullOrEmpty(env) ? env : Resources.FindUp(Path.Combine("src", "AssetBundles")) ?? "";
                return s_Root;
            }
        }

        // The bundle is the folder named after the file that the path names; a missing one is null, as in Unity.
        public static AssetBundle LoadFromFile(string path)
        {
            string name = Path.GetFileName(path ?? "");
            if (Root.Length > 0 && !Directory.Exists(Path.Combine(Root, name))) name = Path.GetFileNameWithoutExtension(name);
            if (s_Loaded.Any(b => b.m_Name == name))
            {
                Debug.LogError($"The AssetBundle '{path}' can't be loaded because another AssetBundle with the same files is already loaded.");
                return null;
            }
            string dir = Root.Length > 0 ? Path.Combine(Root, name) : null;
            if (dir == null || !Directory.Exists(dir))
            {
                Debug.LogError($"Unable to open archive file: {path}");
                return null;
            }
            var bundle = new AssetBundle(dir, name);
            s_Loaded.Add(bundle);
            return bundle;
        }
        public static AssetBundleCreateRequest LoadFromFileAsync(string path)
        {
            var r = new AssetBundleCreateRequest { m_Bundle = LoadFromFile(path) };
            r.Complete();
            return r;
        }
        public static IEnumerable<AssetBundle> GetAllLoadedAssetBundles() => s_Loaded.ToArray();

        string[] Files => Directory.GetFiles(m_Dir, "*", SearchOption.AllDirectories).Where(f => !f.EndsWith(".meta"))
            .OrderBy(f => Resources.IsText(f) ? 0 : 1).ThenBy(f => f, StringComparer.Ordinal).ToArray();

        public string[] GetAllAssetNames() => Files.Select(f => Path.GetRelativePath(m_Dir, f).Replace('\\', '/').ToLowerInvariant()).ToArray();

        public T LoadAsset<T>(string name) where T : Object => (T)LoadAsset(name, typeof(T));
        public Object LoadAsset(string name) => LoadAsset(name, typeof(Object));
        public Object LoadAsset(string name, Type type)
        {
            if (m_Destroyed) return null;
            string key = type.FullName + "|" + name;
            if (m_Cache.TryGetValue(key, out var c) && Alive(c)) return c;
            string stem = Path.GetFileNameWithoutExtension(name.Replace('\\', '/'));
            string file = Files.FirstOrDefault(f => string.Equals(Path.GetFileNameWithoutExtension(f), stem, StringComparison.OrdinalIgnoreCase));
            Object o = Resources.AssetProvider?.Invoke(m_Name + "/" + name, type) ?? Resources.Make(file, stem, type);
            if (o is object) m_Cache[key] = o;
            return o;
        }
        public T[] LoadAllAssets<T>() where T : Object => LoadAllAssets(typeof(T)).Cast<T>().ToArray();
        public Object[] LoadAllAssets() => LoadAllAssets(typeof(Object));
        public Object[] LoadAllAssets(Type type) =>
            m_Destroyed ? new Object[0] : Files.Select(f => LoadAsset(Path.GetFileNameWithoutExtension(f), type)).Where(x => x is object).ToArray();

        public void Unload(bool unloadAllLoadedObjects)
        {
            s_Loaded.Remove(this);
            if (unloadAllLoadedObjects) foreach (var o in m_Cache.Values) o.m_Destroyed = true;
            m_Cache.Clear();
            m_Destroyed = true;
        }
    }
}
