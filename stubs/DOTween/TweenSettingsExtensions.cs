// Stand-in for DOTween (Demigiant): TweenSettingsExtensions, the chained settings of a tween
// (ease, loops, delay, id, target, update mode, relative, speed-based, callbacks), the Sequence
// builders (Append, Join, Insert, Prepend, intervals, callbacks) and the per-plugin SetOptions.
using DG.Tweening.Core;
using DG.Tweening.Plugins.Core.PathCore;
using DG.Tweening.Plugins.Options;

namespace DG.Tweening
{
    /// <summary>
    /// Chained setters that write a tween's settings fields, and Sequence builders that hand each
    /// tween or callback to the Sequence at a position taken from its duration or last insert time;
    /// every method returns the object it was given.
    /// </summary>
    public static class TweenSettingsExtensions
    {
        public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion = true) where T : Tween
        {
            if (t != null && t.active && !t.IsSequenced)
            {
                t.autoKill = autoKillOnCompletion;
            }
            return t;
        }

        public static T SetId<T>(this T t, object id) where T : Tween
        {
            if (t != null)
            {
                t.id = id;
            }
            return t;
        }

        public static T SetTarget<T>(this T t, object target) where T : Tween
        {
            if (t != null)
            {
                t.target = target;
            }
            return t;
        }

        /// <summary>Loops -1 repeats for ever (inside a Sequence it counts as one).</summary>
        public static T SetLoops<T>(this T t, int loops) where T : Tween
        {
            return SetLoops(t, loops, t == null ? LoopType.Restart : t.loopType);
        }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            // Here the guard skips only dead or nested tweens, so loops can still be changed after
            // the tween has started; DOTween also ignores this call once the tween's creation is
            // locked, which happens when it starts.
            if (t != null && t.active && !t.IsSequenced)
            {
                t.loops = loops < -1 || loops == 0 ? 1 : loops;
                t.loopType = loopType;
            }
            return t;
        }

        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            if (t != null)
            {
                t.easeType = ease == Ease.Unset ? DOTween.defaultEaseType : ease;
            }
            return t;
        }

        public static T SetEase<T>(this T t, Ease ease, float overshoot) where T : Tween
        {
            if (t != null)
            {
                t.easeType = ease;
                t.easeOvershootOrAmplitude = overshoot;
            }
            return t;
        }

        public static T SetEase<T>(this T t, Ease ease, float amplitude, float period) where T : Tween
        {
            if (t != null)
            {
                t.easeType = ease;
                t.easeOvershootOrAmplitude = amplitude;
                t.easePeriod = period;
            }
            return t;
        }

        /// <summary>Independent update runs on unscaled time, unaffected by Time.timeScale.</summary>
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween
        {
            return SetUpdate(t, UpdateType.Normal, isIndependentUpdate);
        }

        public static T SetUpdate<T>(this T t, UpdateType updateType, bool isIndependentUpdate = false) where T : Tween
        {
            if (t != null)
            {
                t.updateType = updateType;
                t.isIndependentUpdate = isIndependentUpdate;
            }
            return t;
        }

        /// <summary>Waits the given seconds before starting; inside a Sequence it moves the tween later.</summary>
        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            // As with loops, a delay set after the tween has started still resets the delay clock
            // in this stub, whereas DOTween ignores the call on a tween whose creation is locked.
            if (t != null && t.active && !t.IsSequenced)
            {
                t.delay = delay;
                t.elapsedDelay = 0;
                t.delayComplete = delay <= 0;
            }
            return t;
        }

        /// <summary>The end value becomes an offset from the start value (no effect on a Sequence).</summary>
        public static T SetRelative<T>(this T t, bool isRelative = true) where T : Tween
        {
            if (t != null && !(t is Sequence))
            {
                t.isRelative = isRelative;
            }
            return t;
        }

        /// <summary>The duration becomes a speed in units per second (no effect inside a Sequence).</summary>
        public static T SetSpeedBased<T>(this T t, bool isSpeedBased = true) where T : Tween
        {
            if (t != null && !(t is Sequence) && !t.IsSequenced)
            {
                t.isSpeedBased = isSpeedBased;
            }
            return t;
        }

        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null)
            {
                t.onStart = action;
            }
            return t;
        }

        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null)
            {
                t.onUpdate = action;
            }
            return t;
        }

        public static T OnStepComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null)
            {
                t.onStepComplete = action;
            }
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null)
            {
                t.onComplete = action;
            }
            return t;
        }

        public static T OnKill<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null)
            {
                t.onKill = action;
            }
            return t;
        }

        /// <summary>Tweens from the given end value to the current one; the target jumps there now.</summary>
        public static T From<T>(this T t, bool isRelative = false) where T : Tweener
        {
            if (t != null && t.active && !t.applied)
            {
                t.SetFrom(isRelative);
            }
            return t;
        }

        public static Sequence Append(this Sequence s, Tween t)
        {
            s.InsertTween(s.duration, t);
            return s;
        }

        public static Sequence Join(this Sequence s, Tween t)
        {
            s.InsertTween(s.lastTweenInsertTime, t);
            return s;
        }

        public static Sequence Insert(this Sequence s, float atPosition, Tween t)
        {
            s.InsertTween(atPosition, t);
            return s;
        }

        public static Sequence Prepend(this Sequence s, Tween t)
        {
            if (t != null && t.active && !t.IsSequenced)
            {
                s.Shift(t.delay + t.FullDuration);
                s.InsertTween(0, t, true);
            }
            return s;
        }

        public static Sequence AppendInterval(this Sequence s, float interval)
        {
            s.duration += interval;
            return s;
        }

        public static Sequence PrependInterval(this Sequence s, float interval)
        {
            s.Shift(interval);
            return s;
        }

        public static Sequence AppendCallback(this Sequence s, TweenCallback callback)
        {
            s.InsertCallback(s.duration, callback);
            return s;
        }

        public static Sequence InsertCallback(this Sequence s, float atPosition, TweenCallback callback)
        {
            s.InsertCallback(atPosition, callback);
            return s;
        }

        /// <summary>Limits the tween to one axis; the other axes keep the target's current values.</summary>
        public static TweenerCore<UnityEngine.Vector3, UnityEngine.Vector3, VectorOptions> SetOptions(
            this TweenerCore<UnityEngine.Vector3, UnityEngine.Vector3, VectorOptions> t, AxisConstraint axisConstraint, bool snapping = false)
        {
            t.plugOptions.axisConstraint = axisConstraint;
            t.plugOptions.snapping = snapping;
            return t;
        }

        public static TweenerCore<UnityEngine.Vector3, Path, PathOptions> SetOptions(
            this TweenerCore<UnityEngine.Vector3, Path, PathOptions> t, bool closePath,
            AxisConstraint lockPosition = AxisConstraint.None, AxisConstraint lockRotation = AxisConstraint.None)
        {
            t.plugOptions.isClosedPath = closePath;
            t.plugOptions.lockPositionAxis = lockPosition;
            t.plugOptions.lockRotationAxis = lockRotation;
            return t;
        }
    }
}
