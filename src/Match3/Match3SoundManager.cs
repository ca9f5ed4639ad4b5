/*
 * Plays sound effects by spawning a pooled audio-source object per clip, and picks voice lines
 * from game events. Match sounds step through matchSounds while matches keep coming within
 * matchComboCooldown seconds of each other. RegisterPowerUpUse counts power-up uses, and
 * RegisterMove starts a coroutine that may play a praise line once the wait ends. Win, fail and
 * rainbow events stop that coroutine and reset the count, so the praise line cannot follow them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

namespace Match3
{
    public class Match3SoundManager : MonoBehaviour
    {
        /// <summary>
        /// Assigned in Awake; other managers reach this component only through it.
        /// </summary>
        public static Match3SoundManager Instance;

        public GameObject audioSourcePrefab;

        public List<AudioClip> matchSounds;
        public AudioClip mergeSound;
        public AudioClip shuffleSound;

        public AudioClip megSuper;
        public AudioClip megBravo;
        public AudioClip megFantastic;
        public AudioClip megWow;
        public AudioClip megYay;
        public AudioClip megHmm;

        public float matchComboCooldown = 2;
        public float powerUpUseCooldown = 1.5f;

        private int matchComboCounter = 0;
        private float lastMatchTime = 0;
        private float lastPowerUpUseTime = 0;

        private int registeredPowerUpUseCount = 0;

        /// <summary>
        /// One shared instance is reused for every poll in WaitAnimations instead of allocating a
        /// new wait each time.
        /// </summary>
        WaitForSeconds waitForSeconds = new WaitForSeconds(0.25f);

        private void Awake()
        {
            Instance = this;
        }

        /// <summary>
        /// The source comes from TrashMan's pool, so Stop runs before the clip swap to end anything
        /// a reused source was still playing; Match3SoundDestroyer.Init is called even when the
        /// source is disabled and nothing plays.
        /// </summary>
        private void Play(AudioClip audioClip)
        {
            var result = TrashMan.spawn(audioSourcePrefab, default(Vector3), default(Quaternion));
            var currentSource = result.GetComponent<AudioSource>();
            currentSource.Stop();
            currentSource.clip = audioClip;
            if (currentSource.enabled)
            {
                currentSource.Play();
            }
            result.GetComponent<Match3SoundDestroyer>().Init();
        }

        public void PlayMatchSound()
        {
            // Real time is used, so the combo window ignores Time.timeScale.
            var currentTime = Time.realtimeSinceStartup;
            if (currentTime - lastMatchTime > matchComboCooldown)
            {
                matchComboCounter = 0;
            }
            else
            {
                matchComboCounter++;
            }
            lastMatchTime = currentTime;
            // With cooldown 2, matches at t=0, 1.5 and 3 give counters 0, 1 and 2, and a gap over
            // 2 s resets to 0; the clamp keeps a long combo on the last clip.
            Play(matchSounds[Mathf.Clamp(matchComboCounter, 0, matchSounds.Count - 1)]);
        }

        public void PlayMergeSound()
        {
            Play(mergeSound);
        }

        public void PlayShuffleSound()
        {
            Play(shuffleSound);
        }

        public void PlayMegWinSound()
        {
            Play(megYay);
            // Cancels a pending WaitAnimations so no praise line plays after the result line.
            StopAllCoroutines();
            Clear();
        }

        public void PlayMegFailSound()
        {
            Play(megHmm);
            StopAllCoroutines();
            Clear();
        }

        public void RegisterPowerUpUse()
        {
            registeredPowerUpUseCount += 1;
            lastPowerUpUseTime = Time.realtimeSinceStartup;
        }

        public void RegisterRainbowCombo()
        {
            // The delay is a DOTween call that ignores time scale, so the StopAllCoroutines below
            // does not cancel it.
            DOVirtual.DelayedCall(0.5f, () => { Play(megFantastic); }, true);
            StopAllCoroutines();
            Clear();
        }

        public void RegisterRainbowRainbow()
        {
            DOVirtual.DelayedCall(2.5f, () => { Play(megFantastic); }, true);
            StopAllCoroutines();
            Clear();
        }

        public void RegisterMove()
        {
            // Only the latest move's wait survives, but registeredPowerUpUseCount keeps adding up
            // across moves until Clear runs.
            StopAllCoroutines();
            if (StateManager.Instance.state != BoardState.Complete)
            {
                StartCoroutine(WaitAnimations());
            }
        }

        IEnumerator WaitAnimations()
        {
            // Polling goes on only while animations are registered and the last power-up use is
            // under powerUpUseCooldown seconds old; with 1.5 and a use at t=10, it ends by t=11.5
            // even if animations keep running.
            while (AnimationTracker.Instance.GetRegisteredAnimaitonCount() > 0 && lastPowerUpUseTime + powerUpUseCooldown > Time.realtimeSinceStartup)
            {
                yield return waitForSeconds;
            }
            if (registeredPowerUpUseCount >= 3)
            {
                // The integer Range excludes its upper bound, so the three cases cover every
                // result.
                switch (Random.Range(0, 3))
                {
                    case 0:
                        {
                            Play(megWow);
                            break;
                        }
                    case 1:
                        {
                            Play(megBravo);
                            break;
                        }
                    case 2:
                        {
                            Play(megSuper);
                            break;
                        }
                }
            }
            // The count resets whether or not a praise line played.
            Clear();
        }

        private void Clear()
        {
            registeredPowerUpUseCount = 0;
        }
    }
}
