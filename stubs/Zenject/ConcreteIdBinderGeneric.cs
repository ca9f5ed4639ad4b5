// Stand-in for Zenject's fluent bind syntax (Bind<T>().To<U>().FromX().AsSingle().NonLazy() ...):
// every step writes into the one binding record the Bind call made.
using System;

namespace Zenject
{
    public class ConcreteIdBinderGeneric<TContract>
    {
        internal readonly Binding Binding;

        internal ConcreteIdBinderGeneric(Binding binding)
        {
            Binding = binding;
        }

        /// <summary>
        /// Here To returns the same binder type over the same binding record, so WithId or another
        /// To can still follow it; in Zenject, To returns a FromBinderGeneric, which offers
        /// neither.
        /// </summary>
        public ConcreteIdBinderGeneric<TConcrete> To<TConcrete>() where TConcrete : TContract
        {
            Binding.Concrete = typeof(TConcrete);
            return new ConcreteIdBinderGeneric<TConcrete>(Binding);
        }

        public ConcreteIdBinderGeneric<TContract> WithId(object id)
        {
            Binding.Id = id;
            return this;
        }

        public ConcreteIdBinderGeneric<TContract> FromNew()
        {
            Binding.Source = BindingSource.New;
            return this;
        }

        public ConcreteIdBinderGeneric<TContract> FromInstance(TContract instance)
        {
            Binding.Source = BindingSource.Instance;
            Binding.Instance = instance;
            Binding.Container.QueueInstanceForInject(instance);
            return this;
        }

        public ConcreteIdBinderGeneric<TContract> FromMethod(Func<InjectContext, TContract> method)
        {
            Binding.Source = BindingSource.Method;
            Binding.Method = context => method(context);
            return this;
        }

        public ConcreteIdBinderGeneric<TContract> FromNewComponentOnNewGameObject()
        {
            Binding.Source = BindingSource.NewComponentOnNewGameObject;
            return this;
        }

        public ConcreteIdBinderGeneric<TContract> FromComponentInNewPrefabResource(string resourcePath)
        {
            Binding.Source = BindingSource.ComponentInNewPrefabResource;
            Binding.ResourcePath = resourcePath;
            return this;
        }

        /// <summary>One instance for this binding, shared by all its contract types.</summary>
        public ConcreteIdBinderGeneric<TContract> AsSingle()
        {
            Binding.Cached = true;
            return this;
        }

        /// <summary>Values handed to the constructor or [Inject] members, matched by type.</summary>
        public ConcreteIdBinderGeneric<TContract> WithArguments(params object[] arguments)
        {
            Binding.Arguments = arguments;
            return this;
        }

        public ConcreteIdBinderGeneric<TContract> WhenInjectedInto<T>()
        {
            Binding.WhenInjectedInto = typeof(T);
            return this;
        }

        /// <summary>Created when the container starts (ResolveRoots), not on first injection.</summary>
        public void NonLazy()
        {
            Binding.NonLazy = true;
        }
    }
}
