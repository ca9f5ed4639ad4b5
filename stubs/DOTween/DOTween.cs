// Stand-in for DOTween (Demigiant): the DOTween class (defaults, creation, global control) and the
// hidden component that drives it. The first tween made creates a hidden "[DOTween]" GameObject
// whose Update/LateUpdate/FixedUpdate advance every playing tween by Time.deltaTime
// (Time.unscaledDeltaTime for tweens set to independent update).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        public static Ease defaultEaseType = Ease.OutQuad;
        public static float defaultEaseOvershootOrAmplitude = 1.70158f;
        public static float defaultEasePeriod = 0;
        public static bool defaultAutoKill = true;
        public static float timeScale = 1f;

        private static readonly List<Tween> _tweens = new List<Tween>();
        private static DOTweenComponent _component;

        internal static DOTweenComponent Component
        {
            get
            {
                if (_component == null)
                {
                    var go = new GameObject("[DOTween]");
                    // The object is hidden from the Hierarchy window in this stub, whereas
                    // DOTween's own [DOTween] object is listed there under DontDestroyOnLoad while
                    // the game plays.
                    go.hideFlags = HideFlags.HideInHierarchy;
                    UnityEngine.Object.DontDestroyOnLoad(go);
                    _component = go.AddComponent<DOTweenComponent>();
                }
                return _component;
            }
        }

        internal static T Register<T>(T t) where T : Tween
        {
            _tweens.Add(t);
            if (_component == null)
            {
                var unused = Component;
            }
            return t;
        }

        internal static void Remove(Tween t)
        {
            _tweens.Remove(t);
        }

        internal static void Update(UpdateType updateType, float deltaTime, float unscaledDeltaTime)
        {
            foreach (var t in _tweens.ToArray())
            {
                if (!t.active || !t.isPlaying || t.updateType != updateType)
                {
                    continue;
                }
                if (t.target is UnityEngine.Object unityTarget && unityTarget == null)
                {
                    // Safe mode: the target was destroyed, so the tween goes with it.
                    t.DoKill();
                    continue;
                }
                float dt = (t.isIndependentUpdate ? unscaledDeltaTime : deltaTime) * t.timeScale * timeScale;
                if (!t.delayComplete)
                {
                    t.elapsedDelay += dt;
                    if (t.elapsedDelay < t.delay)
                    {
                        continue;
                    }
                    dt = t.elapsedDelay - t.delay;
                    t.elapsedDelay = t.delay;
                    t.delayComplete = true;
                }
                t.DoGoto(t.fullPosition + (t.isBackwards ? -dt : dt));
                t.AfterComplete();
            }
        }

        internal static void LogSafeMode(Tween t, Exception ex)
        {
            UnityEngine.Debug.LogWarning("DOTween safe mode: an error in a tween (target " + t.target + ") was caught: " + ex);
        }

        public static Sequence Sequence()
        {
            return Register(new Sequence());
        }

        public static TweenerCore<float, float, FloatOptions> To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return Register(new TweenerCore<float, float, FloatOptions>(Plugins.FloatPlugin.Instance, getter, setter, endValue, duration));
        }

        public static TweenerCore<Vector2, Vector2, VectorOptions> To(DOGetter<Vector2> getter, DOSetter<Vector2> setter, Vector2 endValue, float duration)
        {
            return Register(new TweenerCore<Vector2, Vector2, VectorOptions>(Plugins.Vector2Plugin.Instance, getter, setter, endValue, duration));
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
        {
            return Register(new TweenerCore<Vector3, Vector3, VectorOptions>(Plugins.Vector3Plugin.Instance, getter, setter, endValue, duration));
        }

        public static TweenerCore<Color, Color, ColorOptions> To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration)
        {
            return Register(new TweenerCore<Color, Color, ColorOptions>(Plugins.ColorPlugin.Instance, getter, setter, endValue, duration));
        }

        internal static TweenerCore<T1, T2, TOptions> To<T1, T2, TOptions>(Plugins.TweenPlugin<T1, T2, TOptions> plugin,
            DOGetter<T1> getter, DOSetter<T1> setter, T2 endValue, float duration) where TOptions : struct
        {
            return Register(new TweenerCore<T1, T2, TOptions>(plugin, getter, setter, endValue, duration));
        }

        private static int Each(Func<Tween, bool> match, Action<Tween> action)
        {
            var found = _tweens.Where(t => t.active && match(t)).ToList();
            foreach (var t in found)
            {
                action(t);
            }
            return found.Count;
        }

        private static bool Matches(Tween t, object targetOrId)
        {
            return ReferenceEquals(t.target, targetOrId) || (t.id != null && t.id.Equals(targetOrId));
        }

        /// <summary>Kills the tweens whose target or id is the given one (completing them first if asked).</summary>
        public static int Kill(object targetOrId, bool complete = false)
        {
            return Each(t => Matches(t, targetOrId), t => Kill(t, complete));
        }

        public static int KillAll(bool complete = false)
        {
            return Each(t => true, t => Kill(t, complete));
        }

        internal static void Kill(Tween t, bool complete)
        {
            if (complete)
            {
                t.DoComplete(true);
            }
            t.DoKill();
        }

        /// <summary>
        /// Internal in this stub, so game code cannot call it, unlike DOTween's public
        /// DOTween.Restart, whose includeDelay defaults to true; the number returned counts the
        /// active tweens whose target or id matched.
        /// </summary>
        internal static int Restart(object targetOrId, bool includeDelay)
        {
            return Each(t => Matches(t, targetOrId), t => t.DoRestart(includeDelay));
        }

        /// <summary>
        /// Also internal here, unlike DOTween's public DOTween.PlayBackwards; each active tween
        /// whose target or id matches is set to play backwards.
        /// </summary>
        internal static int PlayBackwards(object targetOrId)
        {
            return Each(t => Matches(t, targetOrId), t =>
            {
                t.isBackwards = true;
                t.isPlaying = true;
            });
        }

        public static void Clear(bool destroy = false)
        {
            KillAll();
            if (destroy && _component != null)
            {
                UnityEngine.Object.Destroy(_component.gameObject);
                _component = null;
            }
        }

        /// <summary>Capacity only sizes DOTween's pools; here tweens are not pooled.</summary>
        public static void SetTweensCapacity(int tweenersCapacity, int sequencesCapacity)
        {
        }

        public static int TotalPlayingTweens()
        {
            return _tweens.Count(t => t.active && t.isPlaying);
        }

        internal static IEnumerator WaitForCompletion(Tween t)
        {
            while (t.active && !t.isComplete)
            {
                yield return null;
            }
        }
    }
}

namespace DG.Tweening.Core
{
    /// <summary>The hidden component whose player-loop messages advance the tweens.</summary>
    public class DOTweenComponent : MonoBehaviour
    {
        private void Update()
        {
            DOTween.Update(UpdateType.Normal, Time.deltaTime, Time.unscaledDeltaTime);
        }

        private void LateUpdate()
        {
            DOTween.Update(UpdateType.Late, Time.deltaTime, Time.unscaledDeltaTime);
        }

        private void FixedUpdate()
        {
            DOTween.Update(UpdateType.Fixed, Time.fixedDeltaTime, Time.fixedDeltaTime);
        }
    }
}
