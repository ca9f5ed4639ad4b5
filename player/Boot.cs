using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using ContentServer;
using UnityEngine;
using UnityEngine.SceneManagement;
using Zenject;
using Object = UnityEngine.Object;

/// <summary>
/// The engine's part at start-up, as Zenject's contexts do it in Unity: the project container from
/// ProjectInstaller when the first scene loads (NonLazy bindings made, IInitializables run), and for each
/// scene that is loaded (through SceneManager.SceneBuilder) a scene container under it with the scene's
/// installer and the scene's objects from SceneTable: their game components added while the objects are
/// inactive, their scene fields filled, injected, then woken (Awake, OnEnable) root by root in table order.
/// </summary>
public static class Boot
{
    public const string ProjectInstallerName = "PuzzleCafe.Installer.ProjectInstaller";

    private static readonly Assembly GameAssembly = Assembly.Load("Game");
    private static Dictionary<string, Type> _types;

    public static DiContainer Project { get; private set; }
    public static DiContainer Scene { get; private set; }
    public static LocalContentServer ContentServer { get; private set; }

    /// <summary>
    /// Loads the named scene now; the first call also starts the content server stand-in when
    /// CONTENT_SERVER_URL is not set, and points that variable at it.
    /// </summary>
    public static void Start(string sceneName)
    {
        if (SceneManager.SceneBuilder == null)
        {
            if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable(LocalContentServer.UrlVariable)))
            {
                ContentServer = LocalContentServer.Start(Path.Combine(Application.persistentDataPath, "content.json"));
                Environment.SetEnvironmentVariable(LocalContentServer.UrlVariable, ContentServer.Url);
            }
            SceneManager.SceneBuilder = BuildScene;
        }
        SceneManager.LoadScene(sceneName);
        SceneManager.FinishPendingLoads();
    }

    /// <summary>A type of the game or of the engine stand-in by full name; null (and a warning) when it is not in the build.</summary>
    public static Type FindType(string fullName)
    {
        if (_types == null)
        {
            _types = new Dictionary<string, Type>();
            foreach (Type type in GameAssembly.GetTypes().Concat(typeof(GameObject).Assembly.GetTypes()))
            {
                _types[type.FullName] = type;
            }
        }
        Type found;
        if (!_types.TryGetValue(fullName, out found))
        {
            Debug.LogWarning("[player] " + fullName + " is not in the build; left out");
            _types[fullName] = null;
        }
        return found;
    }

    private static void BootProject()
    {
        Project = new DiContainer();
        GameObject context = Project.DefaultParent.gameObject;
        Install(Project, context, ProjectInstallerName);
        Run(Project.ResolveRoots);
        context.AddComponent<ContextKernel>().Container = Project;
    }

    private static void BuildScene(string name)
    {
        SceneTable.SceneSpec spec;
        if (!SceneTable.Scenes.TryGetValue(name, out spec))
        {
            Debug.LogError("[player] no scene named " + name + " in the scene table");
            return;
        }
        // As in a loaded scene, the objects (with their engine components) are there, and found by name,
        // while the contexts install; the game components come after, so that none wakes before it is injected.
        var objects = new Dictionary<string, GameObject>();
        foreach (SceneTable.SceneObject o in spec.Objects)
        {
            int slash = o.Path.LastIndexOf('/');
            var go = new GameObject(o.Path.Substring(slash + 1));
            if (slash >= 0)
            {
                go.transform.SetParent(objects[o.Path.Substring(0, slash)].transform, false);
            }
            go.tag = o.Tag ?? go.tag;
            foreach (Type type in Types(o).Where(t => t.Assembly != GameAssembly))
            {
                go.AddComponent(type);
            }
            if (go.GetComponentInParent<Canvas>() != null)
            {
                go.AddComponent<RectTransform>();
            }
            objects[o.Path] = go;
        }
        if (Project == null)
        {
            BootProject();
        }
        var container = new DiContainer(Project);
        Scene = container;
        var context = new GameObject("SceneContext");
        context.SetActive(false);
        Install(container, context, spec.Installer);

        List<GameObject> roots = objects.Values.Where(g => g.transform.parent == null).ToList();
        roots.ForEach(g => g.SetActive(false));
        var linkable = roots.SelectMany(g => g.GetComponents<Component>()).Where(c => !(c is Transform)).ToList();
        foreach (SceneTable.SceneObject o in spec.Objects)
        {
            GameObject go = objects[o.Path];
            linkable.AddRange(Types(o).Where(t => t.Assembly == GameAssembly).Select(go.AddComponent));
            MonoBehaviour target = go.GetComponents<MonoBehaviour>().LastOrDefault(c => o.Click != null && c.GetType().GetMethod(o.Click) != null);
            if (target != null)
            {
                go.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(() => target.GetType().GetMethod(o.Click).Invoke(target, null));
            }
        }
        FillSceneFields(linkable);
        foreach (GameObject root in roots)
        {
            Run(() => container.InjectGameObject(root));
            root.SetActive(true);
        }
        Run(container.ResolveRoots);
        context.AddComponent<ContextKernel>().Container = container;
        context.SetActive(true);
    }

    private static IEnumerable<Type> Types(SceneTable.SceneObject o)
    {
        return o.Components.Select(FindType).Where(t => t != null);
    }

    /// <summary>Runs the context's MonoInstaller (by name; none when null or not in the build) into the container.</summary>
    private static void Install(DiContainer container, GameObject context, string installer)
    {
        Type type = installer == null ? null : FindType(installer);
        if (type != null)
        {
            Run(() => container.Install((IInstaller)context.AddComponent(type)));
        }
    }

    /// <summary>
    /// Fills the empty serialized fields of the scene's game components, and of the components made for
    /// them: a component field with the scene's component of that type (a game component, or an engine
    /// component of a root object such as the camera or a canvas), anything else with a blank placeholder.
    /// </summary>
    private static void FillSceneFields(List<Component> linkable)
    {
        var queue = new Queue<Component>(linkable.Where(c => c.GetType().Assembly == GameAssembly));
        var seen = new HashSet<Component>(linkable);
        while (queue.Count > 0 && seen.Count < 20000)
        {
            Component component = queue.Dequeue();
            for (Type t = component.GetType(); t != null && t.Assembly == GameAssembly; t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    bool serialized = !f.IsStatic && !f.IsInitOnly && !f.IsNotSerialized
                        && (f.IsPublic || f.GetCustomAttribute<SerializeField>() != null);
                    if (serialized && typeof(Component).IsAssignableFrom(f.FieldType) && (Object)f.GetValue(component) == null)
                    {
                        Component match = linkable.FirstOrDefault(c => c != component
                            && (f.FieldType.Assembly == GameAssembly ? f.FieldType.IsInstanceOfType(c) : f.FieldType == c.GetType()));
                        if (match != null)
                        {
                            f.SetValue(component, match);
                        }
                    }
                }
            }
            SceneObjects.FillPlaceholders(component);
            foreach (Component made in component.GetComponentsInChildren<Component>(true))
            {
                if (seen.Add(made) && made.GetType().Assembly == GameAssembly)
                {
                    linkable.Add(made);
                    queue.Enqueue(made);
                }
            }
        }
    }

    /// <summary>Runs a step of the start; an exception is logged, as the engine does, and the start goes on.</summary>
    private static void Run(Action step)
    {
        try
        {
            step();
        }
        catch (Exception e)
        {
            Debug.LogException(e is TargetInvocationException && e.InnerException != null ? e.InnerException : e);
        }
    }
}

/// <summary>The MonoBehaviour of a Zenject context: ticks its container each frame and disposes it with its scene.</summary>
public class ContextKernel : MonoBehaviour
{
    internal DiContainer Container;

    private void Update()
    {
        Container.Tick();
    }

    private void OnDestroy()
    {
        Container.Dispose();
    }
}
