// Stand-in for DOTween Pro's DOTweenPath component: moves its GameObject along the waypoints it
// holds (wps, from where the object stands), with the duration, ease, delay and loops it is given.
// The tween is made on Awake and plays at once if autoPlay is set; DORestart(true) on a relative
// path first carries the waypoints along to the object's current position.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using DG.Tweening.Plugins;
using DG.Tweening.Plugins.Core.PathCore;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening
{
    public class DOTweenPath : MonoBehaviour
    {
        public float delay;
        public float duration = 1;
        public Ease easeType = Ease.OutQuad;
        public int loops = 1;
        public LoopType loopType = LoopType.Restart;
        public string id = "";
        public bool isSpeedBased;
        public bool autoPlay = true;
        public bool autoKill = true;
        public bool relative;
        public bool isLocal;
        public bool isClosedPath;
        public int pathResolution = 10;
        public PathType pathType = PathType.Linear;
        public PathMode pathMode = PathMode.Full3D;
        public List<Vector3> wps = new List<Vector3>();

        [NonSerialized]
        public Tween tween;

        [NonSerialized]
        private Vector3 _lastSrcPosition;

        private void Awake()
        {
            CreateTween();
        }

        private void CreateTween()
        {
            _lastSrcPosition = transform.position;
            if (wps == null || wps.Count == 0)
            {
                return;
            }
            var t = isLocal
                ? DOTween.To(PathPlugin.Instance, () => transform.localPosition, x => transform.localPosition = x,
                    new Path(pathType, wps.ToArray(), pathResolution), duration)
                : transform.DOPath(wps.ToArray(), duration, pathType, pathMode, pathResolution);
            t.SetTarget(transform);
            t.plugOptions.mode = pathMode;
            t.plugOptions.isClosedPath = isClosedPath;
            t.SetDelay(delay).SetEase(easeType).SetLoops(loops, loopType).SetAutoKill(autoKill).SetSpeedBased(isSpeedBased);
            if (!string.IsNullOrEmpty(id))
            {
                t.SetId(id);
            }
            t.OnKill(() => tween = null);
            tween = t;
            if (!autoPlay)
            {
                tween.Pause();
            }
        }

        public void DOPlay()
        {
            if (tween != null)
            {
                tween.Play();
            }
        }

        /// <summary>Plays the path again from its start; fromHere re-lays a relative path from the
        /// object's current position.</summary>
        public void DORestart(bool fromHere = false)
        {
            if (fromHere && relative && !isLocal && transform.position != _lastSrcPosition)
            {
                var shift = transform.position - _lastSrcPosition;
                for (int i = 0; i < wps.Count; i++)
                {
                    wps[i] += shift;
                }
                if (tween != null)
                {
                    var old = tween;
                    tween = null;
                    old.onKill = null;
                    old.Kill();
                }
                CreateTween();
            }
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
