// Stand-in for Zenject's binding records: what one Bind statement says (contract types, concrete
// type, how instances are made, scope, id, condition, arguments, NonLazy) and the instance that
// AsSingle keeps.
using System;
using System.Collections.Generic;

namespace Zenject
{
    internal enum BindingSource
    {
        New,
        Instance,
        Method,
        FactoryMethod,
        NewComponentOnNewGameObject,
        ComponentInNewPrefabResource,
        Factory
    }

    internal class Binding
    {
        public readonly DiContainer Container;
        public readonly List<Type> Contracts = new List<Type>();
        public Type Concrete;
        public BindingSource Source = BindingSource.New;
        public object Instance;
        public Func<InjectContext, object> Method;
        public Func<DiContainer, object[], object> FactoryMethod;
        public string ResourcePath;
        public object Id;
        public Type WhenInjectedInto;
        public object[] Arguments = new object[0];
        public bool Cached;
        public bool NonLazy;

        // For a factory binding: how the factory makes its values.
        public Binding ValueBinding;

        public bool HasInstance;
        public object CachedInstance;
        public bool Creating;

        public Binding(DiContainer container)
        {
            Container = container;
        }

        public bool Matches(Type contract, InjectContext context)
        {
            if (!Contracts.Contains(contract) || !Equals(Id, context.Identifier))
            {
                return false;
            }
            return WhenInjectedInto == null
                || (context.ObjectType != null && WhenInjectedInto.IsAssignableFrom(context.ObjectType));
        }
    }
}
