// Stand-in for DOTween (Demigiant): TweenerCore, a tweener of one value reached through a getter
// and a setter, and the plugin options it carries (DG.Tweening.Plugins.Options). The start value is
// read from the getter when the tweener starts; SetRelative makes the end value an offset from it.
using DG.Tweening.Plugins;
using DG.Tweening.Plugins.Core.PathCore;
using UnityEngine;

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();

    public delegate void DOSetter<in T>(T pNewValue);

    public class TweenerCore<T1, T2, TPlugOptions> : Tweener where TPlugOptions : struct
    {
        public T2 startValue;
        public T2 endValue;
        public T2 changeValue;
        public TPlugOptions plugOptions;
        public DOGetter<T1> getter;
        public DOSetter<T1> setter;
        internal readonly TweenPlugin<T1, T2, TPlugOptions> plugin;
        private bool _fromSet;

        internal TweenerCore(TweenPlugin<T1, T2, TPlugOptions> plugin, DOGetter<T1> getter, DOSetter<T1> setter, T2 endValue, float duration)
        {
            this.plugin = plugin;
            this.getter = getter;
            this.setter = setter;
            this.endValue = endValue;
            this.duration = duration;
        }

        internal override void Startup()
        {
            if (!_fromSet)
            {
                plugin.Setup(this);
                startValue = plugin.ConvertToStartValue(this, getter());
                if (isRelative)
                {
                    plugin.SetRelativeEndValue(this);
                }
            }
            plugin.SetChangeValue(this);
            if (isSpeedBased)
            {
                // The duration set at creation is the speed in units per second.
                duration = plugin.GetSpeedBasedDuration(this, duration);
            }
        }

        internal override void SetFrom(bool relative)
        {
            plugin.Setup(this);
            var current = plugin.ConvertToStartValue(this, getter());
            startValue = current;
            if (relative)
            {
                plugin.SetRelativeEndValue(this);
            }
            startValue = endValue;
            endValue = current;
            _fromSet = true;
            plugin.SetChangeValue(this);
            ApplyValue(0, 0);
        }

        internal override void ApplyValue(float eased, int loopIndex)
        {
            setter(plugin.Evaluate(this, eased, loopIndex));
        }
    }
}

namespace DG.Tweening.Plugins.Options
{
    public struct FloatOptions
    {
        public bool snapping;
    }

    public struct VectorOptions
    {
        public AxisConstraint axisConstraint;
        public bool snapping;
    }

    public struct ColorOptions
    {
        public bool alphaOnly;
    }

    public struct QuaternionOptions
    {
        public RotateMode rotateMode;
        public AxisConstraint axisConstraint;
        public Vector3 up;
        internal bool lookAt;
        internal Vector3 lookAtPosition;
        internal Transform lookAtTransform;
    }

    public struct StringOptions
    {
        public bool richTextEnabled;
    }

    public struct PathOptions
    {
        public PathMode mode;
        public bool isClosedPath;
        public AxisConstraint lockPositionAxis;
        public AxisConstraint lockRotationAxis;
    }

    /// <summary>The share of the duration each point of a punch or shake takes.</summary>
    public struct Vector3ArrayOptions
    {
        public float[] durations;
        public bool snapping;
    }
}
