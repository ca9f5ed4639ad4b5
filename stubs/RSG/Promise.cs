// Stand-in for RSG's C-Sharp-Promise library: IPromise and Promise (a promise without a value).
// Resolution and rejection run synchronously: handlers added before settling run when the promise
// settles, handlers added after run at once. A rejection passes down a chain of Then until a Catch.
using System;
using System.Collections.Generic;

namespace RSG
{
    public interface IPromise
    {
        IPromise Then(Action onResolved);

        IPromise Then(Func<IPromise> onResolved);

        IPromise Catch(Action<Exception> onRejected);

        void Done(Action onResolved);

        void Done();
    }

    public enum PromiseState
    {
        Pending,
        Rejected,
        Resolved
    }

    public class ExceptionEventArgs : EventArgs
    {
        public ExceptionEventArgs(Exception exception)
        {
            Exception = exception;
        }

        public Exception Exception { get; private set; }
    }

    public class Promise : IPromise
    {
        /// <summary>Raised for a rejection that reaches Done without a Catch.</summary>
        public static event EventHandler<ExceptionEventArgs> UnhandledException;

        private readonly List<Action> _resolveHandlers = new List<Action>();
        private readonly List<Action<Exception>> _rejectHandlers = new List<Action<Exception>>();
        private Exception _rejectionException;

        public PromiseState CurState { get; private set; }

        public void Resolve()
        {
            if (CurState != PromiseState.Pending)
            {
                throw new InvalidOperationException("Attempt to resolve a promise that is already in state: " + CurState);
            }
            CurState = PromiseState.Resolved;
            var handlers = _resolveHandlers.ToArray();
            _resolveHandlers.Clear();
            _rejectHandlers.Clear();
            foreach (var handler in handlers)
            {
                handler();
            }
        }

        public void Reject(Exception ex)
        {
            if (CurState != PromiseState.Pending)
            {
                throw new InvalidOperationException("Attempt to reject a promise that is already in state: " + CurState);
            }
            _rejectionException = ex ?? new Exception("Promise rejected without an exception");
            CurState = PromiseState.Rejected;
            var handlers = _rejectHandlers.ToArray();
            _resolveHandlers.Clear();
            _rejectHandlers.Clear();
            foreach (var handler in handlers)
            {
                handler(_rejectionException);
            }
        }

        private void AddHandlers(Action onResolved, Action<Exception> onRejected)
        {
            if (CurState == PromiseState.Resolved)
            {
                onResolved();
            }
            else if (CurState == PromiseState.Rejected)
            {
                onRejected(_rejectionException);
            }
            else
            {
                _resolveHandlers.Add(onResolved);
                _rejectHandlers.Add(onRejected);
            }
        }

        public IPromise Then(Action onResolved)
        {
            var result = new Promise();
            AddHandlers(() =>
            {
                try
                {
                    if (onResolved != null)
                    {
                        onResolved();
                    }
                }
                catch (Exception ex)
                {
                    result.Reject(ex);
                    return;
                }
                result.Resolve();
            }, result.Reject);
            return result;
        }

        public IPromise Then(Func<IPromise> onResolved)
        {
            var result = new Promise();
            AddHandlers(() =>
            {
                IPromise next;
                try
                {
                    next = onResolved();
                }
                catch (Exception ex)
                {
                    result.Reject(ex);
                    return;
                }
                Chain(next, result);
            }, result.Reject);
            return result;
        }

        /// <summary>Settles result as next settles (a null promise counts as resolved).</summary>
        internal static void Chain(IPromise next, Promise result)
        {
            if (next == null)
            {
                result.Resolve();
                return;
            }
            next.Then(() => result.Resolve()).Catch(result.Reject);
        }

        public IPromise Catch(Action<Exception> onRejected)
        {
            var result = new Promise();
            AddHandlers(result.Resolve, ex =>
            {
                try
                {
                    onRejected(ex);
                }
                catch (Exception inner)
                {
                    result.Reject(inner);
                    return;
                }
                result.Resolve();
            });
            return result;
        }

        public void Done(Action onResolved)
        {
            Then(onResolved).Catch(PropagateUnhandledException);
        }

        public void Done()
        {
            Catch(PropagateUnhandledException);
        }

        /// <summary>
        /// With nothing subscribed to UnhandledException, this stub writes the rejection to
        /// standard error, whereas RSG's Promise raises no event and silently drops it. When a
        /// handler is subscribed, it receives a null sender here rather than the rejected promise
        /// that RSG passes.
        /// </summary>
        internal static void PropagateUnhandledException(Exception ex)
        {
            var handler = UnhandledException;
            if (handler != null)
            {
                handler(null, new ExceptionEventArgs(ex));
            }
            else
            {
                Console.Error.WriteLine("Unhandled promise rejection: " + ex);
            }
        }

        /// <summary>Resolves when every promise resolves; rejects with the first rejection.</summary>
        public static IPromise All(params IPromise[] promises)
        {
            return All((IEnumerable<IPromise>) promises);
        }

        public static IPromise All(IEnumerable<IPromise> promises)
        {
            var list = new List<IPromise>(promises);
            var result = new Promise();
            int remaining = list.Count;
            if (remaining == 0)
            {
                result.Resolve();
                return result;
            }
            foreach (var promise in list)
            {
                promise.Then(() =>
                {
                    remaining--;
                    if (remaining == 0 && result.CurState == PromiseState.Pending)
                    {
                        result.Resolve();
                    }
                }).Catch(ex =>
                {
                    if (result.CurState == PromiseState.Pending)
                    {
                        result.Reject(ex);
                    }
                });
            }
            return result;
        }

        public static IPromise Resolved()
        {
            var promise = new Promise();
            promise.Resolve();
            return promise;
        }

        public static IPromise Rejected(Exception ex)
        {
            var promise = new Promise();
            promise.Reject(ex);
            return promise;
        }
    }
}
