/*
 * From Start, lets child particle systems run for a random span between minDuration and
 * maxDuration, or until Stop is called. It then turns off their emission, waits out the longest
 * constant start lifetime so live particles can finish, and destroys the object.
 */
using UnityEngine;
using System.Collections;

namespace Match3 {

	public class ParticleSystemDestroyer : MonoBehaviour {

		public float minDuration = 8f;
		public float maxDuration = 10f;

		bool m_EarlyStop;
		float m_MaxLifetime;

		IEnumerator Start() {
			var systems = GetComponentsInChildren<ParticleSystem>();
			foreach (var system in systems) {
				m_MaxLifetime = Mathf.Max(system.main.startLifetime.constant, m_MaxLifetime);
			}

			var stopTime = Time.time + Random.Range(minDuration, maxDuration);

			while (Time.time < stopTime && !m_EarlyStop) {
				yield return null;
			}

			foreach (var system in systems) {
				var emission = system.emission;
				emission.enabled = false;
			}

			yield return new WaitForSeconds(m_MaxLifetime);
			Destroy(gameObject);
		}

		public void Stop() {
			m_EarlyStop = true;
		}
	}
}
