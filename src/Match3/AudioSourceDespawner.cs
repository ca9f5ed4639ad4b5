/*
 * Plays every child particle system for the length of the attached AudioSource clip, or until Stop
 * is called. It then stops them, waits out the longest constant start lifetime, and hands the
 * object to TrashMan.despawn.
 */
using System.Collections;
using UnityEngine;

namespace Match3
{
	public class AudioSourceDespawner : MonoBehaviour
	{
		private float m_MaxLifetime;
		private bool m_EarlyStop;

		AudioSource audioSource;

		void OnEnable()
		{
			audioSource = GetComponent<AudioSource>();
			m_EarlyStop = false;
			StartCoroutine(Check());
		}

		private IEnumerator Check()
		{
			var systems = GetComponentsInChildren<ParticleSystem>();
			foreach (var system in systems)
			{
				system.Play();
				// m_MaxLifetime is not reset in OnEnable, so it keeps the largest lifetime seen
				// across reuses.
				m_MaxLifetime = Mathf.Max(system.main.startLifetime.constant, m_MaxLifetime);
			}

			var stopTime = Time.time + audioSource.clip.length;
			while (Time.time < stopTime && !m_EarlyStop)
			{
				yield return null;
			}

			foreach (var system in systems)
			{
				system.Stop();
			}

			yield return new WaitForSeconds(m_MaxLifetime);

			TrashMan.despawn(gameObject);
		}

		public void Stop()
		{
			m_EarlyStop = true;
		}
	}
}
