// Stand-in for RSG's PromiseTimer: promises that resolve on a later Update once their condition
// holds. Time advances only by the deltas given to Update.
using System;
using System.Collections.Generic;

namespace RSG
{
    public struct TimeData
    {
        /// <summary>Seconds since the wait began.</summary>
        public float elapsedTime;

        /// <summary>Seconds of the current update.</summary>
        public float deltaTime;

        /// <summary>Updates since the wait began.</summary>
        public int elapsedUpdates;
    }

    public interface IPromiseTimer
    {
        IPromise WaitUntil(Func<TimeData, bool> predicate);

        void Update(float deltaTime);
    }

    public class PromiseTimer : IPromiseTimer
    {
        private class Wait
        {
            public Func<TimeData, bool> predicate;
            public float startTime;
            public int startFrame;
            public Promise promise;
        }

        private readonly List<Wait> _waiting = new List<Wait>();
        private float _curTime;
        private int _curFrame;

        public IPromise WaitUntil(Func<TimeData, bool> predicate)
        {
            var wait = new Wait { predicate = predicate, startTime = _curTime, startFrame = _curFrame, promise = new Promise() };
            _waiting.Add(wait);
            return wait.promise;
        }

        /// <summary>Tests every waiting condition once; a condition that holds or throws settles its promise.</summary>
        public void Update(float deltaTime)
        {
            _curTime += deltaTime;
            _curFrame++;
            foreach (var wait in _waiting.ToArray())
            {
                var timeData = new TimeData
                {
                    elapsedTime = _curTime - wait.startTime,
                    deltaTime = deltaTime,
                    elapsedUpdates = _curFrame - wait.startFrame
                };
                bool done;
                try
                {
                    done = wait.predicate(timeData);
                }
                catch (Exception ex)
                {
                    _waiting.Remove(wait);
                    wait.promise.Reject(ex);
                    continue;
                }
                if (done)
                {
                    _waiting.Remove(wait);
                    wait.promise.Resolve();
                }
            }
        }
    }
}
