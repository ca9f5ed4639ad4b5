/*
 * Once Init is called, waits for the length of the assigned clip and then passes this object to
 * TrashMan.despawn.
 */
using UnityEngine;
using System.Collections;

namespace Match3 {

	[RequireComponent(typeof(AudioSource))]
	public class Match3SoundDestroyer : MonoBehaviour {

		public AudioSource audioSource;

		public void Init () {
			StartCoroutine(WaitAndDestroy());
		}

		IEnumerator WaitAndDestroy () {
			yield return new WaitForSeconds(audioSource.clip.length);

			TrashMan.despawn(this.gameObject);
		}
	}
}
