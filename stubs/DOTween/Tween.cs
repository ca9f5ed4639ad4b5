// Stand-in for DOTween (Demigiant): Tween, the base of tweeners and sequences. A tween's state is
// its full position (0 to duration * loops); DoGoto moves it there, applies the values for that
// instant (with its ease, loop count and loop type) and fires OnStart, OnUpdate, OnStepComplete and
// OnComplete as DOTween does. The DOTween class advances playing tweens each frame.
using System;
using DG.Tweening.Core;

namespace DG.Tweening
{
    public abstract class Tween
    {
        public float timeScale = 1f;
        public bool isBackwards;
        public object id;
        public object target;
        public TweenCallback onUpdate;
        public TweenCallback onStepComplete;
        public TweenCallback onComplete;
        public TweenCallback onKill;
        internal TweenCallback onStart;

        internal Ease easeType = DOTween.defaultEaseType;
        internal float easeOvershootOrAmplitude = DOTween.defaultEaseOvershootOrAmplitude;
        internal float easePeriod = DOTween.defaultEasePeriod;
        internal float delay;
        internal bool autoKill = DOTween.defaultAutoKill;
        internal int loops = 1;
        internal LoopType loopType = LoopType.Restart;
        internal bool isIndependentUpdate;
        internal UpdateType updateType = UpdateType.Normal;
        internal bool isRelative;
        internal bool isSpeedBased;

        internal Sequence sequenceParent;
        internal float duration;
        internal bool isPlaying = true;
        internal bool isComplete;
        internal float fullPosition;
        internal float elapsedDelay;
        internal bool delayComplete = true;
        internal bool applied;
        private bool _startupDone;
        private bool _startFired;

        public bool active { get; internal set; } = true;

        internal bool IsSequenced => sequenceParent != null;

        internal float FullDuration => loops < 0 ? float.PositiveInfinity : duration * loops;

        /// <summary>Captures the start values and settles the duration, the first time the tween is reached.</summary>
        internal virtual void Startup()
        {
        }

        /// <summary>Applies the values for full position to, having been at from.</summary>
        internal abstract void Apply(float from, float to, bool first, bool withCallbacks);

        internal int LoopIndex(float full)
        {
            if (duration <= 0)
            {
                return 0;
            }
            int index = (int) Math.Floor(full / duration);
            if (loops >= 0 && index >= loops)
            {
                index = loops - 1;
            }
            return Math.Max(0, index);
        }

        internal float PositionInLoop(float full, int loopIndex)
        {
            return Math.Max(0, Math.Min(duration, full - loopIndex * duration));
        }

        /// <summary>The position within the loop as played: mirrored on the odd loops of a yoyo.</summary>
        internal float Directional(int loopIndex, float position)
        {
            return loopType == LoopType.Yoyo && loopIndex % 2 == 1 ? duration - position : position;
        }

        private int CompletedLoops(float full)
        {
            if (duration <= 0)
            {
                return 0;
            }
            int done = (int) Math.Floor(full / duration);
            return loops >= 0 ? Math.Min(done, loops) : done;
        }

        internal void DoGoto(float to, bool withCallbacks = true)
        {
            if (!active)
            {
                return;
            }
            if (!_startupDone)
            {
                _startupDone = true;
                try
                {
                    Startup();
                }
                catch (Exception ex)
                {
                    DOTween.LogSafeMode(this, ex);
                    DoKill();
                    return;
                }
                if (duration <= 0 && loops < 0)
                {
                    loops = 1;
                }
            }
            if (!_startFired)
            {
                _startFired = true;
                if (!Fire(onStart))
                {
                    return;
                }
            }
            float total = FullDuration;
            to = Math.Max(0, Math.Min(total, to));
            float from = fullPosition;
            bool first = !applied;
            applied = true;
            int doneBefore = CompletedLoops(from);
            fullPosition = to;
            try
            {
                Apply(from, to, first, withCallbacks);
            }
            catch (Exception ex)
            {
                DOTween.LogSafeMode(this, ex);
                DoKill();
                return;
            }
            if (!active || !Fire(onUpdate))
            {
                return;
            }
            bool nowComplete = isBackwards ? to <= 0 : loops >= 0 && to >= total;
            bool stepped = !isBackwards && (CompletedLoops(to) > doneBefore || (nowComplete && !isComplete && duration <= 0));
            if (stepped && !Fire(onStepComplete))
            {
                return;
            }
            if (nowComplete && !isComplete)
            {
                isComplete = true;
                Fire(onComplete);
            }
            else if (!nowComplete)
            {
                isComplete = false;
            }
        }

        /// <summary>Runs a callback; an exception in it is logged, as DOTween's safe mode does.
        /// Returns whether the tween is still alive.</summary>
        internal bool Fire(TweenCallback callback)
        {
            if (callback != null)
            {
                try
                {
                    callback();
                }
                catch (Exception ex)
                {
                    DOTween.LogSafeMode(this, ex);
                }
            }
            return active;
        }

        internal void DoKill()
        {
            if (!active)
            {
                return;
            }
            active = false;
            isPlaying = false;
            DOTween.Remove(this);
            KillChildren();
            Fire(onKill);
        }

        internal virtual void KillChildren()
        {
        }

        /// <summary>Sends the tween to its end (its start when playing backwards) and ends it there.</summary>
        internal void DoComplete(bool withCallbacks)
        {
            if (!active || IsSequenced || loops < 0)
            {
                return;
            }
            delayComplete = true;
            DoGoto(isBackwards ? 0 : FullDuration, withCallbacks);
            AfterComplete();
        }

        internal void AfterComplete()
        {
            if (active && isComplete)
            {
                if (autoKill)
                {
                    DoKill();
                }
                else
                {
                    isPlaying = false;
                }
            }
        }

        internal void DoRestart(bool includeDelay)
        {
            if (!active || IsSequenced)
            {
                return;
            }
            isBackwards = false;
            if (applied)
            {
                DoGoto(0);
            }
            isComplete = false;
            elapsedDelay = 0;
            delayComplete = !includeDelay || delay <= 0;
            isPlaying = true;
        }
    }

    public abstract class Tweener : Tween
    {
        /// <summary>Sets the tweened value for the eased fraction of the change, in the given loop.</summary>
        internal abstract void ApplyValue(float eased, int loopIndex);

        /// <summary>Makes the end value the start: the target jumps there now and tweens to where it was.</summary>
        internal abstract void SetFrom(bool isRelative);

        internal override void Apply(float from, float to, bool first, bool withCallbacks)
        {
            int loopIndex = LoopIndex(to);
            float position = Directional(loopIndex, PositionInLoop(to, loopIndex));
            float eased = EaseManager.Evaluate(easeType, position, duration, easeOvershootOrAmplitude, easePeriod);
            ApplyValue(eased, loopType == LoopType.Incremental ? loopIndex : 0);
        }
    }
}
