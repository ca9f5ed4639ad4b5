/*
 * Plays a sound effect under the global sound setting and fades its volume when sound is toggled.
 * OnEnable subscribes, applies the current setting and plays the clip if playOnEnable is set.
 * OnDisable unsubscribes.
 */
using UnityEngine;
using System.Collections.Generic;
using com.calnero.sounds;
using DG.Tweening;

namespace Match3 {
	public class Match3SoundComponent : MonoBehaviour {

		public AudioSource audioSource;
		public bool playOnEnable;
		public float delayBetween = 0.1f;

		bool _isInit = false;
		public static Dictionary<string, float> lastPlayed = new Dictionary<string, float>();

		void Awake () {
			// Overwrites whatever source the inspector assigned with the AudioSource on this
			// object.
			audioSource = GetComponent<AudioSource>();
		}

		public void OnSoundToggle (SoundToggleSignal soundToggleSignal) {
			audioSource.DOFade(soundToggleSignal.IsSoundOn ? 1f : 0f, 0.25f);
		}

		void OnEnable () {
			Subscribe();
			audioSource.volume = ServiceProvider.Instance.SoundManager.SoundEnable ? 1f : 0f;
			audioSource.enabled = ServiceProvider.Instance.SoundManager.SoundEnable;
			if (playOnEnable) {
				PlayAudio();
			}
		}

		void OnDisable () {
			CancelSubscription();
		}

		public void PlayAudio () {
			// Plays are throttled per clip name across all instances through lastPlayed. With a
			// last play at 5.00 and delayBetween 0.1, a request at 5.05 is dropped and one at 5.15
			// plays.
			if (!lastPlayed.ContainsKey(audioSource.clip.name) || (Time.realtimeSinceStartup - lastPlayed[audioSource.clip.name]) > delayBetween) {
				audioSource.volume = ServiceProvider.Instance.SoundManager.SoundEnable ? 1f : 0f;
				audioSource.enabled = ServiceProvider.Instance.SoundManager.SoundEnable;
				if (audioSource.enabled) {
					audioSource.Play();
					// The time is recorded only when the clip actually played, so a muted request
					// does not hold off later ones.
					lastPlayed[audioSource.clip.name] = Time.realtimeSinceStartup;
				}
			}
		}

		public void Subscribe () {
			ServiceProvider.Instance.SignalBus.Subscribe<SoundToggleSignal>(this.OnSoundToggle);
		}

		public void CancelSubscription () {
			if (ServiceProvider.Instance != null) {
				ServiceProvider.Instance.SignalBus.TryUnsubscribe<SoundToggleSignal>(this.OnSoundToggle);
			}	
		}
	}
}
