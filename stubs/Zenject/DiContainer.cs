// Stand-in for Zenject's DiContainer: bindings, resolution through the parent chain (scene
// container -> project container), creation of plain objects and components, [Inject] member
// injection, and the container's life: ResolveRoots (inject queued instances, create NonLazy
// bindings, run IInitializables), Tick (ITickables) and Dispose (IDisposables, signal
// subscriptions).
//
// The start uses it as Zenject's contexts do:
//     var project = new DiContainer();                 // project container
//     project.Install(projectInstaller);               // injects the installer, runs InstallBindings
//     project.ResolveRoots();
//     var scene = new DiContainer(project);            // scene container
//     scene.Install(sceneInstaller); scene.InjectGameObject(root) for each scene root;
//     scene.ResolveRoots(); ... scene.Tick() each frame ...; scene.Dispose() at unload.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Zenject
{
    /// <summary>
    /// Resolution walks from this container up through its parents, and each Binding keeps its own
    /// cache and Creating flag. A cached binding stores its value through the created callback
    /// before the [Inject] members are filled, so a member that leads back to the same cached
    /// binding gets that value instead of tripping the Creating check. Extra arguments passed to a
    /// factory or instantiation are matched by type, each used at most once, ahead of any container
    /// lookup. ResolveRoots must follow the installs, and only its first call collects the local
    /// IInitializable, ITickable and IDisposable bindings that Tick and Dispose later use.
    /// </summary>
    public class DiContainer
    {
        private readonly DiContainer _parent;
        private readonly List<Binding> _bindings = new List<Binding>();
        private readonly List<object> _injectQueue = new List<object>();
        private readonly List<ITickable> _tickables = new List<ITickable>();
        private readonly List<IDisposable> _disposables = new List<IDisposable>();
        private SignalBus _signalBus;
        private bool _started;
        private Transform _defaultParent;

        public DiContainer() : this(null)
        {
        }

        public DiContainer(DiContainer parent)
        {
            _parent = parent;
            Bind<DiContainer>().FromInstance(this);
            // A sub-container gets its own bus that sees the parent's declarations.
            if (parent != null && parent._signalBus != null)
            {
                InstallSignalBus();
            }
        }

        /// <summary>
        /// Parent of the GameObjects this container creates without a given parent. For the root
        /// (project) container it is, unless set, a "ProjectContext" object kept across scene loads,
        /// as Zenject's ProjectContext does; a scene container leaves them at the scene's root.
        /// </summary>
        public Transform DefaultParent
        {
            get
            {
                if (_defaultParent == null && _parent == null)
                {
                    var context = new GameObject("ProjectContext");
                    UnityEngine.Object.DontDestroyOnLoad(context);
                    _defaultParent = context.transform;
                }
                return _defaultParent;
            }
            set { _defaultParent = value; }
        }

        // ---- binding ----

        public ConcreteIdBinderGeneric<TContract> Bind<TContract>()
        {
            return new ConcreteIdBinderGeneric<TContract>(AddBinding(typeof(TContract), typeof(TContract)));
        }

        public ConcreteIdBinderGeneric<T> BindInterfacesAndSelfTo<T>()
        {
            Binding binding = AddBinding(typeof(T), typeof(T));
            binding.Contracts.AddRange(typeof(T).GetInterfaces());
            return new ConcreteIdBinderGeneric<T>(binding);
        }

        public FactoryToChoiceIdBinder<TParam1, TValue> BindFactory<TParam1, TValue, TFactory>()
            where TFactory : PlaceholderFactory<TParam1, TValue>
        {
            return new FactoryToChoiceIdBinder<TParam1, TValue>(AddFactoryBinding(typeof(TFactory), typeof(TValue)));
        }

        /// <summary>The factory is one cached object; its values are made as the (unregistered) value binding says.</summary>
        private Binding AddFactoryBinding(Type factory, Type value)
        {
            Binding binding = AddBinding(factory, factory);
            binding.Source = BindingSource.Factory;
            binding.Cached = true;
            binding.ValueBinding = new Binding(this) { Concrete = value };
            binding.ValueBinding.Contracts.Add(value);
            return binding.ValueBinding;
        }

        internal Binding AddBinding(Type contract, Type concrete)
        {
            var binding = new Binding(this) { Concrete = concrete };
            binding.Contracts.Add(contract);
            _bindings.Add(binding);
            return binding;
        }

        internal void QueueInstanceForInject(object instance)
        {
            if (instance != null && instance != this && !instance.GetType().IsValueType && !(instance is string)
                && !(instance is Delegate))
            {
                _injectQueue.Add(instance);
            }
        }

        // ---- signals ----

        internal void InstallSignalBus()
        {
            if (_signalBus == null)
            {
                _signalBus = new SignalBus(_parent != null ? _parent._signalBus : null);
                Bind<SignalBus>().FromInstance(_signalBus);
            }
        }

        public void DeclareSignal<TSignal>()
        {
            if (_signalBus == null)
            {
                throw new ZenjectException("DeclareSignal<" + typeof(TSignal).Name
                    + "> before SignalBusInstaller.Install: there is no signal bus to declare it on");
            }
            _signalBus.Declare(typeof(TSignal));
        }

        // ---- resolving ----

        public T Resolve<T>()
        {
            return (T)Resolve(new InjectContext { Container = this, MemberType = typeof(T) });
        }

        /// <summary>
        /// One match in the nearest container that has any (more is an error); a List&lt;T&gt; gathers
        /// the matches of this container and all its parents.
        /// </summary>
        internal object Resolve(InjectContext context)
        {
            Type type = context.MemberType;
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                Type element = type.GetGenericArguments()[0];
                var list = (IList)Activator.CreateInstance(type);
                for (DiContainer c = this; c != null; c = c._parent)
                {
                    foreach (Binding binding in c.Matches(element, context))
                    {
                        list.Add(c.GetInstance(binding, context));
                    }
                }
                return list;
            }
            for (DiContainer c = this; c != null; c = c._parent)
            {
                List<Binding> matches = c.Matches(type, context);
                if (matches.Count > 1)
                {
                    throw new ZenjectException("Found multiple matches when only one was expected for type "
                        + Describe(context));
                }
                if (matches.Count == 1)
                {
                    return c.GetInstance(matches[0], context);
                }
            }
            if (context.Optional)
            {
                return null;
            }
            throw new ZenjectException("Unable to resolve " + Describe(context));
        }

        private static string Describe(InjectContext context)
        {
            return "'" + context.MemberType + "'" + (context.Identifier != null ? " with ID '" + context.Identifier + "'" : "")
                + (context.ObjectType != null ? " while injecting into '" + context.ObjectType + "'" : "");
        }

        private List<Binding> Matches(Type contract, InjectContext context)
        {
            var matches = new List<Binding>();
            foreach (Binding binding in _bindings)
            {
                if (binding.Matches(contract, context))
                {
                    matches.Add(binding);
                }
            }
            return matches;
        }

        private object GetInstance(Binding binding, InjectContext context)
        {
            if (binding.Source == BindingSource.Instance)
            {
                if (_injectQueue.Remove(binding.Instance))
                {
                    Inject(binding.Instance);
                }
                return binding.Instance;
            }
            if (binding.Source == BindingSource.Method)
            {
                if (binding.HasInstance)
                {
                    return binding.CachedInstance;
                }
                var methodContext = new InjectContext
                {
                    Container = this, MemberType = context.MemberType, ObjectType = context.ObjectType,
                    Identifier = context.Identifier, Optional = context.Optional
                };
                object made = binding.Method(methodContext);
                if (binding.Cached)
                {
                    binding.HasInstance = true;
                    binding.CachedInstance = made;
                }
                return made;
            }
            if (binding.Cached && binding.HasInstance)
            {
                return binding.CachedInstance;
            }
            if (binding.Creating)
            {
                throw new ZenjectException("Circular dependency through the constructor of '" + binding.Concrete + "'");
            }
            binding.Creating = true;
            try
            {
                Action<object> created = instance =>
                {
                    if (binding.Cached)
                    {
                        binding.HasInstance = true;
                        binding.CachedInstance = instance;
                    }
                };
                return Create(binding, new List<object>(binding.Arguments), created);
            }
            finally
            {
                binding.Creating = false;
            }
        }

        /// <summary>Makes a value as the binding says; created is called before members are injected.</summary>
        internal object Create(Binding binding, List<object> args, Action<object> created)
        {
            switch (binding.Source)
            {
                case BindingSource.Instance:
                    return binding.Instance;
                case BindingSource.FactoryMethod:
                    return binding.FactoryMethod(this, args.ToArray());
                case BindingSource.NewComponentOnNewGameObject:
                    var gameObject = new GameObject(binding.Concrete.Name);
                    Transform defaultParent = DefaultParent;
                    if (defaultParent != null)
                    {
                        gameObject.transform.SetParent(defaultParent, false);
                    }
                    return AddAndInject(gameObject, binding.Concrete, args, created);
                case BindingSource.ComponentInNewPrefabResource:
                    return InstantiatePrefabInternal(LoadPrefab(binding.ResourcePath), DefaultParent, binding.Concrete,
                        args, created);
                case BindingSource.Factory:
                    var factory = (IPlaceholderFactory)Instantiate(binding.Concrete, args, created);
                    Binding valueBinding = binding.ValueBinding;
                    factory.SetCreator(values => Create(valueBinding, new List<object>(values), null));
                    return factory;
                default:
                    return Instantiate(binding.Concrete, args, created);
            }
        }

        private static GameObject LoadPrefab(string resourcePath)
        {
            // A missing prefab is a blank placeholder named after the path.
            GameObject prefab = Resources.Load<GameObject>(resourcePath);
            // When nothing is found at the resource path, Zenject fails the creation. This stub
            // instead hands back the asset made by GameObject.CreateAsset and goes on to
            // instantiate and inject it as if the prefab existed.
            return prefab != null ? prefab : GameObject.CreateAsset(resourcePath);
        }

        // ---- instantiating ----

        public T Instantiate<T>()
        {
            return (T)Instantiate(typeof(T), new List<object>(), null);
        }

        /// <summary>A plain object through its constructor, then its [Inject] members; args go by type.</summary>
        private object Instantiate(Type type, List<object> args, Action<object> created)
        {
            if (typeof(Component).IsAssignableFrom(type))
            {
                throw new ZenjectException("'" + type + "' is a component: bind it FromNewComponentOnNewGameObject or from a prefab");
            }
            if (type.IsAbstract || type.IsInterface)
            {
                throw new ZenjectException("Cannot instantiate abstract type '" + type + "'");
            }
            InjectTypeInfo info = InjectTypeInfo.Get(type);
            object instance;
            if (info.Constructor == null)
            {
                instance = Activator.CreateInstance(type);
            }
            else
            {
                ParameterInfo[] parameters = info.Constructor.GetParameters();
                var values = new object[parameters.Length];
                for (int i = 0; i < parameters.Length; i++)
                {
                    values[i] = ResolveParameter(parameters[i], type, args);
                }
                instance = info.Constructor.Invoke(values);
            }
            if (created != null)
            {
                created(instance);
            }
            InjectMembers(instance, args);
            return instance;
        }

        public T InstantiateComponent<T>(GameObject gameObject) where T : Component
        {
            return (T)AddAndInject(gameObject, typeof(T), new List<object>(), null);
        }

        private Component AddAndInject(GameObject gameObject, Type componentType, List<object> args, Action<object> created)
        {
            // AddComponent is the engine's: it runs Awake as Unity does, before the injection.
            Component component = gameObject.AddComponent(componentType);
            if (created != null)
            {
                created(component);
            }
            InjectMembers(component, args);
            return component;
        }

        public GameObject InstantiatePrefab(GameObject prefab, Transform parent)
        {
            GameObject instance = null;
            InstantiatePrefabInternal(prefab, parent, null, new List<object>(), null, go => instance = go);
            return instance;
        }

        public T InstantiatePrefabResourceForComponent<T>(string resourcePath, Transform parent)
        {
            return (T)(object)InstantiatePrefabInternal(LoadPrefab(resourcePath), parent, typeof(T), new List<object>(), null);
        }

        private Component InstantiatePrefabInternal(GameObject prefab, Transform parent, Type componentType,
            List<object> args, Action<object> created, Action<GameObject> made = null)
        {
            // As Zenject does: the copy is made inactive so that its Awake runs after injection.
            if (parent == null)
            {
                parent = DefaultParent;
            }
            bool wasActive = prefab.activeSelf;
            prefab.SetActive(false);
            GameObject instance;
            try
            {
                instance = parent != null ? UnityEngine.Object.Instantiate(prefab, parent) : UnityEngine.Object.Instantiate(prefab);
            }
            finally
            {
                prefab.SetActive(wasActive);
            }
            Component component = null;
            if (componentType != null)
            {
                component = instance.GetComponentInChildren(componentType, true);
                if (component == null)
                {
                    component = instance.AddComponent(componentType);
                }
                if (created != null)
                {
                    created(component);
                }
            }
            InjectHierarchy(instance, component, args);
            if (made != null)
            {
                made(instance);
            }
            instance.SetActive(wasActive);
            return component;
        }

        // ---- injecting ----

        /// <summary>Fills the [Inject] fields, properties and methods of an existing object.</summary>
        public void Inject(object injectable)
        {
            InjectMembers(injectable, new List<object>());
        }

        /// <summary>Injects every MonoBehaviour of the object and its children, children first.</summary>
        public void InjectGameObject(GameObject gameObject)
        {
            InjectHierarchy(gameObject, null, new List<object>());
        }

        private void InjectHierarchy(GameObject gameObject, Component target, List<object> args)
        {
            Transform transform = gameObject.transform;
            for (int i = 0; i < transform.childCount; i++)
            {
                InjectHierarchy(transform.GetChild(i).gameObject, target, args);
            }
            foreach (MonoBehaviour behaviour in gameObject.GetComponents<MonoBehaviour>())
            {
                if (behaviour != null)
                {
                    InjectMembers(behaviour, behaviour == target ? args : new List<object>());
                }
            }
        }

        private void InjectMembers(object injectable, List<object> args)
        {
            Type type = injectable.GetType();
            InjectTypeInfo info = InjectTypeInfo.Get(type);
            foreach (InjectMember member in info.Members)
            {
                object value;
                if (TryResolveMember(member.Type, member.Attribute.Id, member.Attribute.Optional, type, args, out value))
                {
                    member.Set(injectable, value);
                }
            }
            foreach (MethodInfo method in info.Methods)
            {
                ParameterInfo[] parameters = method.GetParameters();
                var values = new object[parameters.Length];
                for (int i = 0; i < parameters.Length; i++)
                {
                    values[i] = ResolveParameter(parameters[i], type, args);
                }
                method.Invoke(injectable, values);
            }
        }

        private object ResolveParameter(ParameterInfo parameter, Type objectType, List<object> args)
        {
            var attribute = parameter.GetCustomAttribute<InjectAttributeBase>();
            bool optional = parameter.HasDefaultValue || (attribute != null && attribute.Optional);
            object value;
            if (TryResolveMember(parameter.ParameterType, attribute != null ? attribute.Id : null, optional, objectType,
                args, out value))
            {
                return value;
            }
            if (parameter.HasDefaultValue)
            {
                return parameter.DefaultValue;
            }
            return parameter.ParameterType.IsValueType ? Activator.CreateInstance(parameter.ParameterType) : null;
        }

        private bool TryResolveMember(Type memberType, object id, bool optional, Type objectType, List<object> args,
            out object value)
        {
            // An extra argument of a fitting type is used first, once.
            for (int i = 0; i < args.Count; i++)
            {
                if (args[i] != null && memberType.IsInstanceOfType(args[i]))
                {
                    value = args[i];
                    args.RemoveAt(i);
                    return true;
                }
            }
            value = Resolve(new InjectContext
            {
                Container = this, MemberType = memberType, Identifier = id, Optional = optional, ObjectType = objectType
            });
            return value != null;
        }

        // ---- life ----

        /// <summary>Installs an installer into this container: injects it, then runs its InstallBindings.</summary>
        public void Install(IInstaller installer)
        {
            Inject(installer);
            installer.InstallBindings();
        }

        /// <summary>
        /// Starts the container: injects the instances given to FromInstance, creates the NonLazy
        /// bindings in their order, then runs Initialize on every IInitializable bound here.
        /// </summary>
        public void ResolveRoots()
        {
            while (_injectQueue.Count > 0)
            {
                object queued = _injectQueue[0];
                _injectQueue.RemoveAt(0);
                Inject(queued);
            }
            var rootContext = new InjectContext { Container = this };
            foreach (Binding binding in _bindings.ToArray())
            {
                if (binding.NonLazy)
                {
                    rootContext.MemberType = binding.Contracts[0];
                    rootContext.Identifier = binding.Id;
                    GetInstance(binding, rootContext);
                }
            }
            if (_started)
            {
                return;
            }
            _started = true;
            var initializables = LocalInstances<IInitializable>();
            _tickables.AddRange(LocalInstances<ITickable>());
            _disposables.AddRange(LocalInstances<IDisposable>());
            foreach (IInitializable initializable in initializables)
            {
                initializable.Initialize();
            }
        }

        private List<T> LocalInstances<T>()
        {
            var context = new InjectContext { Container = this, MemberType = typeof(T) };
            var result = new List<T>();
            foreach (Binding binding in Matches(typeof(T), context))
            {
                result.Add((T)GetInstance(binding, context));
            }
            return result;
        }

        /// <summary>One frame: Tick on every ITickable bound here.</summary>
        public void Tick()
        {
            foreach (ITickable tickable in _tickables.ToArray())
            {
                tickable.Tick();
            }
        }

        /// <summary>Disposes the IDisposables bound here (last started first) and drops this container's signal subscriptions.</summary>
        public void Dispose()
        {
            for (int i = _disposables.Count - 1; i >= 0; i--)
            {
                _disposables[i].Dispose();
            }
            _disposables.Clear();
            _tickables.Clear();
            if (_signalBus != null)
            {
                _signalBus.UnsubscribeAll();
            }
        }
    }
}
