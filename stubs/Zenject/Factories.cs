// Stand-in for Zenject's factories: IFactory<...>, PlaceholderFactory<...> (its Create makes a
// value the way its BindFactory binding says; by default through the value's constructor, the
// parameters going to the constructor or [Inject] members by type) and BindFactory's FromMethod.
using System;

namespace Zenject
{
    public interface IFactory
    {
    }

    public interface IFactory<TValue> : IFactory
    {
        TValue Create();
    }

    public interface IFactory<TParam1, TValue> : IFactory
    {
        TValue Create(TParam1 param);
    }

    internal interface IPlaceholderFactory
    {
        void SetCreator(Func<object[], object> creator);
    }

    public abstract class PlaceholderFactoryBase<TValue> : IPlaceholderFactory, IFactory
    {
        private Func<object[], object> _creator;

        void IPlaceholderFactory.SetCreator(Func<object[], object> creator)
        {
            _creator = creator;
        }

        protected TValue CreateInternal(params object[] args)
        {
            if (_creator == null)
            {
                throw new ZenjectException("Factory '" + GetType() + "' was not made through BindFactory");
            }
            return (TValue)_creator(args);
        }
    }

    public class PlaceholderFactory<TValue> : PlaceholderFactoryBase<TValue>, IFactory<TValue>
    {
        public virtual TValue Create()
        {
            return CreateInternal();
        }
    }

    public class PlaceholderFactory<TParam1, TValue> : PlaceholderFactoryBase<TValue>, IFactory<TParam1, TValue>
    {
        public virtual TValue Create(TParam1 param)
        {
            return CreateInternal(param);
        }
    }

    /// <summary>How a BindFactory binding makes its values.</summary>
    public class FactoryToChoiceIdBinder<TParam1, TValue>
    {
        private readonly Binding _valueBinding;

        internal FactoryToChoiceIdBinder(Binding valueBinding)
        {
            _valueBinding = valueBinding;
        }

        public void FromMethod(Func<DiContainer, TParam1, TValue> method)
        {
            _valueBinding.Source = BindingSource.FactoryMethod;
            _valueBinding.FactoryMethod = (container, args) => method(container, (TParam1)args[0]);
        }
    }
}
