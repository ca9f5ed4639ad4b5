// Stand-in for Zenject's SignalBus and SignalBusInstaller: signals are declared per container
// (DiContainer.DeclareSignal), fired synchronously to their subscribers; firing or subscribing to
// an undeclared signal is an error. A scene container's bus sees the parent's declarations: a
// subscription to a parent's signal is kept on the parent's declaration and dropped again when the
// scene container is disposed.
using System;
using System.Collections.Generic;

namespace Zenject
{
    public static class SignalBusInstaller
    {
        public static void Install(DiContainer container)
        {
            container.InstallSignalBus();
        }
    }

    public class SignalBus
    {
        private class Subscription
        {
            public Type SignalType;
            public object Token;
            public Action<object> Callback;
            public List<Subscription> Declaration;
        }

        private readonly SignalBus _parent;
        private readonly Dictionary<Type, List<Subscription>> _declarations = new Dictionary<Type, List<Subscription>>();
        private readonly List<Subscription> _subscriptions = new List<Subscription>();
        private bool _disposed;

        internal SignalBus(SignalBus parent)
        {
            _parent = parent;
        }

        internal void Declare(Type signalType)
        {
            if (_declarations.ContainsKey(signalType))
            {
                throw new ZenjectException("Signal '" + signalType + "' is declared twice");
            }
            _declarations.Add(signalType, new List<Subscription>());
        }

        private List<Subscription> FindDeclaration(Type signalType)
        {
            for (SignalBus bus = this; bus != null; bus = bus._parent)
            {
                List<Subscription> declaration;
                if (bus._declarations.TryGetValue(signalType, out declaration))
                {
                    return declaration;
                }
            }
            return null;
        }

        private List<Subscription> RequireDeclaration(Type signalType, string action)
        {
            List<Subscription> declaration = FindDeclaration(signalType);
            if (declaration == null)
            {
                throw new ZenjectException("Tried to " + action + " undeclared signal '" + signalType + "'");
            }
            return declaration;
        }

        public void Fire(object signal)
        {
            Deliver(RequireDeclaration(signal.GetType(), "fire"), signal);
        }

        public void Fire<TSignal>()
        {
            List<Subscription> declaration = RequireDeclaration(typeof(TSignal), "fire");
            Deliver(declaration, Activator.CreateInstance(typeof(TSignal)));
        }

        /// <summary>Fires when the signal is declared; an undeclared signal is skipped.</summary>
        public void TryFire(object signal)
        {
            List<Subscription> declaration = FindDeclaration(signal.GetType());
            if (declaration != null)
            {
                Deliver(declaration, signal);
            }
        }

        /// <summary>
        /// Handlers always run here, synchronously, inside Fire. Zenject can also declare a signal
        /// to run asynchronously, which this stub does not offer.
        /// </summary>
        private static void Deliver(List<Subscription> declaration, object signal)
        {
            // A copy, so a handler may subscribe or unsubscribe while the signal runs.
            foreach (Subscription subscription in declaration.ToArray())
            {
                if (declaration.Contains(subscription))
                {
                    subscription.Callback(signal);
                }
            }
        }

        public void Subscribe<TSignal>(Action callback)
        {
            Add(typeof(TSignal), callback, signal => callback());
        }

        public void Subscribe<TSignal>(Action<TSignal> callback)
        {
            Add(typeof(TSignal), callback, signal => callback((TSignal)signal));
        }

        private void Add(Type signalType, object token, Action<object> callback)
        {
            List<Subscription> declaration = RequireDeclaration(signalType, "subscribe to");
            if (Find(signalType, token) != null)
            {
                throw new ZenjectException("The same callback subscribed twice to signal '" + signalType + "'");
            }
            var subscription = new Subscription
            {
                SignalType = signalType, Token = token, Callback = callback, Declaration = declaration
            };
            declaration.Add(subscription);
            _subscriptions.Add(subscription);
        }

        private Subscription Find(Type signalType, object token)
        {
            foreach (Subscription subscription in _subscriptions)
            {
                if (subscription.SignalType == signalType && subscription.Token.Equals(token))
                {
                    return subscription;
                }
            }
            return null;
        }

        public void Unsubscribe<TSignal>(Action callback)
        {
            Remove(typeof(TSignal), callback, true);
        }

        public void Unsubscribe<TSignal>(Action<TSignal> callback)
        {
            Remove(typeof(TSignal), callback, true);
        }

        public void TryUnsubscribe<TSignal>(Action callback)
        {
            Remove(typeof(TSignal), callback, false);
        }

        public void TryUnsubscribe<TSignal>(Action<TSignal> callback)
        {
            Remove(typeof(TSignal), callback, false);
        }

        private void Remove(Type signalType, object token, bool throwIfMissing)
        {
            Subscription subscription = Find(signalType, token);
            if (subscription == null)
            {
                // Once the container is disposed every subscription is already gone.
                if (throwIfMissing && !_disposed)
                {
                    throw new ZenjectException("Called Unsubscribe for signal '" + signalType
                        + "' with a callback that is not subscribed");
                }
                return;
            }
            _subscriptions.Remove(subscription);
            subscription.Declaration.Remove(subscription);
        }

        /// <summary>Drops every subscription made through this bus (its container is disposed).</summary>
        internal void UnsubscribeAll()
        {
            foreach (Subscription subscription in _subscriptions)
            {
                subscription.Declaration.Remove(subscription);
            }
            _subscriptions.Clear();
            _disposed = true;
        }
    }
}
