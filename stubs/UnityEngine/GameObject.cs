// Stand-in for the Unity engine's GameObject: a named, tagged object with a Transform and components; active flags
// (activeSelf / activeInHierarchy) whose changes send Awake/OnEnable/OnDisable; AddComponent, GetComponent(s)
// (also InChildren / InParent), Find by name or path; destroying sends OnDisable and OnDestroy.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal static readonly List<GameObject> s_All = new List<GameObject>();
        internal readonly List<Component> m_Components = new List<Component>();
        internal Transform m_Transform;
        internal bool m_ActiveSelf = true;
        internal bool m_IsAsset;
        internal int m_SceneHandle;

        /// <summary>
        /// Any string is accepted as a tag here, unlike Unity, whose setter throws for a tag not
        /// defined in the project's tag list.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        /// <summary>
        /// Any int is kept as the layer here, unlike Unity, which accepts only layers 0 to 31 and
        /// reports an error otherwise.
        /// </summary>
        public int layer { get; set; }
        public bool isStatic { get; set; }

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, false, false) { }
        public GameObject(string name, params Type[] components)
            : this(name, components != null && components.Contains(typeof(RectTransform)), false)
        {
            if (components == null) return;
            foreach (var t in components)
                if (t != typeof(Transform) && t != typeof(RectTransform)) AddComponent(t);
        }

        internal GameObject(string name, bool rectTransform, bool asset)
        {
            m_Name = name;
            m_IsAsset = asset;
            m_SceneHandle = asset ? 0 : SceneManager.s_ActiveHandle;
            var t = rectTransform ? new RectTransform() : new Transform();
            t.m_GameObject = this;
            m_Transform = t;
            m_Components.Add(t);
            s_All.Add(this);
        }

        /// <summary>Stand-in helper: a GameObject that is an asset (a prefab): it is in no scene and gets no messages.</summary>
        public static GameObject CreateAsset(string name, bool rectTransform = false) => new GameObject(name, rectTransform, true);

        internal bool IsAsset => m_Transform.root.m_GameObject.m_IsAsset;
        internal int RootSceneHandle => m_Transform.root.m_GameObject.m_SceneHandle;

        public GameObject gameObject => this;
        public Transform transform => m_Transform;
        public bool activeSelf => m_ActiveSelf;
        public bool active { get => activeInHierarchy; set => SetActive(value); }
        public bool activeInHierarchy
        {
            get
            {
                if (!m_ActiveSelf || m_Destroyed) return false;
                Transform p = m_Transform.m_Parent;
                return p is null || p.m_GameObject.activeInHierarchy;
            }
        }
        // Active and in a scene (not a prefab asset): what receives messages.
        internal bool IsLive => activeInHierarchy && !IsAsset;
        public Scene scene => IsAsset ? default : new Scene(RootSceneHandle);

        public void SetActive(bool value)
        {
            // A destroyed GameObject silently ignores SetActive in this stub, unlike Unity, which
            // throws MissingReferenceException when a destroyed object is used.
            if (m_ActiveSelf == value || m_Destroyed) return;
            bool was = IsLive;
            m_ActiveSelf = value;
            bool now = IsLive;
            if (!was && now) ActivateTree(this);
            else if (was && !now) DeactivateTree(this);
        }

        internal static void ActivateTree(GameObject go)
        {
            if (!go.IsLive) return;
            foreach (var c in go.m_Components.ToArray())
                if (c is MonoBehaviour mb && Alive(mb) && go.IsLive) mb.OnBecameActive();
            foreach (var child in go.m_Transform.m_Children.ToArray())
                if (child.m_GameObject.m_ActiveSelf) ActivateTree(child.m_GameObject);
        }

        internal static void DeactivateTree(GameObject go)
        {
            foreach (var c in go.m_Components.ToArray())
                if (c is MonoBehaviour mb && Alive(mb)) mb.OnBecameInactive();
                else if (c is Animator a) a.OnBecameInactive();
            foreach (var child in go.m_Transform.m_Children.ToArray())
                if (child.m_GameObject.m_ActiveSelf) DeactivateTree(child.m_GameObject);
        }

        /// <summary>
        /// This is a plain string comparison, so a tag that is not defined simply gives false,
        /// unlike Unity, which reports an undefined tag as an error.
        /// </summary>
        public bool CompareTag(string t) => tag == t;

        // --- components ---
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            if (type == typeof(RectTransform) || type == typeof(Transform))
            {
                if (type == typeof(RectTransform) && !(m_Transform is RectTransform)) ReplaceTransform();
                return m_Transform;
            }
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var req in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
                    if (req != null && !req.IsAbstract && GetComponent(req) == null) AddComponent(req);
            var c = (Component)Activator.CreateInstance(type, true);
            AttachComponent(c, true);
            return c;
        }

        void ReplaceTransform()
        {
            var old = m_Transform;
            var rt = new RectTransform { m_GameObject = this };
            old.CopyTo(rt);
            rt.m_Parent = old.m_Parent;
            if (old.m_Parent is object) old.m_Parent.m_Children[old.m_Parent.m_Children.IndexOf(old)] = rt;
            rt.m_Children.AddRange(old.m_Children);
            foreach (var ch in rt.m_Children) ch.m_Parent = rt;
            old.m_Children.Clear();
            old.m_Destroyed = true;
            m_Components[0] = rt;
            m_Transform = rt;
        }

        internal void AttachComponent(Component c, bool sendMessages)
        {
            c.m_GameObject = this;
            m_Components.Add(c);
            if (c is MonoBehaviour mb)
            {
                PlayerLoop.Register(mb);
                if (sendMessages && IsLive) mb.OnBecameActive();
            }
        }

        internal void RemoveComponent(Component c)
        {
            if (c is MonoBehaviour mb) mb.OnRemoved();
            m_Components.Remove(c);
            c.m_Destroyed = true;
        }

        internal void DestroyTree()
        {
            if (m_Destroyed) return;
            if (IsLive) DeactivateTree(this);
            DestroyTreeInner();
            m_Transform.DetachFromParent();
        }

        // As in the engine, a parent's components get OnDestroy while its children are still there.
        void DestroyTreeInner()
        {
            foreach (var c in m_Components.ToArray())
            {
                if (c is MonoBehaviour mb) mb.OnRemoved();
                c.m_Destroyed = true;
            }
            foreach (var child in m_Transform.m_Children.ToArray()) child.m_GameObject.DestroyTreeInner();
            m_Destroyed = true;
            s_All.Remove(this);
        }

        public Component GetComponent(Type type)
        {
            foreach (var c in m_Components)
                if (Alive(c) && type.IsInstanceOfType(c)) return c;
            return null;
        }
        public T GetComponent<T>()
        {
            foreach (var c in m_Components)
                if (Alive(c) && c is T t) return t;
            return default;
        }
        public Component GetComponent(string type)
        {
            foreach (var c in m_Components)
                if (Alive(c) && c.GetType().Name == type) return c;
            return null;
        }
        public bool TryGetComponent<T>(out T component) { component = GetComponent<T>(); return component != null; }
        public T[] GetComponents<T>() => m_Components.Where(Alive).OfType<T>().ToArray();
        public void GetComponents<T>(List<T> results) { results.Clear(); results.AddRange(GetComponents<T>()); }
        public Component[] GetComponents(Type type) => m_Components.Where(c => Alive(c) && type.IsInstanceOfType(c)).ToArray();

        internal IEnumerable<GameObject> Descendants(bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) yield break;
            yield return this;
            foreach (var ch in m_Transform.m_Children.ToArray())
                foreach (var d in ch.m_GameObject.Descendants(includeInactive)) yield return d;
        }
        IEnumerable<GameObject> Ancestors(bool includeInactive)
        {
            for (Transform t = m_Transform; t is object; t = t.m_Parent)
                if (includeInactive || t.m_GameObject.activeInHierarchy) yield return t.m_GameObject;
        }

        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive)
        {
            foreach (var go in Descendants(includeInactive))
            {
                var c = go.GetComponent<T>();
                if (c != null) return c;
            }
            return default;
        }
        public Component GetComponentInChildren(Type type) => GetComponentInChildren(type, false);
        public Component GetComponentInChildren(Type type, bool includeInactive) =>
            Descendants(includeInactive).Select(g => g.GetComponent(type)).FirstOrDefault(c => c is object);
        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) => Descendants(includeInactive).SelectMany(g => g.GetComponents<T>()).ToArray();
        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results) { results.Clear(); results.AddRange(GetComponentsInChildren<T>(includeInactive)); }
        public void GetComponentsInChildren<T>(List<T> results) => GetComponentsInChildren(false, results);
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) =>
            Descendants(includeInactive).SelectMany(g => g.GetComponents(type)).ToArray();
        public T GetComponentInParent<T>() => GetComponentInParent<T>(false);
        public T GetComponentInParent<T>(bool includeInactive)
        {
            foreach (var go in Ancestors(includeInactive))
            {
                var c = go.GetComponent<T>();
                if (c != null) return c;
            }
            return default;
        }
        public Component GetComponentInParent(Type type) => Ancestors(false).Select(g => g.GetComponent(type)).FirstOrDefault(c => c is object);
        public T[] GetComponentsInParent<T>(bool includeInactive = false) => Ancestors(includeInactive).SelectMany(g => g.GetComponents<T>()).ToArray();

        // --- find ---
        public static GameObject Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            bool rooted = name.StartsWith("/");
            string[] parts = name.TrimStart('/').Split('/');
            foreach (var go in s_All.ToArray())
            {
                if (!go.activeInHierarchy || go.IsAsset) continue;
                if (rooted && go.m_Transform.m_Parent is object) continue;
                if (go.m_Name != parts[parts.Length - 1]) continue;
                Transform t = go.m_Transform;
                bool ok = true;
                for (int i = parts.Length - 2; i >= 0 && ok; i--)
                {
                    t = t.m_Parent;
                    ok = t is object && t.m_GameObject.m_Name == parts[i];
                }
                if (ok && rooted && t.m_Parent is object) ok = false;
                if (ok) return go;
            }
            return null;
        }
    }

}
