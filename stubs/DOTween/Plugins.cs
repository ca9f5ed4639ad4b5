// Stand-in for DOTween (Demigiant): the plugins that compute a tweener's value from its start,
// change and eased time, one per value kind (float, Vector2/3, Color, rotation, string, path,
// punch/shake point series). Axis constraints, snapping, incremental loops and speed-based
// durations are handled here.
using System;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Core.PathCore;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening.Plugins
{
    public abstract class TweenPlugin<T1, T2, TPlugOptions> where TPlugOptions : struct
    {
        /// <summary>Settles values that depend on the scene at start (a look-at rotation).</summary>
        public virtual void Setup(TweenerCore<T1, T2, TPlugOptions> t)
        {
        }

        public abstract T2 ConvertToStartValue(TweenerCore<T1, T2, TPlugOptions> t, T1 value);

        public abstract void SetRelativeEndValue(TweenerCore<T1, T2, TPlugOptions> t);

        public abstract void SetChangeValue(TweenerCore<T1, T2, TPlugOptions> t);

        public abstract float GetSpeedBasedDuration(TweenerCore<T1, T2, TPlugOptions> t, float unitsXSecond);

        public abstract T1 Evaluate(TweenerCore<T1, T2, TPlugOptions> t, float eased, int loopIndex);

        protected static float Snap(float value, bool snapping)
        {
            return snapping ? (float) Math.Round(value) : value;
        }
    }

    public sealed class FloatPlugin : TweenPlugin<float, float, FloatOptions>
    {
        public static readonly FloatPlugin Instance = new FloatPlugin();

        public override float ConvertToStartValue(TweenerCore<float, float, FloatOptions> t, float value) => value;

        public override void SetRelativeEndValue(TweenerCore<float, float, FloatOptions> t) => t.endValue = t.startValue + t.endValue;

        public override void SetChangeValue(TweenerCore<float, float, FloatOptions> t) => t.changeValue = t.endValue - t.startValue;

        public override float GetSpeedBasedDuration(TweenerCore<float, float, FloatOptions> t, float unitsXSecond) =>
            Math.Abs(t.changeValue) / unitsXSecond;

        public override float Evaluate(TweenerCore<float, float, FloatOptions> t, float eased, int loopIndex) =>
            Snap(t.startValue + t.changeValue * (loopIndex + eased), t.plugOptions.snapping);
    }

    public sealed class Vector2Plugin : TweenPlugin<Vector2, Vector2, VectorOptions>
    {
        public static readonly Vector2Plugin Instance = new Vector2Plugin();

        public override Vector2 ConvertToStartValue(TweenerCore<Vector2, Vector2, VectorOptions> t, Vector2 value) => value;

        public override void SetRelativeEndValue(TweenerCore<Vector2, Vector2, VectorOptions> t) => t.endValue = t.startValue + t.endValue;

        public override void SetChangeValue(TweenerCore<Vector2, Vector2, VectorOptions> t) => t.changeValue = t.endValue - t.startValue;

        public override float GetSpeedBasedDuration(TweenerCore<Vector2, Vector2, VectorOptions> t, float unitsXSecond)
        {
            var change = t.changeValue;
            switch (t.plugOptions.axisConstraint)
            {
                case AxisConstraint.X: return Math.Abs(change.x) / unitsXSecond;
                case AxisConstraint.Y: return Math.Abs(change.y) / unitsXSecond;
                default: return change.magnitude / unitsXSecond;
            }
        }

        public override Vector2 Evaluate(TweenerCore<Vector2, Vector2, VectorOptions> t, float eased, int loopIndex)
        {
            var value = t.startValue + t.changeValue * (loopIndex + eased);
            bool snap = t.plugOptions.snapping;
            switch (t.plugOptions.axisConstraint)
            {
                case AxisConstraint.X:
                    {
                        var current = t.getter();
                        current.x = Snap(value.x, snap);
                        return current;
                    }
                case AxisConstraint.Y:
                    {
                        var current = t.getter();
                        current.y = Snap(value.y, snap);
                        return current;
                    }
                default:
                    return new Vector2(Snap(value.x, snap), Snap(value.y, snap));
            }
        }
    }

    public sealed class Vector3Plugin : TweenPlugin<Vector3, Vector3, VectorOptions>
    {
        public static readonly Vector3Plugin Instance = new Vector3Plugin();

        public override Vector3 ConvertToStartValue(TweenerCore<Vector3, Vector3, VectorOptions> t, Vector3 value) => value;

        public override void SetRelativeEndValue(TweenerCore<Vector3, Vector3, VectorOptions> t) => t.endValue = t.startValue + t.endValue;

        public override void SetChangeValue(TweenerCore<Vector3, Vector3, VectorOptions> t) => t.changeValue = t.endValue - t.startValue;

        public override float GetSpeedBasedDuration(TweenerCore<Vector3, Vector3, VectorOptions> t, float unitsXSecond)
        {
            var change = t.changeValue;
            switch (t.plugOptions.axisConstraint)
            {
                case AxisConstraint.X: return Math.Abs(change.x) / unitsXSecond;
                case AxisConstraint.Y: return Math.Abs(change.y) / unitsXSecond;
                case AxisConstraint.Z: return Math.Abs(change.z) / unitsXSecond;
                default: return change.magnitude / unitsXSecond;
            }
        }

        public override Vector3 Evaluate(TweenerCore<Vector3, Vector3, VectorOptions> t, float eased, int loopIndex)
        {
            var value = t.startValue + t.changeValue * (loopIndex + eased);
            bool snap = t.plugOptions.snapping;
            switch (t.plugOptions.axisConstraint)
            {
                case AxisConstraint.X:
                    {
                        var current = t.getter();
                        current.x = Snap(value.x, snap);
                        return current;
                    }
                case AxisConstraint.Y:
                    {
                        var current = t.getter();
                        current.y = Snap(value.y, snap);
                        return current;
                    }
                case AxisConstraint.Z:
                    {
                        var current = t.getter();
                        current.z = Snap(value.z, snap);
                        return current;
                    }
                default:
                    return new Vector3(Snap(value.x, snap), Snap(value.y, snap), Snap(value.z, snap));
            }
        }
    }

    public sealed class ColorPlugin : TweenPlugin<Color, Color, ColorOptions>
    {
        public static readonly ColorPlugin Instance = new ColorPlugin();

        public override Color ConvertToStartValue(TweenerCore<Color, Color, ColorOptions> t, Color value) => value;

        public override void SetRelativeEndValue(TweenerCore<Color, Color, ColorOptions> t) => t.endValue = t.startValue + t.endValue;

        public override void SetChangeValue(TweenerCore<Color, Color, ColorOptions> t) => t.changeValue = t.endValue - t.startValue;

        public override float GetSpeedBasedDuration(TweenerCore<Color, Color, ColorOptions> t, float unitsXSecond) => 1f / unitsXSecond;

        public override Color Evaluate(TweenerCore<Color, Color, ColorOptions> t, float eased, int loopIndex)
        {
            var value = t.startValue + t.changeValue * (loopIndex + eased);
            if (!t.plugOptions.alphaOnly)
            {
                return value;
            }
            var current = t.getter();
            current.a = value.a;
            return current;
        }
    }

    /// <summary>Rotations, tweened as Euler angles.</summary>
    public sealed class QuaternionPlugin : TweenPlugin<Quaternion, Vector3, QuaternionOptions>
    {
        public static readonly QuaternionPlugin Instance = new QuaternionPlugin();

        public override void Setup(TweenerCore<Quaternion, Vector3, QuaternionOptions> t)
        {
            if (!t.plugOptions.lookAt)
            {
                return;
            }
            var transform = (Transform) t.target;
            var towards = t.plugOptions.lookAtTransform != null ? t.plugOptions.lookAtTransform.position : t.plugOptions.lookAtPosition;
            var direction = towards - transform.position;
            var current = transform.eulerAngles;
            var look = direction == Vector3.zero ? current : Quaternion.LookRotation(direction, t.plugOptions.up).eulerAngles;
            switch (t.plugOptions.axisConstraint)
            {
                case AxisConstraint.X: look = new Vector3(look.x, current.y, current.z); break;
                case AxisConstraint.Y: look = new Vector3(current.x, look.y, current.z); break;
                case AxisConstraint.Z: look = new Vector3(current.x, current.y, look.z); break;
            }
            t.endValue = look;
        }

        public override Vector3 ConvertToStartValue(TweenerCore<Quaternion, Vector3, QuaternionOptions> t, Quaternion value) => value.eulerAngles;

        public override void SetRelativeEndValue(TweenerCore<Quaternion, Vector3, QuaternionOptions> t) => t.endValue = t.startValue + t.endValue;

        public override void SetChangeValue(TweenerCore<Quaternion, Vector3, QuaternionOptions> t)
        {
            var mode = t.plugOptions.rotateMode;
            if (mode == RotateMode.Fast && !t.isRelative)
            {
                var change = t.endValue - t.startValue;
                t.changeValue = new Vector3(Shortest(change.x), Shortest(change.y), Shortest(change.z));
            }
            else if (mode == RotateMode.FastBeyond360 || t.isRelative)
            {
                t.changeValue = t.endValue - t.startValue;
            }
            else
            {
                t.changeValue = t.endValue;
            }
        }

        private static float Shortest(float degrees)
        {
            degrees %= 360;
            if (degrees > 180)
            {
                degrees -= 360;
            }
            else if (degrees < -180)
            {
                degrees += 360;
            }
            return degrees;
        }

        public override float GetSpeedBasedDuration(TweenerCore<Quaternion, Vector3, QuaternionOptions> t, float unitsXSecond) =>
            t.changeValue.magnitude / unitsXSecond;

        public override Quaternion Evaluate(TweenerCore<Quaternion, Vector3, QuaternionOptions> t, float eased, int loopIndex)
        {
            var turned = t.changeValue * (loopIndex + eased);
            switch (t.plugOptions.rotateMode)
            {
                case RotateMode.WorldAxisAdd when !t.isRelative:
                    return Quaternion.Euler(turned) * Quaternion.Euler(t.startValue);
                case RotateMode.LocalAxisAdd when !t.isRelative:
                    return Quaternion.Euler(t.startValue) * Quaternion.Euler(turned);
                default:
                    return Quaternion.Euler(t.startValue + turned);
            }
        }
    }

    /// <summary>Text written over the old one letter by letter.</summary>
    public sealed class StringPlugin : TweenPlugin<string, string, StringOptions>
    {
        public static readonly StringPlugin Instance = new StringPlugin();

        public override string ConvertToStartValue(TweenerCore<string, string, StringOptions> t, string value) => value ?? "";

        public override void SetRelativeEndValue(TweenerCore<string, string, StringOptions> t) => t.endValue = t.startValue + t.endValue;

        public override void SetChangeValue(TweenerCore<string, string, StringOptions> t) => t.changeValue = t.endValue ?? "";

        public override float GetSpeedBasedDuration(TweenerCore<string, string, StringOptions> t, float unitsXSecond) =>
            t.changeValue.Length / unitsXSecond;

        /// <summary>
        /// The rich-text option is never read here and no scramble characters are written, so tags
        /// in the text are revealed one letter at a time like any other characters. DOTween with
        /// richTextEnabled on (its default) keeps tags whole while the text is written, and it can
        /// fill the part not yet written with scrambled characters.
        /// </summary>
        public override string Evaluate(TweenerCore<string, string, StringOptions> t, float eased, int loopIndex)
        {
            string end = t.changeValue;
            int count = Math.Max(0, Math.Min(end.Length, (int) Math.Round(end.Length * eased)));
            return end.Substring(0, count) + (t.startValue.Length > count ? t.startValue.Substring(count) : "");
        }
    }

    public sealed class PathPlugin : TweenPlugin<Vector3, Path, PathOptions>
    {
        public static readonly PathPlugin Instance = new PathPlugin();

        public override Path ConvertToStartValue(TweenerCore<Vector3, Path, PathOptions> t, Vector3 value)
        {
            t.endValue.Build(value, t.isRelative, t.plugOptions.isClosedPath);
            return t.endValue;
        }

        public override void SetRelativeEndValue(TweenerCore<Vector3, Path, PathOptions> t)
        {
        }

        public override void SetChangeValue(TweenerCore<Vector3, Path, PathOptions> t)
        {
            t.changeValue = t.endValue;
        }

        public override float GetSpeedBasedDuration(TweenerCore<Vector3, Path, PathOptions> t, float unitsXSecond) =>
            t.endValue.length / unitsXSecond;

        public override Vector3 Evaluate(TweenerCore<Vector3, Path, PathOptions> t, float eased, int loopIndex)
        {
            var point = t.endValue.GetPoint(eased);
            var locked = t.plugOptions.lockPositionAxis;
            if (locked != AxisConstraint.None)
            {
                var current = t.getter();
                if ((locked & AxisConstraint.X) != 0)
                {
                    point.x = current.x;
                }
                if ((locked & AxisConstraint.Y) != 0)
                {
                    point.y = current.y;
                }
                if ((locked & AxisConstraint.Z) != 0)
                {
                    point.z = current.z;
                }
            }
            return point;
        }
    }

    /// <summary>Punches and shakes: a series of offsets from the start value, each reached in its
    /// share of the duration, the last one being no offset.</summary>
    public sealed class Vector3ArrayPlugin : TweenPlugin<Vector3, Vector3[], Vector3ArrayOptions>
    {
        public static readonly Vector3ArrayPlugin Instance = new Vector3ArrayPlugin();

        private Vector3 Origin(TweenerCore<Vector3, Vector3[], Vector3ArrayOptions> t) => t.startValue[0];

        public override Vector3[] ConvertToStartValue(TweenerCore<Vector3, Vector3[], Vector3ArrayOptions> t, Vector3 value) =>
            new[] { value };

        public override void SetRelativeEndValue(TweenerCore<Vector3, Vector3[], Vector3ArrayOptions> t)
        {
        }

        public override void SetChangeValue(TweenerCore<Vector3, Vector3[], Vector3ArrayOptions> t) => t.changeValue = t.endValue;

        public override float GetSpeedBasedDuration(TweenerCore<Vector3, Vector3[], Vector3ArrayOptions> t, float unitsXSecond) =>
            1f / unitsXSecond;

        public override Vector3 Evaluate(TweenerCore<Vector3, Vector3[], Vector3ArrayOptions> t, float eased, int loopIndex)
        {
            var offsets = t.endValue;
            var shares = t.plugOptions.durations;
            var previous = Vector3.zero;
            float elapsed = Mathf.Clamp01(eased);
            for (int i = 0; i < offsets.Length; i++)
            {
                if (elapsed <= shares[i] || i == offsets.Length - 1)
                {
                    float fraction = shares[i] > 0 ? Mathf.Clamp01(elapsed / shares[i]) : 1;
                    var offset = previous + (offsets[i] - previous) * fraction;
                    var value = Origin(t) + offset;
                    return t.plugOptions.snapping
                        ? new Vector3(Snap(value.x, true), Snap(value.y, true), Snap(value.z, true))
                        : value;
                }
                elapsed -= shares[i];
                previous = offsets[i];
            }
            return Origin(t);
        }
    }
}
