// Stand-in for RSG's C-Sharp-Promise library: IPromise<T> and Promise<T> (a promise of a value).
// Settles synchronously like Promise; Then with a function returning a promise chains to it.
using System;
using System.Collections.Generic;

namespace RSG
{
    /// <summary>
    /// RSG's IPromise&lt;PromisedT&gt; also declares Done, Finally, Progress, WithName and further
    /// Then overloads; this stub keeps only these three.
    /// </summary>
    public interface IPromise<PromisedT>
    {
        IPromise Then(Action<PromisedT> onResolved);

        IPromise<ConvertedT> Then<ConvertedT>(Func<PromisedT, IPromise<ConvertedT>> onResolved);

        IPromise<PromisedT> Catch(Action<Exception> onRejected);
    }

    /// <summary>
    /// RSG's Promise&lt;PromisedT&gt; also has a constructor taking a resolver, static helpers such
    /// as All, Race, Resolved and Rejected, and progress reporting; this stub has none of them.
    /// </summary>
    public class Promise<PromisedT> : IPromise<PromisedT>
    {
        private readonly List<Action<PromisedT>> _resolveHandlers = new List<Action<PromisedT>>();
        private readonly List<Action<Exception>> _rejectHandlers = new List<Action<Exception>>();
        private PromisedT _value;
        private Exception _rejectionException;

        public PromiseState CurState { get; private set; }

        public void Resolve(PromisedT value)
        {
            if (CurState != PromiseState.Pending)
            {
                throw new InvalidOperationException("Attempt to resolve a promise that is already in state: " + CurState);
            }
            _value = value;
            CurState = PromiseState.Resolved;
            var handlers = _resolveHandlers.ToArray();
            _resolveHandlers.Clear();
            _rejectHandlers.Clear();
            foreach (var handler in handlers)
            {
                handler(value);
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

        private void AddHandlers(Action<PromisedT> onResolved, Action<Exception> onRejected)
        {
            if (CurState == PromiseState.Resolved)
            {
                onResolved(_value);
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

        public IPromise Then(Action<PromisedT> onResolved)
        {
            var result = new Promise();
            AddHandlers(value =>
            {
                try
                {
                    if (onResolved != null)
                    {
                        onResolved(value);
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

        public IPromise<ConvertedT> Then<ConvertedT>(Func<PromisedT, IPromise<ConvertedT>> onResolved)
        {
            var result = new Promise<ConvertedT>();
            AddHandlers(value =>
            {
                IPromise<ConvertedT> next;
                try
                {
                    next = onResolved(value);
                }
                catch (Exception ex)
                {
                    result.Reject(ex);
                    return;
                }
                if (next == null)
                {
                    result.Resolve(default(ConvertedT));
                    return;
                }
                next.Then(converted => result.Resolve(converted)).Catch(result.Reject);
            }, result.Reject);
            return result;
        }

        /// <summary>After the handler runs, the returned promise resolves with the default value.</summary>
        public IPromise<PromisedT> Catch(Action<Exception> onRejected)
        {
            var result = new Promise<PromisedT>();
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
                result.Resolve(default(PromisedT));
            });
            return result;
        }
    }
}
