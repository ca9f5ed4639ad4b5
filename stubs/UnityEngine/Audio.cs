// Stand-in for the Unity engine's audio: AudioClip (a named length) and AudioSource (keeps clip, volume, loop;
// isPlaying runs for the clip's length of game time after Play, or until Stop; Pause/UnPause hold it). No sound.
using System;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        /// <summary>Length in seconds (a blank placeholder clip is 0 long; the start may set it).</summary>
        public float length { get; set; }
    }

    public sealed class AudioSource : Behaviour
    {
        [NonSerialized] float m_Start, m_PausedAt;
        [NonSerialized] bool m_Playing, m_Paused;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool loop { get; set; }

        public bool isPlaying =>
            m_Playing && !m_Paused && (loop || Time.time - m_Start < (clip is object ? clip.length : 0f));

        public void Play() { m_Playing = true; m_Paused = false; m_Start = Time.time; }
        public void Stop() { m_Playing = false; m_Paused = false; }
        public void Pause()
        {
            if (!m_Playing || m_Paused) return;
            m_PausedAt = Time.time - m_Start;
            m_Paused = true;
        }
        public void UnPause()
        {
            if (!m_Paused) return;
            m_Paused = false;
            m_Start = Time.time - m_PausedAt;
        }
    }
}
