using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using ContentServer;
using FluxServer;
using Newtonsoft.Json;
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
    private static readonly Assembly GameAssembly = typeof(PuzzleCafe.Installer.ProjectInstaller).Assembly;
    private static Dictionary<string, Type> _prefabComponents;
    private static readonly Regex ListenerName = new Regex(@"^(On)?(\w*Button)Click(ed)?$");

    /// <summary>The game's components by name (any case), for prefabs named after the component they hold.</summary>
    private static Dictionary<string, Type> PrefabComponents
    {
        get
        {
            return _prefabComponents = _prefabComponents ?? GameAssembly.GetTypes()
                .Where(t => typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && !t.IsGenericTypeDefinition)
                .GroupBy(t => t.Name.ToLowerInvariant()).Where(g => g.Count() == 1)
                .ToDictionary(g => g.Key, g => g.First(), StringComparer.OrdinalIgnoreCase);
        }
    }

    public static DiContainer Project { get; private set; }
    public static DiContainer Scene { get; private set; }
    public static LocalContentServer ContentServer { get; private set; }

    /// <summary>Set (to anything), it keeps the game's backend stand-in off, so the game runs offline.</summary>
    public const string BackendOffVariable = "FLUX_BACKEND_OFF";

    /// <summary>
    /// Loads the named scene now; the first call also starts the content server stand-in when
    /// CONTENT_SERVER_URL is not set, and points that variable at it. The game's backend stand-in is
    /// started first when it is not running, unless FLUX_BACKEND_OFF is set.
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
            Resources.AssetProvider = Resources.AssetProvider ?? Prefab;
        }
        if (FluxBackend.Current == null && string.IsNullOrEmpty(Environment.GetEnvironmentVariable(BackendOffVariable)))
        {
            StartBackend();
        }
        SceneManager.LoadScene(sceneName);
        SceneManager.FinishPendingLoads();
    }

    /// <summary>What an operator puts on a new server (Resources/FluxOperator): its settings, and how long the first tournament runs.</summary>
    private class OperatorData
    {
        public Dictionary<string, string> Settings;
        public int TournamentDays;
    }

    /// <summary>
    /// Starts the backend stand-in with its store in the persistent data folder; a new store gets the operator's
    /// data: the shop catalogue (Resources/Packages), the settings, and a tournament event that runs from now.
    /// </summary>
    private static void StartBackend()
    {
        string store = Path.Combine(Application.persistentDataPath, "flux.json");
        bool fresh = !File.Exists(store);
        FluxBackend backend = FluxBackend.Start(store);
        if (fresh)
        {
            var operatorData = JsonConvert.DeserializeObject<OperatorData>(Resources.Load<TextAsset>("FluxOperator").text);
            backend.SetPackages(Resources.Load<TextAsset>("Packages").text);
            foreach (KeyValuePair<string, string> setting in operatorData.Settings)
            {
                backend.SetSetting(setting.Key, setting.Value);
            }
            backend.CreateEvent(FluxBackend.Now(), FluxBackend.Now() + operatorData.TournamentDays * 24 * 3600L);
        }
    }

    /// <summary>
    /// A prefab resource in a folder of SceneTable.Prefabs holds the components that the table names; one loaded as a
    /// game component, or named after one (Prefabs/Popups/SettingsPopup, ...), holds that component (with the values
    /// of its JSON file when there is one); their serialized fields blank placeholders, as the project's prefab would.
    /// An asset of SceneTable.Assets is made by it. Null for any other asset.
    /// </summary>
    private static Object Prefab(string path, Type type)
    {
        Type component;
        Type[] components;
        Func<Object> make;
        if (SceneTable.Assets.TryGetValue(path, out make))
        {
            return make();
        }
        string name = Path.GetFileName(path);
        bool prefab = type == typeof(GameObject) || type == typeof(Object);
        bool ui = path.Contains("UI") || path.Contains("Popups/");
        if ((SceneTable.Prefabs.TryGetValue(path, out components) || SceneTable.Prefabs.TryGetValue(Path.GetDirectoryName(path) ?? "", out components))
            && (prefab || components.Contains(type)))
        {
            GameObject asset = GameObject.CreateAsset(name, ui);
            List<Component> made = components.Select(t => asset.GetComponent(t) ?? asset.AddComponent(t)).ToList();
            FillSceneFields(made);
            TextAsset values = Resources.Load<TextAsset>(path);
            if (values != null)
            {
                JsonUtility.FromJsonOverwrite(values.text, made.First(c => c.GetType().Assembly == GameAssembly));
            }
            Action<Component> folderLayout;
            if (SceneTable.PrefabLayouts.TryGetValue(made.First(c => c.GetType().Assembly == GameAssembly).GetType(), out folderLayout))
            {
                folderLayout(made.First(c => c.GetType().Assembly == GameAssembly));
            }
            return prefab ? asset : asset.GetComponent(type);
        }
        if (prefab && Path.GetDirectoryName(path) == "Prefabs/Rooms")
        {
            return AreaPrefab(name);
        }
        if (prefab && Path.GetDirectoryName(path) == "Prefabs/Rooms/Locators")
        {
            return LocatorPrefab(name);
        }
        if (!prefab && type.Assembly == GameAssembly && typeof(Component).IsAssignableFrom(type) && !type.IsAbstract)
        {
            component = type;
        }
        else if (!prefab || !PrefabComponents.TryGetValue(name, out component))
        {
            return null;
        }
        GameObject held = PrefabHolding(component, name, ui);
        Component main = held.GetComponentInChildren(component, true);
        TextAsset json = Resources.Load<TextAsset>(path);
        if (json != null)
        {
            // A JSON file standing for the prefab holds the serialized fields of its component.
            JsonUtility.FromJsonOverwrite(json.text, main);
        }
        return prefab ? (Object)held : main;
    }

    /// <summary>
    /// An area's prefab (Prefabs/Rooms/Cafe_processed), made from the game's area, item, skin and seat data as the
    /// project's processed prefab was: the area, and for each of its items an object named after the item's template
    /// (at its place, see ItemPosition) with its visual controller and its looks under it: the base (shown), two repair
    /// stages and, for a skinnable item, one look per skin of its group (hidden until the story shows them); wired by
    /// the items' own edit-time PreProcess. A table of the area's seat data (SeatItemsCollection) holds its chair's
    /// seats, and the area its tables. Injected when made (as by Zenject's auto-injecter on the prefab).
    /// </summary>
    private static GameObject AreaPrefab(string name)
    {
        AreaData data = Scene.Resolve<AreaDataManager>().GetAreaByTemplateName(name.Substring(0, name.LastIndexOf('_')));
        GameObject asset = GameObject.CreateAsset(name);
        asset.AddComponent<AutoInjecter>();
        var area = asset.AddComponent<MapAreaComponent>();
        area.AreaNo = data.areaNo;
        area.Tables = new List<Table>();
        List<TableData> seats = Seats(data.areaNo);
        var items = new List<MapItemBase>();
        foreach (ItemData item in Scene.Resolve<ItemDataManager>().GetAllItems().Where(i => i.areaNo == data.areaNo))
        {
            bool chair = seats.Any(s => s.ChairTemplateName == item.templateName);
            bool table = seats.Any(s => s.TableTemplateName == item.templateName);
            GameObject itemObject = Part(asset.transform, item.templateName, ItemPosition(item), typeof(MapItemBase));
            Transform visual = Part(itemObject.transform, "Visual", Vector3.zero, typeof(MapItemVisualController)).transform;
            var looks = new List<GameObject> { Part(visual, "Base", Vector3.zero, typeof(MapItemBaseVisualController)) };
            Transform repair = Part(visual, "Repair", Vector3.zero, typeof(MapItemRepairController)).transform;
            looks.Add(Part(repair, "Stage1", Vector3.zero, typeof(MapItemRepairComponent)));
            looks.Add(Part(repair, "Stage2", Vector3.zero, typeof(MapItemRepairComponent)));
            SkinGroup skins = item.skinnable ? Scene.Resolve<SkinInfoManager>().GetSkinGroup(item.id) : null;
            if (skins != null)
            {
                Transform skin = Part(visual, "Skin", Vector3.zero, typeof(MapItemSkinController)).transform;
                looks.AddRange(skins.skinList.Select(s => Part(skin, "Skin" + (s.index + 1), Vector3.zero, typeof(MapItemSkinComponent))));
            }
            foreach (GameObject look in looks)
            {
                Look(look.transform, chair, table);
                look.SetActive(look.name == "Base");
            }
            foreach (ItemVisualBase look in itemObject.GetComponentsInChildren<ItemVisualBase>(true))
            {
                look.PreProcess();
            }
            items.Add(itemObject.GetComponent<MapItemBase>());
            items.Last().PreProcess();
        }
        foreach (TableData seat in seats)
        {
            var table = items.First(i => i.name == seat.TableTemplateName).gameObject.AddComponent<Table>();
            table.ChairGroup = items.First(i => i.name == seat.ChairTemplateName).gameObject.AddComponent<ChairGroup>();
            area.Tables.Add(table);
        }
        SetField(area, "_items", items);
        SetField(area, "_itemNames", items.Select(i => i.name).ToList());
        area.OnAfterDeserialize();
        return asset;
    }

    /// <summary>How far a chair's seats are from the middle of its table, either side.</summary>
    private const float SeatOffset = 1.2f;

    /// <summary>
    /// An item's look: a blank sprite visual with a collider, or for a chair one per seat (either side of its table), each
    /// with the locator group that a customer reserves: where to stand before sitting, and the seat; a table's look has a
    /// dish locator beside each seat.
    /// </summary>
    private static void Look(Transform look, bool chair, bool table)
    {
        foreach (float x in chair ? new[] { 0f, 2f * SeatOffset } : new[] { 0f })
        {
            Transform visual = Part(look, chair ? "Seat" + (x > 0f ? 2 : 1) : "Look", new Vector3(x, 0f, 0f), typeof(SpriteItemVisual)).transform;
            Part(visual, "Sprite", Vector3.zero, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>().sprite = (Sprite)Resources.Placeholder(typeof(Sprite), look.name);
            Part(visual, "Collider", Vector3.zero, typeof(BoxCollider));
            if (chair)
            {
                Transform group = Part(visual, "SitLocators", Vector3.zero, typeof(MapLocatorGroupComponent)).transform;
                Part(group, "PreSit", new Vector3(0f, 0f, -1.5f), typeof(ItemPreSitMapLocator));
                Part(group, "Sit", Vector3.zero, typeof(ItemSitMapLocator));
            }
            foreach (float side in table ? new[] { -1f, 1f } : new float[0])
            {
                GameObject dish = Part(visual, side < 0f ? "Dish1" : "Dish2", new Vector3(side * (SeatOffset - 0.8f), 0f, 0f), typeof(BoxCollider), typeof(SpriteRenderer), typeof(ItemDishLocator));
                dish.GetComponent<BoxCollider>().size = 0.3f * Vector3.one;
            }
        }
    }

    /// <summary>
    /// An area's locators (Prefabs/Rooms/Locators/Cafe_processed_Locators): the cutscene locators (the Door, and one in front
    /// of each item, named after it) and the spawn points, where customers come in and go out.
    /// </summary>
    private static GameObject LocatorPrefab(string name)
    {
        AreaData data = Scene.Resolve<AreaDataManager>().GetAreaByTemplateName(name.Substring(0, name.IndexOf('_')));
        GameObject asset = GameObject.CreateAsset(name);
        Vector3 start = new Vector3(16f * (data.areaNo - 1), 0f, 0f);
        Transform cutscene = Part(asset.transform, "CutsceneLocators", Vector3.zero).transform;
        Part(cutscene, "Door", start + new Vector3(-8f, 0f, 3f), typeof(MapLocator));
        foreach (ItemData item in Scene.Resolve<ItemDataManager>().GetAllItems().Where(i => i.areaNo == data.areaNo))
        {
            Part(cutscene, item.templateName, ItemPosition(item) + new Vector3(0f, 0f, -2f), typeof(MapLocator));
        }
        Transform spawns = Part(asset.transform, LocatorTypeDefinitions.LocatorGroupTypes.AISpawnLocators.ToString(), Vector3.zero).transform;
        foreach (float x in new[] { -8f, 8f })
        {
            Transform spawn = Part(spawns, x < 0f ? "Spawn1" : "Spawn2", start + new Vector3(x, 0f, 1f), typeof(MapLocatorGroupComponent)).transform;
            Part(spawn, "Point", Vector3.zero, typeof(MapLocator));
        }
        asset.AddComponent<MapAreaLocatorController>();
        return asset;
    }

    /// <summary>The tables of an area and their chairs (by template name), as the project's seat data holds them.</summary>
    private static List<TableData> Seats(int areaNo)
    {
        SeatItemsCollection seats = Resources.Load<SeatItemsCollection>("SeatItemsCollection");
        return seats == null ? new List<TableData>() : seats.GetTableDataOf(areaNo);
    }

    /// <summary>
    /// Where an item stands (no art, so only apart from the others, five units in front of the camera): an area's items in
    /// a row four units apart, the areas' rows side by side; a chair of the seat data at its table, its first seat on the
    /// table's left.
    /// </summary>
    private static Vector3 ItemPosition(ItemData item)
    {
        ItemDataManager manager = Scene.Resolve<ItemDataManager>();
        List<TableData> seats = Seats(item.areaNo);
        TableData seat = seats.FirstOrDefault(s => s.ChairTemplateName == item.templateName);
        if (seat != null)
        {
            return ItemPosition(manager.GetItemByTemplateName(seat.TableTemplateName, item.areaNo)) + Vector3.left * SeatOffset;
        }
        List<ItemData> row = manager.GetAllItems().Where(i => i.areaNo == item.areaNo && seats.All(s => s.ChairTemplateName != i.templateName)).ToList();
        return new Vector3(16f * (item.areaNo - 1) + 4f * row.IndexOf(item) - 2f * (row.Count - 1), 0f, 5f);
    }

    /// <summary>A part of a prefab: a child at the local position, its components added (not woken: the prefab is an asset).</summary>
    private static GameObject Part(Transform parent, string name, Vector3 position, params Type[] components)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent, false);
        go.transform.localPosition = position;
        foreach (Type component in components)
        {
            go.AddComponent(component);
        }
        return go;
    }

    private static void SetField(object target, string field, object value)
    {
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
    }

    /// <summary>
    /// A blank prefab that holds the component (a UI object when it is one or the component shows UI), its serialized fields blank
    /// placeholders, injected when made (by the container that makes it, else by its auto-injecter).
    /// </summary>
    private static GameObject PrefabHolding(Type component, string name, bool ui = false)
    {
        for (Type t = component; t != null && t.Assembly == GameAssembly; t = t.BaseType)
        {
            ui |= t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .Any(f => f.FieldType == typeof(RectTransform) || f.FieldType.Namespace == "UnityEngine.UI" || f.FieldType.Namespace == "TMPro");
        }
        GameObject asset;
        if (Building.TryGetValue(component, out asset))
        {
            // A prefab that (through its placeholders) names a prefab of its own type refers to the one being made.
            return asset;
        }
        asset = GameObject.CreateAsset(name, ui);
        Building[component] = asset;
        asset.AddComponent<AutoInjecter>();
        GameObject holder = asset;
        Type[] root;
        if (SceneTable.PrefabRoots.TryGetValue(component, out root))
        {
            foreach (Type engine in root)
            {
                asset.AddComponent(engine);
            }
            holder = new GameObject(component.Name, typeof(RectTransform));
            holder.transform.SetParent(asset.transform, false);
        }
        var made = new List<Component> { holder.AddComponent(component) };
        (string Field, Type[] Items) list;
        if (SceneTable.PrefabLists.TryGetValue(component, out list))
        {
            FieldInfo field = component.GetField(list.Field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            var items = (IList)Activator.CreateInstance(field.FieldType);
            for (int i = 0; i < list.Items.Length; i++)
            {
                Type item = list.Items[i];
                string childName = list.Items.Count(t => t == item) > 1 ? item.Name + (i + 1) : item.Name;
                var child = new GameObject(childName, ui ? typeof(RectTransform) : typeof(Transform));
                child.transform.SetParent(asset.transform, false);
                made.Add(child.AddComponent(item));
                items.Add(made.Last());
            }
            field.SetValue(made[0], items);
        }
        FillSceneFields(made);
        Building.Remove(component);
        Action<Component> layout;
        if (SceneTable.PrefabLayouts.TryGetValue(component, out layout))
        {
            layout(made[0]);
        }
        AddButtonListeners(asset);
        return asset;
    }

    private static readonly Dictionary<Type, GameObject> Building = new Dictionary<Type, GameObject>();

    /// <summary>
    /// Runs the player loop, as the game's loading screen stays up before its first scene, until the project's
    /// managers are ready (at most a minute of game time); a manager that is still not ready is logged.
    /// </summary>
    private static void WaitForProjectManagers()
    {
        List<FluxCore.IManager> managers = Object.FindObjectsOfType<MonoBehaviour>().OfType<FluxCore.IManager>().ToList();
        for (int frame = 0; frame < 3600 && managers.Any(m => !m.IsReady()); frame++)
        {
            PlayerLoop.Step(1f / 60f);
        }
        foreach (FluxCore.IManager manager in managers.Where(m => !m.IsReady()))
        {
            Debug.LogWarning("[player] " + manager.GetType().Name + " is not ready after the loading screen");
        }
    }

    /// <summary>
    /// The listeners that a prefab's buttons hold (set in the editor, so not in the code): a public method
    /// [On]NameButtonClick[ed] of a component with no field NameButton is called by its button (or its object) field of that
    /// name in another case (button), else by a new button NameButton under it.
    /// </summary>
    private static void AddButtonListeners(GameObject asset)
    {
        foreach (MonoBehaviour behaviour in asset.GetComponentsInChildren<MonoBehaviour>(true).Where(b => b.GetType().Assembly == GameAssembly).ToList())
        {
            foreach (MethodInfo method in behaviour.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public))
            {
                Match name = ListenerName.Match(method.Name);
                string button = name.Groups[2].Value;
                const BindingFlags fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
                if (!name.Success || method.GetParameters().Length > 0 || behaviour.transform.Find(button) != null
                    || behaviour.GetType().GetField(button, fields) != null)
                {
                    continue;
                }
                // The component's button (or its object) field of that name in another case (button for OnButtonClick), else a new button.
                object held = behaviour.GetType().GetField(button, fields | BindingFlags.IgnoreCase)?.GetValue(behaviour);
                GameObject go = (held as UnityEngine.UI.Button)?.gameObject ?? held as GameObject;
                if (go == null)
                {
                    go = new GameObject(button, typeof(RectTransform));
                    go.transform.SetParent(behaviour.transform, false);
                }
                if (go.GetComponent<UnityEngine.UI.Button>() == null)
                {
                    go.AddComponent<UnityEngine.UI.Button>();
                }
                go.AddComponent<ButtonListener>();
                go.GetComponent<ButtonListener>().Target = behaviour;
                go.GetComponent<ButtonListener>().Method = method.Name;
            }
        }
    }

    private static void BootProject()
    {
        Project = new DiContainer();
        GameObject context = Project.DefaultParent.gameObject;
        Install(Project, context, typeof(PuzzleCafe.Installer.ProjectInstaller));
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
            foreach (Type type in o.Components.Where(t => t.Assembly != GameAssembly))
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
            WaitForProjectManagers();
        }
        var container = new DiContainer(Project);
        Scene = container;
        var context = new GameObject("SceneContext");
        context.SetActive(false);
        Install(container, context, spec.Installer);

        List<GameObject> roots = objects.Values.Where(g => g.transform.parent == null).ToList();
        roots.ForEach(g => g.SetActive(false));
        var linkable = objects.Values.SelectMany(g => g.GetComponents<Component>()).Where(c => !(c is Transform)).ToList();
        foreach (SceneTable.SceneObject o in spec.Objects)
        {
            GameObject go = objects[o.Path];
            linkable.AddRange(o.Components.Where(t => t.Assembly == GameAssembly).Select(go.AddComponent));
            // The button's own component with the method, else the scene's component of its click target type.
            MonoBehaviour target = go.GetComponents<MonoBehaviour>().LastOrDefault(c => o.Click != null && c.GetType().GetMethod(o.Click) != null)
                ?? linkable.OfType<MonoBehaviour>().LastOrDefault(c => c.GetType() == o.ClickTarget);
            if (target != null)
            {
                go.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(() => target.GetType().GetMethod(o.Click).Invoke(target, null));
            }
        }
        foreach (SceneTable.SceneObject o in spec.Objects.Where(o => o.Bind != null))
        {
            o.Bind(container, objects[o.Path]);
        }
        FillSceneFields(linkable);
        foreach (SceneTable.SceneObject o in spec.Objects.Where(o => o.Values != null))
        {
            foreach (string value in o.Values)
            {
                Run(() => SetValue(objects[o.Path], value, roots));
            }
        }
        foreach (SceneTable.SceneObject o in spec.Objects.Where(o => o.Setup != null))
        {
            o.Setup(objects[o.Path]);
        }
        foreach (SceneTable.SceneObject o in spec.Objects.Where(o => o.Inactive))
        {
            objects[o.Path].SetActive(false);
        }
        foreach (GameObject root in roots)
        {
            Run(() => container.InjectGameObject(root));
            // A root that the scene holds inactive (its prefabs) stays so.
            root.SetActive(!spec.Objects.Any(o => o.Inactive && o.Path == root.name));
        }
        Run(container.ResolveRoots);
        context.AddComponent<ContextKernel>().Container = container;
        context.SetActive(true);
    }

    /// <summary>Runs the context's MonoInstaller (none when null) into the container.</summary>
    private static void Install(DiContainer container, GameObject context, Type installer)
    {
        if (installer != null)
        {
            Run(() => container.Install((IInstaller)context.AddComponent(installer)));
        }
    }

    /// <summary>
    /// Fills the empty serialized fields of the scene's game components, and of the components made for
    /// them: a component field with the scene's component of that type (a game component, or an engine
    /// component of a root object such as the camera or a canvas, or of an object named after the field), anything else (and an empty list of art) with
    /// a blank placeholder.
    /// </summary>
    private static void FillSceneFields(List<Component> linkable)
    {
        var queue = new Queue<Component>(linkable.Where(c => c.GetType().Assembly == GameAssembly));
        var seen = new HashSet<Component>(linkable);
        while (queue.Count > 0 && seen.Count < 20000)
        {
            Component component = queue.Dequeue();
            Type[] beside;
            if (SceneTable.Beside.TryGetValue(component.GetType(), out beside))
            {
                foreach (Type engine in beside.Where(b => component.GetComponent(b) == null))
                {
                    component.gameObject.AddComponent(engine);
                }
            }
            for (Type t = component.GetType(); t != null && t.Assembly == GameAssembly; t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    bool serialized = !f.IsStatic && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false)
                        && (f.IsPublic || f.GetCustomAttribute<SerializeField>() != null);
                    if (serialized && typeof(Component).IsAssignableFrom(f.FieldType) && f.FieldType.IsAbstract && f.FieldType.Assembly != GameAssembly
                        && (Object)f.GetValue(component) == null)
                    {
                        // An engine component of an abstract type (LayoutGroup, TMP_Text, ...) is one of its kinds.
                        Type kind = f.FieldType.Assembly.GetTypes().Where(k => f.FieldType.IsAssignableFrom(k) && !k.IsAbstract).OrderBy(k => k.Name).FirstOrDefault();
                        if (kind != null)
                        {
                            var holder = new GameObject(f.Name, component.transform is RectTransform ? typeof(RectTransform) : typeof(Transform));
                            holder.transform.SetParent(component.transform, false);
                            f.SetValue(component, holder.AddComponent(kind));
                        }
                    }
                    if (serialized && typeof(Component).IsAssignableFrom(f.FieldType) && f.FieldType.Assembly == GameAssembly
                        && !f.FieldType.IsAbstract && f.Name.EndsWith("Prefab") && (Object)f.GetValue(component) == null)
                    {
                        // A prefab of a game component (BankPackagePrefab, ...) is an asset of its own.
                        f.SetValue(component, PrefabHolding(f.FieldType, f.Name).GetComponentInChildren(f.FieldType, true));
                    }
                    if (serialized && typeof(Component).IsAssignableFrom(f.FieldType) && (Object)f.GetValue(component) == null)
                    {
                        // The scene's component of the field's type: the one on an object named after the field, else one
                        // on an object named after no other field of the component and held by no other as its part, else
                        // the one that holds the component (a bio's contacts tab).
                        List<Component> matches = linkable.Where(c => c != component
                            && (f.FieldType.Assembly == GameAssembly ? f.FieldType.IsInstanceOfType(c)
                                : f.FieldType == c.GetType() && (c.transform.parent == null || c.name == f.Name))).ToList();
                        // An engine component on the component's own object, for its one field of that type or the field named after
                        // the type (its Animator, ...).
                        bool own = f.FieldType.Assembly != GameAssembly && !typeof(Transform).IsAssignableFrom(f.FieldType)
                            && t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Count(g => g.FieldType == f.FieldType) == 1
                            || f.Name == f.FieldType.Name;
                        Component match = (own ? component.GetComponent(f.FieldType) : null)
                            ?? matches.FirstOrDefault(c => c.name == f.Name && !InAnother(c, component))
                            ?? matches.FirstOrDefault(c => component.GetType().GetField(c.name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic) == null && !IsPart(c))
                            ?? matches.FirstOrDefault(c => component.GetComponentsInParent<Component>(true).Contains(c));
                        if (match != null)
                        {
                            f.SetValue(component, match);
                        }
                    }
                    Type held;
                    if (serialized && f.FieldType == typeof(GameObject) && f.Name.EndsWith("Prefab") && (Object)f.GetValue(component) == null
                        && PrefabComponents.TryGetValue(f.Name.Substring(0, f.Name.Length - "Prefab".Length), out held))
                    {
                        // A prefab field named after the component that its prefab holds (SpeechBalloonPrefab, ...).
                        f.SetValue(component, PrefabHolding(held, f.Name));
                    }
                    Type art = f.FieldType.IsArray ? f.FieldType.GetElementType()
                        : f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>) ? f.FieldType.GetGenericArguments()[0] : null;
                    if (serialized && art != null && typeof(Object).IsAssignableFrom(art) && !typeof(Component).IsAssignableFrom(art)
                        && art != typeof(GameObject) && ((IList)f.GetValue(component) ?? new object[0]).Count == 0)
                    {
                        // A list of art (music clips, sprites, ...) that the scene holds: one blank placeholder.
                        IList list = f.FieldType.IsArray ? Array.CreateInstance(art, 1) : (IList)Activator.CreateInstance(f.FieldType);
                        Object placeholder = Resources.Placeholder(art, f.Name);
                        if (f.FieldType.IsArray)
                        {
                            list[0] = placeholder;
                        }
                        else
                        {
                            list.Add(placeholder);
                        }
                        f.SetValue(component, list);
                    }
                }
            }
            SceneObjects.FillPlaceholders(component);
            string[] inactive;
            if (SceneTable.Inactive.TryGetValue(component.GetType(), out inactive))
            {
                foreach (string field in inactive)
                {
                    object held = component.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(component);
                    ((held as Component)?.gameObject ?? (GameObject)held).SetActive(false);
                }
            }
            if (component is AnimationControl control && control.animator != null && control.animator.runtimeAnimatorController == null)
            {
                control.animator.runtimeAnimatorController = SceneTable.AnimationControlClips();
            }
            foreach (UnityEngine.UI.Selectable selectable in component.GetComponentsInChildren<UnityEngine.UI.Selectable>(true).Where(b => b.targetGraphic == null))
            {
                // A button as the editor makes it: with its image as the graphic it tints.
                selectable.targetGraphic = selectable.GetComponent<UnityEngine.UI.Image>() ?? selectable.gameObject.AddComponent<UnityEngine.UI.Image>();
            }
            foreach (AudioSource source in component.GetComponentsInChildren<AudioSource>(true).Where(a => a.clip == null))
            {
                // The clip that an audio source of the scene or prefab plays: blank art.
                source.clip = (AudioClip)Resources.Placeholder(typeof(AudioClip), source.name);
            }
            foreach (UnityEngine.UI.ScrollRect scroll in component.GetComponentsInChildren<UnityEngine.UI.ScrollRect>(true).Where(s => s.viewport == null))
            {
                // A scroll view as the editor makes it: a viewport with the content in it.
                var viewport = new GameObject("Viewport", typeof(RectTransform));
                var content = new GameObject("Content", typeof(RectTransform));
                viewport.transform.SetParent(scroll.transform, false);
                content.transform.SetParent(viewport.transform, false);
                scroll.viewport = (RectTransform)viewport.transform;
                scroll.content = (RectTransform)content.transform;
            }
            foreach (UnityEngine.UI.Slider slider in component.GetComponentsInChildren<UnityEngine.UI.Slider>(true).Where(s => s.fillRect == null))
            {
                // A slider as the editor makes it: the fill that shows its value.
                var fill = new GameObject("Fill", typeof(RectTransform));
                fill.transform.SetParent(slider.transform, false);
                slider.fillRect = (RectTransform)fill.transform;
            }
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

    /// <summary>Whether the part is under another component of the owner's type (the next tile of a list, ...), so not the owner's.</summary>
    private static bool InAnother(Component part, Component owner)
    {
        for (Transform t = part.transform.parent; t != null; t = t.parent)
        {
            Component holder = t.GetComponent(owner.GetType());
            if (holder != null)
            {
                return holder != owner;
            }
        }
        return false;
    }

    /// <summary>A part that a component of its parent holds as its own: made for (or set in) that component's field of the object's name.</summary>
    private static bool IsPart(Component c)
    {
        return c.transform.parent != null && c.transform.parent.GetComponents<Component>()
            .Select(o => o.GetType().GetField(c.name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.GetValue(o))
            .Any(held => held == (object)c || held == (object)c.gameObject);
    }

    /// <summary>
    /// Sets a value that the scene file holds, "Component.field[.member]=value": an enum, number, bool, text or
    /// "x,y" vector; for a reference, the scene path of an object (its component of the field's type), or several
    /// paths joined by commas for a list.
    /// </summary>
    private static void SetValue(GameObject go, string value, List<GameObject> roots)
    {
        int eq = value.IndexOf('=');
        string[] names = value.Substring(0, eq).Split('.');
        string text = value.Substring(eq + 1);
        object target = go.GetComponents<Component>().First(c => c.GetType().Name == names[0]);
        for (int i = 1; i < names.Length; i++)
        {
            const BindingFlags all = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            Type t = target.GetType();
            FieldInfo field = null;
            for (Type b = t; field == null && b != null; b = b.BaseType)
            {
                field = b.GetField(names[i], all | BindingFlags.DeclaredOnly);
            }
            PropertyInfo property = field == null ? t.GetProperty(names[i], all) : null;
            Type type = field != null ? field.FieldType : property.PropertyType;
            if (i < names.Length - 1)
            {
                target = field != null ? field.GetValue(target) : property.GetValue(target);
                continue;
            }
            object v = Parse(type, text, roots);
            if (field != null)
            {
                // An empty reference ("field=") is none in the scene: the placeholder made for it goes.
                if (v == null && field.GetValue(target) is Component made && target is Component owner && made.transform.parent == owner.transform)
                {
                    Object.DestroyImmediate(made.gameObject);
                }
                field.SetValue(target, v);
            }
            else
            {
                property.SetValue(target, v);
            }
            (target as ISerializationCallbackReceiver)?.OnAfterDeserialize();
        }
    }

    private static object Parse(Type type, string text, List<GameObject> roots)
    {
        if (type.IsArray || (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)))
        {
            Type element = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
            var list = (System.Collections.IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(element));
            foreach (string item in text.Split(','))
            {
                list.Add(Parse(element, item, roots));
            }
            if (type.IsArray)
            {
                Array array = Array.CreateInstance(element, list.Count);
                list.CopyTo(array, 0);
                return array;
            }
            return list;
        }
        if (typeof(Object).IsAssignableFrom(type))
        {
            if (text.Length == 0)
            {
                return null;
            }
            int slash = text.IndexOf('/');
            GameObject root = roots.First(r => r.name == (slash < 0 ? text : text.Substring(0, slash)));
            GameObject found = slash < 0 ? root : root.transform.Find(text.Substring(slash + 1)).gameObject;
            return type == typeof(GameObject) ? (object)found : found.GetComponent(type);
        }
        if (type.IsEnum)
        {
            return Enum.Parse(type, text);
        }
        if (text.Contains(':'))
        {
            // A [Serializable] object given by one of its fields: "field:value".
            object made = Activator.CreateInstance(type);
            string member = text.Substring(0, text.IndexOf(':'));
            string given = text.Substring(text.IndexOf(':') + 1);
            FieldInfo field = type.GetField(member);
            if (field != null)
            {
                field.SetValue(made, Parse(field.FieldType, given, roots));
            }
            else
            {
                type.GetProperty(member).SetValue(made, Parse(type.GetProperty(member).PropertyType, given, roots));
            }
            return made;
        }
        if (type == typeof(Vector2))
        {
            string[] xy = text.Split(',');
            return new Vector2(float.Parse(xy[0], System.Globalization.CultureInfo.InvariantCulture), float.Parse(xy[1], System.Globalization.CultureInfo.InvariantCulture));
        }
        return Convert.ChangeType(text, type, System.Globalization.CultureInfo.InvariantCulture);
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

/// <summary>
/// Zenject's ZenjectAutoInjecter, that a prefab made with plain Instantiate holds: injects its object from the
/// scene's container when it wakes (first on its object, so before the other components' Awake), unless a
/// container injected it already.
/// </summary>
public class AutoInjecter : MonoBehaviour
{
    private bool _injected;

    /// <summary>Called when a container injects the object (InstantiatePrefab), which then needs no more.</summary>
    [Inject]
    public void Construct()
    {
        _injected = true;
    }

    private void Awake()
    {
        if (!_injected)
        {
            _injected = true;
            (Boot.Scene ?? Boot.Project).InjectGameObject(gameObject);
        }
    }
}

/// <summary>A listener that a button holds, set in the editor: its click calls the target's method.</summary>
public class ButtonListener : MonoBehaviour
{
    public MonoBehaviour Target;
    public string Method;

    private void Awake()
    {
        var onClick = GetComponent<UnityEngine.UI.Button>().onClick;
        var listeners = (List<Delegate>)typeof(UnityEngine.Events.UnityEventBase).GetField("m_Listeners", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(onClick);
        // Not when the component's own code added the method to the button too (in its Awake or Start): a tap runs it once.
        onClick.AddListener(() =>
        {
            if (!listeners.Any(l => l.Target == (object)Target && l.Method.Name == Method))
            {
                Target.GetType().GetMethod(Method).Invoke(Target, null);
            }
        });
    }
}

/// <summary>The animation events of an animator state (set in its clip): methods of the animator's object's components.</summary>
public class AnimationEvents : StateMachineBehaviour
{
    public string AtStart;
    public string AtEnd;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        Send(animator, AtStart);
    }

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        Send(animator, AtEnd);
    }

    private static void Send(Animator animator, string name)
    {
        foreach (MonoBehaviour behaviour in animator.GetComponents<MonoBehaviour>())
        {
            behaviour.GetType().GetMethod(name ?? "", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(behaviour, null);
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
