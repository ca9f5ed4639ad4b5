/*
 * Each time it is enabled, plays every child particle system for a random span between minDuration
 * and maxDuration, or until Stop is called. It then stops the systems, waits out the longest
 * constant start lifetime and despawns the object through TrashMan.
 */
using UnityEngine;
using System.Collections;

namespace Match3 {

	public class ParticleSystemDespawner : MonoBehaviour {

		public float minDuration = 8f;
		public float maxDuration = 10f;

		bool m_EarlyStop;
		float m_MaxLifetime;

		void OnEnable () {
			m_EarlyStop = false;
			StartCoroutine(Check());
		}

		IEnumerator Check() {

			var systems = GetComponentsInChildren<ParticleSystem>();
			foreach (var system in systems) {
				system.Play();
				m_MaxLifetime = Mathf.Max(system.main.startLifetime.constant, m_MaxLifetime);
			}

			var stopTime = Time.time + Random.Range(minDuration, maxDuration);

			while (Time.time < stopTime && !m_EarlyStop) {
				yield return null;
			}

			foreach (var system in systems) {
				system.Stop();
			}

			yield return new WaitForSeconds(m_MaxLifetime);

			TrashMan.despawn(gameObject);
		}

		public void Stop() {
			m_EarlyStop = true;
		}
	}
}
