/*
 * Plane animation helper. It relays fall, destroy, take-off, wave and self-square-shine cues to
 * single registered handlers, and swaps the plane's top sprite. Inspector fields hold the trail,
 * the plane object, eight DOTweenPath references, flight speed and easing, combo delays, and wave
 * settings. When the wave cue fires, the wave settings are copied into a new
 * ContainerShakeAwayParameters. Every handler is cleared on enable. Apart from the shine cue, an
 * unregistered cue throws when it fires.
 */
using System;
using DG.Tweening;
using UnityEngine;
using Zenject;

namespace Match3 {

    public class PlaneAnimationComponent : AnimationCompleteComponent
    {
        private Action startFallEvent;
        private Action startDestroyEvent;
        private Action startSelfSquareShineEvent;
        private Action takeOffEvent;
        private Action<ContainerShakeAwayParameters> startWaveEvent;

        public TrailRenderer trailRenderer;
        public GameObject planeObject;

        [Header("Plane Top Sprites")]
        public SpriteRenderer planeTopSpriteRenderer;
        public Sprite defaultPlaneTopSprite;
        public Sprite bombPlaneTopSprite;
        public Sprite fireworkPlaneTopSprite;

        [HeaderAttribute("Paths")]
        public DOTweenPath topLeftPath;
        public DOTweenPath topRightPath;
        public DOTweenPath bottomLeftPath;
        public DOTweenPath bottomRightPath;
        public DOTweenPath topPath;
        public DOTweenPath leftPath;
        public DOTweenPath rightPath;
        public DOTweenPath bottomPath;

        [Header("Plane parameters")]
        public float speed = 10;
        public Ease curveEaseType = Ease.InSine;
        public float ComboNormalDelayBetween = 0.25f;
        public float ComboBoosterDelayBetween = 0.15f;

        [Header("Wave parameters")]
        public float timeDelayParameter = 10;
        public float diffParameterA = 2.25f;
        public float diffParameterB = 2;
        public float firstEaseTime = 0.2f;
        public Ease firstEaseType = Ease.OutBack;
        public float secondEaseTime = 0.15f;
        public Ease secondEaseType = Ease.InSine;


        /// <summary>
        /// Runs on each enable through the base OnEnable. It drops the five plane handlers and the
        /// completion callback.
        /// </summary>
        public override void ClearEvents()
        {
            base.ClearEvents();
            startFallEvent = null;
            startDestroyEvent = null;
            startSelfSquareShineEvent = null;
            takeOffEvent = null;
            startWaveEvent = null;
        }
        /// <summary>
        /// Stores one handler. Registering again replaces it.
        /// </summary>
        public void RegisterStartFallEvent(Action startFallEvent)
        {
            this.startFallEvent = startFallEvent;
        }

        public void OnStartFall()
        {
            // No null check here, as with destroy, take-off and wave: the handler must be
            // registered after the latest enable.
            startFallEvent();
        }

        public void RegisterStartDestroyEvent(Action startDestroyEvent)
        {
            this.startDestroyEvent = startDestroyEvent;
        }

        public void OnStartDestroy()
        {
            startDestroyEvent();
        }

        public void RegisterTakeOffEvent(Action takeOffEvent)
        {
            this.takeOffEvent = takeOffEvent;
        }

        public void OnTakeOff()
        {
            takeOffEvent();
        }

        public void RegisterStartWaveEvent(Action<ContainerShakeAwayParameters> startWaveEvent)
        {
            this.startWaveEvent = startWaveEvent;
        }

        public void OnStartWave(GameObject waveParameters)
        {
            // Example: with the defaults, the handler receives 10, 2.25, 2, OutBack over 0.2 and
            // InSine over 0.15, in a new instance per call.
            var containerShakeAwayParameters = new ContainerShakeAwayParameters();
            containerShakeAwayParameters.timeDelayParameter = timeDelayParameter;
            containerShakeAwayParameters.diffParameterA = diffParameterA;
            containerShakeAwayParameters.diffParameterB = diffParameterB;
            containerShakeAwayParameters.firstEaseType = firstEaseType;
            containerShakeAwayParameters.firstEaseTime = firstEaseTime;
            containerShakeAwayParameters.secondEaseType = secondEaseType;
            containerShakeAwayParameters.secondEaseTime = secondEaseTime;
            startWaveEvent(containerShakeAwayParameters);
        }

        public void RegisterStartSelfSquareShineEvent(Action startSelfSquareShineEvent)
        {
            this.startSelfSquareShineEvent = startSelfSquareShineEvent;
        }

        public void OnStartSelfSquareShine()
        {
            // This relay alone is null-checked, so signalling the shine with no handler registered
            // does nothing.
            if(startSelfSquareShineEvent != null)
            {
                startSelfSquareShineEvent();            
            }
        }
        
        /// <summary>
        /// The three setters write to planeTopSpriteRenderer, which must be assigned in the
        /// inspector. Whichever setter runs last decides the shown sprite.
        /// </summary>
        public void SetDefaultSprite()
        {
            planeTopSpriteRenderer.sprite= defaultPlaneTopSprite;
        }

        public void SetBombSprite()
        {
            planeTopSpriteRenderer.sprite= bombPlaneTopSprite;
        }

        public void SetFireworkSprite()
        {
            planeTopSpriteRenderer.sprite= fireworkPlaneTopSprite;
        }
    }
}
