// Stand-in for the Unity engine's effect renderers (ParticleSystem and its main/emission modules, TrailRenderer,
// MeshRenderer, SkinnedMeshRenderer): they keep the values the code sets and reads and draw nothing. A ParticleSystem
// is alive from Play until Stop, or, when not looping, until its duration and start lifetime have passed.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer { }

    public class TrailRenderer : Renderer
    {
        public float time { get; set; } = 5f;
        /// <summary>
        /// Clear does nothing in this stub, unlike Unity, where TrailRenderer.Clear removes every
        /// point of the trail drawn so far.
        /// </summary>
        public void Clear() { }
    }

    public sealed class ParticleSystem : Component
    {
        [NonSerialized] float m_Start;
        [NonSerialized] bool m_Playing, m_Paused;

        internal float m_Duration = 5f;
        internal bool m_Loop = true, m_EmissionEnabled = true;
        internal MinMaxCurve m_StartLifetime = 5f, m_StartRotation = 0f;
        internal MinMaxGradient m_StartColor = Color.white;

        bool Expired => !m_Loop && Time.time - m_Start >= m_Duration + m_StartLifetime.constant;

        public bool isPlaying => m_Playing && !m_Paused && !Expired;
        public bool isStopped => !m_Playing || Expired;
        public bool IsAlive() => IsAlive(true);
        /// <summary>
        /// Here a system counts as alive only while it plays or is paused, so Stop makes it dead at
        /// once; in Unity, IsAlive stays true after Stop until the particles already emitted have
        /// died.
        /// </summary>
        public bool IsAlive(bool withChildren)
        {
            foreach (var p in With(withChildren))
                if (p.isPlaying || p.m_Paused) return true;
            return false;
        }
        public float time => m_Playing ? Time.time - m_Start : 0f;

        IEnumerable<ParticleSystem> With(bool children) => children ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };

        public void Play() => Play(true);
        public void Play(bool withChildren)
        {
            foreach (var p in With(withChildren))
            {
                if (!p.m_Paused) p.m_Start = Time.time;
                p.m_Playing = true;
                p.m_Paused = false;
            }
        }
        public void Stop() => Stop(true);
        public void Stop(bool withChildren) { foreach (var p in With(withChildren)) p.m_Playing = p.m_Paused = false; }
        public void Pause() { foreach (var p in With(true)) if (p.m_Playing) p.m_Paused = true; }
        /// <summary>
        /// Clear does nothing in this stub, unlike Unity, where ParticleSystem.Clear removes all
        /// particles the system has emitted.
        /// </summary>
        public void Clear() { }

        // The old Unity shortcut that the code still sets.
        public Color startColor { get => m_StartColor.color; set => m_StartColor = value; }

        public MainModule main => new MainModule(this);
        public EmissionModule emission => new EmissionModule(this);

        public struct MainModule
        {
            readonly ParticleSystem p;
            internal MainModule(ParticleSystem s) { p = s; }
            public float duration { get => p.m_Duration; set => p.m_Duration = value; }
            public bool loop { get => p.m_Loop; set => p.m_Loop = value; }
            public MinMaxCurve startLifetime { get => p.m_StartLifetime; set => p.m_StartLifetime = value; }
            public MinMaxCurve startRotation { get => p.m_StartRotation; set => p.m_StartRotation = value; }
            public MinMaxGradient startColor { get => p.m_StartColor; set => p.m_StartColor = value; }
        }

        public struct EmissionModule
        {
            readonly ParticleSystem p;
            internal EmissionModule(ParticleSystem s) { p = s; }
            public bool enabled { get => p.m_EmissionEnabled; set => p.m_EmissionEnabled = value; }
        }

        [Serializable]
        public struct MinMaxCurve
        {
            public float constant;
            public MinMaxCurve(float constant) { this.constant = constant; }
            public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
        }

        [Serializable]
        public struct MinMaxGradient
        {
            public Color color;
            public MinMaxGradient(Color color) { this.color = color; }
            public static implicit operator MinMaxGradient(Color color) => new MinMaxGradient(color);
        }
    }
}
