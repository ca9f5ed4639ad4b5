/*
 * Switches a match-3 scene between background and winning music under the global music setting.
 * Start subscribes OnMusicToggle to the signal bus and applies the current setting. OnWinning
 * cross-fades into the winning track and OnLevelSuccess fades it out. The isWinningActive flag is
 * set only by OnWinning and decides which source a toggle enables.
 */
using UnityEngine;
using DG.Tweening;
using com.calnero.sounds;

namespace Match3 {
	public class Match3MusicComponent : MonoBehaviour {

		public AudioSource backgroundMusic;
		public AudioSource winningMusic;

		bool isWinningActive;

		public void OnMusicToggle (MusicToggleSignal musicToggleSignal) {
			backgroundMusic.enabled = !isWinningActive;
			// For example, with winning active and music on, the background source is disabled at
			// volume 0 and the winning source is enabled at volume 1.
			backgroundMusic.volume = musicToggleSignal.IsMusicOn && !isWinningActive ? 1f : 0f;
			winningMusic.enabled = isWinningActive;
			winningMusic.volume = musicToggleSignal.IsMusicOn && isWinningActive ? 1f : 0f;
		}

		public void OnWinning () {
			isWinningActive = true;
			backgroundMusic.DOFade(0f, 0.5f).OnComplete(() => {
				backgroundMusic.enabled = false;
				winningMusic.enabled = true;	

				winningMusic.DOFade(ServiceProvider.Instance.SoundManager.MusicEnable ? 1f : 0f, 0.5f);
			});
		}

		public void OnLevelSuccess () {
			backgroundMusic.enabled = false;
			winningMusic.DOFade(0f, 0.5f).OnComplete(() => {
				winningMusic.enabled = false;
			});
		}

		void Start () {
			Subscribe();
			OnMusicToggle(new MusicToggleSignal(ServiceProvider.Instance.SoundManager.MusicEnable));
		}

		void OnDisable () {
			CancelSubscription();
		}

		public void Subscribe () {
			ServiceProvider.Instance.SignalBus.Subscribe<MusicToggleSignal>(this.OnMusicToggle);
		}

		public void CancelSubscription () {
			if (ServiceProvider.Instance != null) {
				ServiceProvider.Instance.SignalBus.TryUnsubscribe<MusicToggleSignal>(this.OnMusicToggle);
			}
		}
	}
}
