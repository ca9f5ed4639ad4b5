// Stand-in for DOTween Pro's DOTweenAnimation component: the tween set up on a GameObject (move,
// rotate, scale, colour, fade, text, punch, shake, camera size, UI size) with its end value,
// duration, ease, delay and loops. It makes the tween on Awake, on its target (the given component,
// else the fitting one on its GameObject), plays it if autoPlay is set, and is driven by DOPlay,
// DOPlayBackwards, DOPlayForward and DORestart.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public class DOTweenAnimation : MonoBehaviour
    {
        public enum AnimationType
        {
            None,
            Move,
            LocalMove,
            Rotate,
            LocalRotate,
            Scale,
            Color,
            Fade,
            Text,
            PunchPosition,
            PunchRotation,
            PunchScale,
            ShakePosition,
            ShakeRotation,
            ShakeScale,
            CameraAspect,
            CameraBackgroundColor,
            CameraFieldOfView,
            CameraOrthoSize,
            CameraPixelRect,
            CameraRect,
            UIWidthHeight
        }

        public AnimationType animationType;
        public Component target;
        public float duration = 1;
        public float delay;
        public Ease easeType = Ease.OutQuad;
        public int loops = 1;
        public LoopType loopType = LoopType.Restart;
        public string id = "";
        public bool isRelative;
        public bool isFrom;
        public bool isIndependentUpdate;
        public bool autoPlay = true;
        public bool autoKill = true;
        public float endValueFloat;
        public Vector3 endValueV3;
        public Vector2 endValueV2;
        public Color endValueColor = new Color(1, 1, 1, 1);
        public string endValueString = "";
        public int optionalInt0 = 10;
        public float optionalFloat0 = 1;
        public bool optionalBool0;

        [NonSerialized]
        public Tween tween;

        private void Awake()
        {
            CreateTween();
        }

        private T Target<T>() where T : Component
        {
            return target as T ?? GetComponent<T>();
        }

        private void CreateTween()
        {
            Tween t = MakeTween();
            if (t == null)
            {
                return;
            }
            if (isFrom && t is Tweener tweener)
            {
                tweener.From(isRelative);
            }
            else
            {
                t.SetRelative(isRelative);
            }
            t.SetDelay(delay).SetLoops(loops, loopType).SetAutoKill(autoKill).SetUpdate(isIndependentUpdate).OnKill(() => tween = null);
            if (animationType < AnimationType.PunchPosition || animationType > AnimationType.ShakeScale)
            {
                t.SetEase(easeType);
            }
            if (!string.IsNullOrEmpty(id))
            {
                t.SetId(id);
            }
            tween = t;
            if (!autoPlay)
            {
                tween.Pause();
            }
        }

        private Tween MakeTween()
        {
            var transform = target as Transform ?? this.transform;
            switch (animationType)
            {
                case AnimationType.Move:
                    return transform is RectTransform rect ? (Tween) rect.DOAnchorPos(endValueV3, duration, optionalBool0) : transform.DOMove(endValueV3, duration, optionalBool0);
                case AnimationType.LocalMove: return transform.DOLocalMove(endValueV3, duration, optionalBool0);
                case AnimationType.Rotate: return transform.DORotate(endValueV3, duration);
                case AnimationType.LocalRotate: return transform.DOLocalRotate(endValueV3, duration);
                case AnimationType.Scale: return transform.DOScale(optionalBool0 ? new Vector3(endValueFloat, endValueFloat, endValueFloat) : endValueV3, duration);
                case AnimationType.Color:
                case AnimationType.Fade:
                    return ColorTween();
                case AnimationType.Text:
                    var text = Target<Text>();
                    return text != null ? text.DOText(endValueString, duration) : (Tween) Target<TMPro.TMP_Text>()?.DOText(endValueString, duration);
                case AnimationType.PunchScale: return transform.DOPunchScale(endValueV3, duration, optionalInt0, optionalFloat0);
                case AnimationType.ShakePosition: return transform.DOShakePosition(duration, endValueV3, optionalInt0, optionalFloat0, optionalBool0);
                case AnimationType.CameraOrthoSize: return Target<Camera>()?.DOOrthoSize(endValueFloat, duration);
                case AnimationType.UIWidthHeight: return (transform as RectTransform)?.DOSizeDelta(endValueV2, duration);
                case AnimationType.None:
                    return null;
                // PunchPosition, PunchRotation, ShakeRotation, ShakeScale and the camera types
                // other than CameraOrthoSize land here and get no tween in this stub, while
                // DOTweenAnimation makes a tween for each of them.
                default:
                    Debug.LogWarning("DOTweenAnimation: " + animationType + " is not played by this stand-in");
                    return null;
            }
        }

        private Tween ColorTween()
        {
            bool fade = animationType == AnimationType.Fade;
            var graphic = Target<Graphic>();
            if (graphic != null)
            {
                return fade ? graphic.DOFade(endValueFloat, duration) : graphic.DOColor(endValueColor, duration);
            }
            var sprite = Target<SpriteRenderer>();
            if (sprite != null)
            {
                return fade ? sprite.DOFade(endValueFloat, duration) : sprite.DOColor(endValueColor, duration);
            }
            var group = Target<CanvasGroup>();
            return fade && group != null ? group.DOFade(endValueFloat, duration) : null;
        }

        public void DOPlay()
        {
            if (tween != null)
            {
                tween.Play();
            }
        }

        public void DOPlayBackwards()
        {
            if (tween != null)
            {
                tween.PlayBackwards();
            }
        }

        public void DOPlayForward()
        {
            if (tween != null)
            {
                tween.PlayForward();
            }
        }

        public void DORestart()
        {
            if (tween == null)
            {
                CreateTween();
            }
            if (tween != null)
            {
                tween.Restart();
            }
        }
    }
}
