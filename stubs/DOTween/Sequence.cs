// Stand-in for DOTween (Demigiant): Sequence, a timeline of nested tweens, intervals and callbacks.
// Moving the sequence walks its timeline in order: nested tweens are started when first reached
// (so an appended tween takes its start values from where the previous one left the target) and
// callbacks fire as their time is passed; walking back rewinds them. Loops and ease apply to the
// whole timeline.
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening.Core;

namespace DG.Tweening
{
    public sealed class Sequence : Tween
    {
        private class Item
        {
            public Tween tween;
            public TweenCallback callback;
            public float time;
            public int order;
            public bool fired;
        }

        private readonly List<Item> _items = new List<Item>();
        private List<Item> _sorted;
        private int _nextOrder;
        internal float lastTweenInsertTime;

        internal Sequence()
        {
            easeType = Ease.Linear;
        }

        internal void InsertTween(float atPosition, Tween t, bool prepend = false)
        {
            // Only the added tween is checked here. DOTween also refuses, with a warning, anything
            // added to a Sequence that has been killed or has already started. This stub accepts
            // such additions.
            if (t == null || !t.active || t.IsSequenced || t == this)
            {
                UnityEngine.Debug.LogWarning("DOTween: a tween that is null, killed or already nested cannot be added to a Sequence");
                return;
            }
            DOTween.Remove(t);
            atPosition += t.delay;
            t.delay = 0;
            t.elapsedDelay = 0;
            t.delayComplete = true;
            t.sequenceParent = this;
            t.autoKill = false;
            t.isSpeedBased = false;
            if (t.loops < 0)
            {
                t.loops = 1;
            }
            lastTweenInsertTime = atPosition;
            Add(new Item { tween = t, time = atPosition }, prepend);
            duration = Math.Max(duration, atPosition + t.FullDuration);
        }

        internal void InsertCallback(float atPosition, TweenCallback callback, bool prepend = false)
        {
            Add(new Item { callback = callback, time = atPosition }, prepend);
            duration = Math.Max(duration, atPosition);
        }

        /// <summary>Moves everything later by the given time, making room at the start.</summary>
        internal void Shift(float by)
        {
            foreach (var item in _items)
            {
                item.time += by;
            }
            duration += by;
        }

        private void Add(Item item, bool prepend)
        {
            item.order = prepend ? -(++_nextOrder) : ++_nextOrder;
            _items.Add(item);
            _sorted = null;
        }

        private List<Item> Sorted
        {
            get
            {
                if (_sorted == null)
                {
                    _sorted = _items.OrderBy(item => item.time).ThenBy(item => item.order).ToList();
                }
                return _sorted;
            }
        }

        internal override void KillChildren()
        {
            foreach (var item in _items)
            {
                if (item.tween != null)
                {
                    item.tween.DoKill();
                }
            }
        }

        private float Eased(int loopIndex, float position)
        {
            float played = Directional(loopIndex, position);
            return duration * EaseManager.Evaluate(easeType, played, duration, easeOvershootOrAmplitude, easePeriod);
        }

        internal override void Apply(float from, float to, bool first, bool withCallbacks)
        {
            int fromLoop = LoopIndex(from);
            int toLoop = LoopIndex(to);
            float target = Eased(toLoop, PositionInLoop(to, toLoop));
            if (first)
            {
                Walk(0, target, true, withCallbacks);
                return;
            }
            float start = Eased(fromLoop, PositionInLoop(from, fromLoop));
            if (fromLoop == toLoop)
            {
                Walk(start, target, false, withCallbacks);
            }
            else if (toLoop > fromLoop)
            {
                Walk(start, Eased(fromLoop, duration), false, withCallbacks);
                Walk(Eased(fromLoop, duration), Eased(toLoop, 0), false, withCallbacks);
                Walk(Eased(toLoop, 0), target, false, withCallbacks);
            }
            else
            {
                Walk(start, Eased(fromLoop, 0), false, withCallbacks);
                Walk(Eased(fromLoop, 0), Eased(toLoop, duration), false, withCallbacks);
                Walk(Eased(toLoop, duration), target, false, withCallbacks);
            }
        }

        /// <summary>Moves the timeline from a to b (sequence time within one loop).</summary>
        private void Walk(float a, float b, bool first, bool withCallbacks)
        {
            var items = Sorted;
            if (b > a || first)
            {
                foreach (var item in items)
                {
                    if (!active || item.time > b)
                    {
                        break;
                    }
                    if (item.tween == null)
                    {
                        if (!item.fired)
                        {
                            item.fired = true;
                            if (withCallbacks)
                            {
                                Fire(item.callback);
                            }
                        }
                        continue;
                    }
                    float local = Math.Min(b - item.time, item.tween.FullDuration);
                    if (!item.tween.applied || item.tween.fullPosition != local)
                    {
                        item.tween.DoGoto(local, withCallbacks);
                    }
                }
            }
            else if (b < a)
            {
                for (int i = items.Count - 1; i >= 0 && active; i--)
                {
                    var item = items[i];
                    if (item.tween == null)
                    {
                        if (item.time > b || b <= 0)
                        {
                            item.fired = false;
                        }
                        continue;
                    }
                    float local = Math.Max(0, b - item.time);
                    if (item.tween.applied && item.tween.fullPosition != local)
                    {
                        item.tween.DoGoto(local, withCallbacks);
                    }
                }
            }
        }
    }
}
