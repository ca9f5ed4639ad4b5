/*
 * Agent that plays nothing: StartPlay reports completion at once and Terminate has nothing to
 * stop.
 */
using System;

namespace Match3
{
    public class NullAgent : IAutoPlayAgent
    {
        public void StartPlay(Action onComplete, Action onAboutToLose = null)
        {
            onComplete();
        }

        public void Terminate()
        {
            // do nothing
        }
    }
}
