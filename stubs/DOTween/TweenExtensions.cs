// Stand-in for DOTween (Demigiant): TweenExtensions, the control of a tween (Kill, Complete, Play,
// Pause, Restart, Rewind, PlayBackwards, Goto), its state (IsActive, IsPlaying, IsComplete, Duration,
// Elapsed...) and WaitForCompletion, a yield instruction for coroutines.
using UnityEngine;

namespace DG.Tweening
{
    public static class TweenExtensions
    {
        /// <summary>Kills the tween (a tween nested in a Sequence is killed with its Sequence only).</summary>
        public static void Kill(this Tween t, bool complete = false)
        {
            if (t == null || !t.active || t.IsSequenced)
            {
                return;
            }
            DOTween.Kill(t, complete);
        }

        public static void Complete(this Tween t)
        {
            Complete(t, false);
        }

        /// <summary>Sends the tween to its end; withCallbacks also fires a Sequence's inner callbacks on the way.</summary>
        public static void Complete(this Tween t, bool withCallbacks)
        {
            if (t != null)
            {
                t.DoComplete(withCallbacks);
            }
        }

        public static T Play<T>(this T t) where T : Tween
        {
            if (t != null && t.active && !t.IsSequenced && !t.isComplete)
            {
                t.isPlaying = true;
            }
            return t;
        }

        public static T Pause<T>(this T t) where T : Tween
        {
            if (t != null && t.active && !t.IsSequenced)
            {
                t.isPlaying = false;
            }
            return t;
        }

        public static void Restart(this Tween t, bool includeDelay = true)
        {
            if (t != null)
            {
                t.DoRestart(includeDelay);
            }
        }

        /// <summary>Goes back to the start and pauses there.</summary>
        public static void Rewind(this Tween t, bool includeDelay = true)
        {
            if (t == null || !t.active || t.IsSequenced)
            {
                return;
            }
            t.isBackwards = false;
            if (t.applied)
            {
                t.DoGoto(0);
            }
            t.isComplete = false;
            t.isPlaying = false;
            t.elapsedDelay = 0;
            t.delayComplete = !includeDelay || t.delay <= 0;
        }

        public static void PlayBackwards(this Tween t)
        {
            if (t != null && t.active && !t.IsSequenced)
            {
                t.isBackwards = true;
                t.isPlaying = true;
            }
        }

        public static void PlayForward(this Tween t)
        {
            if (t != null && t.active && !t.IsSequenced)
            {
                t.isBackwards = false;
                t.isPlaying = true;
            }
        }

        /// <summary>Sends the tween to the given time (loops included), playing from there if asked.</summary>
        public static void Goto(this Tween t, float to, bool andPlay = false)
        {
            if (t == null || !t.active || t.IsSequenced)
            {
                return;
            }
            t.delayComplete = true;
            t.DoGoto(to);
            t.isPlaying = andPlay && !t.isComplete;
        }

        public static bool IsActive(this Tween t)
        {
            return t != null && t.active;
        }

        public static bool IsPlaying(this Tween t)
        {
            return t != null && t.active && t.isPlaying;
        }

        public static bool IsComplete(this Tween t)
        {
            return t != null && t.active && t.isComplete;
        }

        public static float Duration(this Tween t, bool includeLoops = true)
        {
            if (t == null)
            {
                return 0;
            }
            return includeLoops ? t.FullDuration : t.duration;
        }

        public static float Elapsed(this Tween t, bool includeLoops = true)
        {
            if (t == null)
            {
                return 0;
            }
            return includeLoops ? t.fullPosition : t.PositionInLoop(t.fullPosition, t.LoopIndex(t.fullPosition));
        }

        public static float ElapsedPercentage(this Tween t, bool includeLoops = true)
        {
            if (t == null)
            {
                return 0;
            }
            float total = includeLoops ? t.FullDuration : t.duration;
            return total > 0 ? Elapsed(t, includeLoops) / total : 1;
        }

        /// <summary>The share of the current loop played, counted along the play direction of a yoyo.</summary>
        public static float ElapsedDirectionalPercentage(this Tween t)
        {
            if (t == null || t.duration <= 0)
            {
                return 1;
            }
            int loopIndex = t.LoopIndex(t.fullPosition);
            return t.Directional(loopIndex, t.PositionInLoop(t.fullPosition, loopIndex)) / t.duration;
        }

        /// <summary>Yield it in a coroutine to wait until the tween completes or is killed.</summary>
        public static YieldInstruction WaitForCompletion(this Tween t)
        {
            return DOTween.Component.StartCoroutine(DOTween.WaitForCompletion(t));
        }
    }
}
