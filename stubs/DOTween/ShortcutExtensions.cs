// Stand-in for DOTween (Demigiant): the shortcut tweens on engine and UI components (DOMove,
// DOScale, DORotate, DOFade, DOColor, DOAnchorPos, DOPath, DOJump, DOShakePosition, DOPunchScale,
// DOText, ...) and the per-target control shortcuts (DOKill, DORestart, DOPlayBackwards). Each
// tween's target is the component, so DOKill and DOTween.Kill(target) find it.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using DG.Tweening.Plugins;
using DG.Tweening.Plugins.Core.PathCore;
using DG.Tweening.Plugins.Options;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        private static TweenerCore<Vector3, Vector3, VectorOptions> Vector3Tween(object target, DOGetter<Vector3> getter,
            DOSetter<Vector3> setter, Vector3 endValue, float duration, AxisConstraint axis, bool snapping)
        {
            var t = DOTween.To(getter, setter, endValue, duration).SetTarget(target);
            t.plugOptions.axisConstraint = axis;
            t.plugOptions.snapping = snapping;
            return t;
        }

        private static TweenerCore<Vector2, Vector2, VectorOptions> Vector2Tween(RectTransform target, Vector2 endValue,
            float duration, AxisConstraint axis, bool snapping, bool size)
        {
            var t = size
                ? DOTween.To(() => target.sizeDelta, x => target.sizeDelta = x, endValue, duration)
                : DOTween.To(() => target.anchoredPosition, x => target.anchoredPosition = x, endValue, duration);
            t.SetTarget(target);
            t.plugOptions.axisConstraint = axis;
            t.plugOptions.snapping = snapping;
            return t;
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return Vector3Tween(target, () => target.position, x => target.position = x, endValue, duration, AxisConstraint.None, snapping);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Vector3Tween(target, () => target.position, x => target.position = x, new Vector3(endValue, 0, 0), duration, AxisConstraint.X, snapping);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Vector3Tween(target, () => target.position, x => target.position = x, new Vector3(0, endValue, 0), duration, AxisConstraint.Y, snapping);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return Vector3Tween(target, () => target.localPosition, x => target.localPosition = x, endValue, duration, AxisConstraint.None, snapping);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Vector3Tween(target, () => target.localPosition, x => target.localPosition = x, new Vector3(0, endValue, 0), duration, AxisConstraint.Y, snapping);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return Vector3Tween(target, () => target.localScale, x => target.localScale = x, endValue, duration, AxisConstraint.None, false);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform target, float endValue, float duration)
        {
            return DOScale(target, new Vector3(endValue, endValue, endValue), duration);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScaleY(this Transform target, float endValue, float duration)
        {
            return Vector3Tween(target, () => target.localScale, x => target.localScale = x, new Vector3(0, endValue, 0), duration, AxisConstraint.Y, false);
        }

        public static TweenerCore<Quaternion, Vector3, QuaternionOptions> DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            var t = DOTween.To(QuaternionPlugin.Instance, () => target.rotation, x => target.rotation = x, endValue, duration);
            t.SetTarget(target);
            t.plugOptions.rotateMode = mode;
            return t;
        }

        public static TweenerCore<Quaternion, Vector3, QuaternionOptions> DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            var t = DOTween.To(QuaternionPlugin.Instance, () => target.localRotation, x => target.localRotation = x, endValue, duration);
            t.SetTarget(target);
            t.plugOptions.rotateMode = mode;
            return t;
        }

        /// <summary>Turns the transform to face the given point (worked out when the tween starts).</summary>
        public static Tweener DOLookAt(this Transform target, Vector3 towards, float duration, AxisConstraint axisConstraint = AxisConstraint.None, Vector3? up = null)
        {
            var t = DOTween.To(QuaternionPlugin.Instance, () => target.rotation, x => target.rotation = x, Vector3.zero, duration);
            t.SetTarget(target);
            t.plugOptions.lookAt = true;
            t.plugOptions.lookAtPosition = towards;
            t.plugOptions.axisConstraint = axisConstraint;
            t.plugOptions.up = up ?? Vector3.up;
            return t;
        }

        /// <summary>Moves to endValue in numJumps hops of height jumpPower.</summary>
        public static Sequence DOJump(this Transform target, Vector3 endValue, float jumpPower, int numJumps, float duration, bool snapping = false)
        {
            if (numJumps < 1)
            {
                numJumps = 1;
            }
            float startPosY = target.position.y;
            float offsetY = -1;
            bool offsetYSet = false;
            Sequence s = DOTween.Sequence();
            s.Append(DOTween.To(() => target.position, x => target.position = x, new Vector3(endValue.x, 0, 0), duration)
                    .SetOptions(AxisConstraint.X, snapping).SetEase(Ease.Linear))
                .Join(DOTween.To(() => target.position, x => target.position = x, new Vector3(0, 0, endValue.z), duration)
                    .SetOptions(AxisConstraint.Z, snapping).SetEase(Ease.Linear))
                .Join(DOTween.To(() => target.position, x => target.position = x, new Vector3(0, jumpPower, 0), duration / (numJumps * 2))
                    .SetOptions(AxisConstraint.Y, snapping).SetEase(Ease.OutQuad).SetRelative()
                    .SetLoops(numJumps * 2, LoopType.Yoyo))
                .SetTarget(target).SetEase(DOTween.defaultEaseType);
            s.OnUpdate(() =>
            {
                if (!offsetYSet)
                {
                    offsetYSet = true;
                    offsetY = endValue.y - startPosY;
                }
                Vector3 position = target.position;
                position.y += DOVirtual.EasedValue(0, offsetY, s.ElapsedPercentage(), Ease.OutQuad);
                target.position = position;
            });
            return s;
        }

        /// <summary>Moves along the waypoints (the path starts at the current position).</summary>
        public static TweenerCore<Vector3, Path, PathOptions> DOPath(this Transform target, Vector3[] path, float duration,
            PathType pathType = PathType.Linear, PathMode pathMode = PathMode.Full3D, int resolution = 10, Color? gizmoColor = null)
        {
            // gizmoColor is never used here. In DOTween it sets the colour of the path drawn as a
            // gizmo in the editor's Scene view.
            var t = DOTween.To(PathPlugin.Instance, () => target.position, x => target.position = x, new Path(pathType, path, resolution), duration);
            t.SetTarget(target);
            t.plugOptions.mode = pathMode;
            return t;
        }

        public static Tweener DOShakePosition(this Transform target, float duration, float strength = 1, int vibrato = 10,
            float randomness = 90, bool snapping = false, bool fadeOut = true)
        {
            return DOShakePosition(target, duration, new Vector3(strength, strength, 0), vibrato, randomness, snapping, fadeOut);
        }

        public static Tweener DOShakePosition(this Transform target, float duration, Vector3 strength, int vibrato = 10,
            float randomness = 90, bool snapping = false, bool fadeOut = true)
        {
            return PointSeries(target, ShakeOffsets(duration, strength, vibrato, randomness, fadeOut), duration, snapping,
                () => target.localPosition, x => target.localPosition = x);
        }

        public static Tweener DOShakePosition(this Camera target, float duration, float strength = 3, int vibrato = 10,
            float randomness = 90, bool fadeOut = true)
        {
            return DOShakePosition(target, duration, new Vector3(strength, strength, 0), vibrato, randomness, fadeOut);
        }

        public static Tweener DOShakePosition(this Camera target, float duration, Vector3 strength, int vibrato = 10,
            float randomness = 90, bool fadeOut = true)
        {
            var transform = target.transform;
            return PointSeries(target, ShakeOffsets(duration, strength, vibrato, randomness, fadeOut), duration, false,
                () => transform.localPosition, x => transform.localPosition = x);
        }

        /// <summary>Pushes the scale by punch and springs back, overshooting by elasticity (0 to 1).</summary>
        public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1)
        {
            int count = Math.Max(2, (int) (vibrato * duration));
            var offsets = new Vector3[count];
            for (int i = 0; i < count - 1; i++)
            {
                float decay = (float) (count - 1 - i) / (count - 1);
                offsets[i] = i % 2 == 0 ? punch * decay : -punch * decay * Mathf.Clamp01(elasticity);
            }
            return PointSeries(target, offsets, duration, false, () => target.localScale, x => target.localScale = x);
        }

        private static Vector3[] ShakeOffsets(float duration, Vector3 strength, int vibrato, float randomness, bool fadeOut)
        {
            int count = Math.Max(2, (int) (vibrato * duration));
            var offsets = new Vector3[count];
            float angle = UnityEngine.Random.Range(0f, 360f);
            for (int i = 0; i < count - 1; i++)
            {
                float decay = fadeOut ? (float) (count - 1 - i) / (count - 1) : 1;
                angle += 180 + UnityEngine.Random.Range(-randomness, randomness);
                float radians = angle * Mathf.Deg2Rad;
                offsets[i] = new Vector3((float) Math.Cos(radians) * strength.x, (float) Math.Sin(radians) * strength.y,
                    UnityEngine.Random.Range(-1f, 1f) * strength.z) * decay;
            }
            return offsets;
        }

        private static Tweener PointSeries(object target, Vector3[] offsets, float duration, bool snapping,
            DOGetter<Vector3> getter, DOSetter<Vector3> setter)
        {
            var t = DOTween.To(Vector3ArrayPlugin.Instance, getter, setter, offsets, duration);
            t.SetTarget(target).SetEase(Ease.Linear);
            var shares = new float[offsets.Length];
            for (int i = 0; i < shares.Length; i++)
            {
                shares[i] = 1f / shares.Length;
            }
            t.plugOptions.durations = shares;
            t.plugOptions.snapping = snapping;
            return t;
        }

        public static TweenerCore<Vector2, Vector2, VectorOptions> DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        {
            return Vector2Tween(target, endValue, duration, AxisConstraint.None, snapping, false);
        }

        public static TweenerCore<Vector2, Vector2, VectorOptions> DOAnchorPosX(this RectTransform target, float endValue, float duration, bool snapping = false)
        {
            return Vector2Tween(target, new Vector2(endValue, 0), duration, AxisConstraint.X, snapping, false);
        }

        public static TweenerCore<Vector2, Vector2, VectorOptions> DOAnchorPosY(this RectTransform target, float endValue, float duration, bool snapping = false)
        {
            return Vector2Tween(target, new Vector2(0, endValue), duration, AxisConstraint.Y, snapping, false);
        }

        public static TweenerCore<Vector2, Vector2, VectorOptions> DOSizeDelta(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        {
            return Vector2Tween(target, endValue, duration, AxisConstraint.None, snapping, true);
        }

        private static TweenerCore<Color, Color, ColorOptions> ColorTween(object target, DOGetter<Color> getter, DOSetter<Color> setter,
            Color endValue, float duration, bool alphaOnly)
        {
            var t = DOTween.To(getter, setter, endValue, duration).SetTarget(target);
            t.plugOptions.alphaOnly = alphaOnly;
            return t;
        }

        public static TweenerCore<float, float, FloatOptions> DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return DOTween.To(() => target.alpha, x => target.alpha = x, endValue, duration).SetTarget(target);
        }

        public static TweenerCore<float, float, FloatOptions> DOFade(this AudioSource target, float endValue, float duration)
        {
            return DOTween.To(() => target.volume, x => target.volume = x, Mathf.Clamp01(endValue), duration).SetTarget(target);
        }

        public static TweenerCore<Color, Color, ColorOptions> DOFade(this Graphic target, float endValue, float duration)
        {
            return ColorTween(target, () => target.color, x => target.color = x, new Color(0, 0, 0, endValue), duration, true);
        }

        public static TweenerCore<Color, Color, ColorOptions> DOColor(this Graphic target, Color endValue, float duration)
        {
            return ColorTween(target, () => target.color, x => target.color = x, endValue, duration, false);
        }

        public static TweenerCore<Color, Color, ColorOptions> DOFade(this SpriteRenderer target, float endValue, float duration)
        {
            return ColorTween(target, () => target.color, x => target.color = x, new Color(0, 0, 0, endValue), duration, true);
        }

        public static TweenerCore<Color, Color, ColorOptions> DOColor(this SpriteRenderer target, Color endValue, float duration)
        {
            return ColorTween(target, () => target.color, x => target.color = x, endValue, duration, false);
        }

        public static TweenerCore<string, string, StringOptions> DOText(this Text target, string endValue, float duration,
            bool richTextEnabled = true, ScrambleMode scrambleMode = ScrambleMode.None, string scrambleChars = null)
        {
            // scrambleMode and scrambleChars are ignored here, so the text never shows scrambled
            // characters. DOTween keeps both in the tween's options and, for any mode other than
            // None, fills the part not yet written with random characters.
            var t = DOTween.To(StringPlugin.Instance, () => target.text, x => target.text = x, endValue, duration);
            t.SetTarget(target);
            t.plugOptions.richTextEnabled = richTextEnabled;
            return t;
        }

        public static TweenerCore<string, string, StringOptions> DOText(this TMP_Text target, string endValue, float duration,
            bool richTextEnabled = true, ScrambleMode scrambleMode = ScrambleMode.None, string scrambleChars = null)
        {
            // As in the Text overload, both scramble arguments are dropped, unlike DOTween.
            var t = DOTween.To(StringPlugin.Instance, () => target.text, x => target.text = x, endValue, duration);
            t.SetTarget(target);
            t.plugOptions.richTextEnabled = richTextEnabled;
            return t;
        }

        public static TweenerCore<float, float, FloatOptions> DOOrthoSize(this Camera target, float endValue, float duration)
        {
            return DOTween.To(() => target.orthographicSize, x => target.orthographicSize = x, endValue, duration).SetTarget(target);
        }

        public static TweenerCore<float, float, FloatOptions> DOValue(this Slider target, float endValue, float duration, bool snapping = false)
        {
            var t = DOTween.To(() => target.value, x => target.value = x, endValue, duration).SetTarget(target);
            t.plugOptions.snapping = snapping;
            return t;
        }

        public static Tweener DOHorizontalNormalizedPos(this ScrollRect target, float endValue, float duration, bool snapping = false)
        {
            var t = DOTween.To(() => target.horizontalNormalizedPosition, x => target.horizontalNormalizedPosition = x, endValue, duration).SetTarget(target);
            t.plugOptions.snapping = snapping;
            return t;
        }

        /// <summary>Kills the tweens whose target is this component; returns how many.</summary>
        public static int DOKill(this Component target, bool complete = false)
        {
            return DOTween.Kill(target, complete);
        }

        public static int DORestart(this Component target, bool includeDelay = true)
        {
            return DOTween.Restart(target, includeDelay);
        }

        public static int DOPlayBackwards(this Component target)
        {
            return DOTween.PlayBackwards(target);
        }
    }

    /// <summary>Tweens of no target: delayed calls and plain values.</summary>
    public static class DOVirtual
    {
        /// <summary>Calls back after the delay (by default on unscaled time, ignoring Time.timeScale).</summary>
        public static Tween DelayedCall(float delay, TweenCallback callback, bool ignoreTimeScale = true)
        {
            return DOTween.Sequence().AppendInterval(delay).OnStepComplete(callback).SetUpdate(UpdateType.Normal, ignoreTimeScale).SetAutoKill(true);
        }

        /// <summary>Tweens a float from one value to another, handing each new value to the callback.</summary>
        public static Tweener Float(float from, float to, float duration, TweenCallback<float> onVirtualUpdate)
        {
            float value = from;
            return DOTween.To(() => value, x =>
            {
                value = x;
                onVirtualUpdate(x);
            }, to, duration);
        }

        public static float EasedValue(float from, float to, float lifetimePercentage, Ease easeType)
        {
            return from + (to - from) * EaseManager.Evaluate(easeType, lifetimePercentage, 1, DOTween.defaultEaseOvershootOrAmplitude, DOTween.defaultEasePeriod);
        }
    }
}
