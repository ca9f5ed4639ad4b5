// Stand-in for the Unity engine's effect and mesh renderers (ParticleSystem and its modules, TrailRenderer,
// LineRenderer, MeshRenderer, SkinnedMeshRenderer, MeshFilter, Mesh): they keep the values the code sets and reads
// and draw nothing. A ParticleSystem counts as playing from Play until Stop or its duration ends (when not looping).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Mesh : Object
    {
        public Vector3[] vertices { get; set; } = new Vector3[0];
        public int[] triangles { get; set; } = new int[0];
        public Vector2[] uv { get; set; } = new Vector2[0];
        public Color[] colors { get; set; } = new Color[0];
        public Bounds bounds { get; set; }
        public void Clear() { vertices = new Vector3[0]; triangles = new int[0]; uv = new Vector2[0]; colors = new Color[0]; }
        public void RecalculateBounds() { }
        public void RecalculateNormals() { }
    }

    public sealed class MeshFilter : Component
    {
        public Mesh mesh { get; set; }
        public Mesh sharedMesh { get => mesh; set => mesh = value; }
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh { get; set; }
        public Transform rootBone { get; set; }
        public Transform[] bones { get; set; } = new Transform[0];
    }

    public enum LineTextureMode { Stretch, Tile, DistributePerSegment, RepeatPerSegment }

    public class LineRenderer : Renderer
    {
        Vector3[] m_Positions = new Vector3[0];
        public int positionCount { get => m_Positions.Length; set => Array.Resize(ref m_Positions, Math.Max(0, value)); }
        public void SetPosition(int index, Vector3 p) => m_Positions[index] = p;
        public Vector3 GetPosition(int index) => m_Positions[index];
        public void SetPositions(Vector3[] positions) { m_Positions = (Vector3[])positions.Clone(); }
        public int GetPositions(Vector3[] positions) { Array.Copy(m_Positions, positions, Math.Min(positions.Length, m_Positions.Length)); return m_Positions.Length; }
        public bool useWorldSpace { get; set; } = true;
        public bool loop { get; set; }
        public float startWidth { get; set; } = 1f;
        public float endWidth { get; set; } = 1f;
        public float widthMultiplier { get; set; } = 1f;
        public Color startColor { get; set; } = Color.white;
        public Color endColor { get; set; } = Color.white;
        public LineTextureMode textureMode { get; set; }
    }

    public class TrailRenderer : Renderer
    {
        public float time { get; set; } = 5f;
        public bool emitting { get; set; } = true;
        public float startWidth { get; set; } = 1f;
        public float endWidth { get; set; } = 1f;
        public float widthMultiplier { get; set; } = 1f;
        public Color startColor { get; set; } = Color.white;
        public Color endColor { get; set; } = Color.white;
        public float minVertexDistance { get; set; } = 0.1f;
        public bool autodestruct { get; set; }
        public int positionCount => 0;
        public void Clear() { }
    }

    public enum ParticleSystemStopBehavior { StopEmittingAndClear, StopEmitting }
    public enum ParticleSystemSimulationSpace { Local, World, Custom }
    public enum ParticleSystemScalingMode { Hierarchy, Local, Shape }
    public enum ParticleSystemCurveMode { Constant, Curve, TwoCurves, TwoConstants }
    public enum ParticleSystemGradientMode { Color, Gradient, TwoColors, TwoGradients, RandomColor }
    public enum ParticleSystemStopAction { None, Disable, Destroy, Callback }

    [Serializable]
    public class Gradient
    {
        public Color Evaluate(float time) => Color.white;
    }

    public sealed class ParticleSystem : Component
    {
        float m_Start;
        bool m_Playing, m_Paused, m_Emitting;
        int m_Emitted;

        internal float m_Duration = 5f, m_SimulationSpeed = 1f, m_GravityModifier;
        internal bool m_Loop = true, m_PlayOnAwake = true, m_EmissionEnabled = true;
        internal MinMaxCurve m_StartLifetime = 5f, m_StartSpeed = 5f, m_StartSize = 1f, m_StartRotation = 0f, m_StartDelay = 0f, m_Rate = 10f;
        internal MinMaxGradient m_StartColor = Color.white;
        internal int m_MaxParticles = 1000;
        internal ParticleSystemSimulationSpace m_Space;
        internal ParticleSystemScalingMode m_ScalingMode;
        internal ParticleSystemStopAction m_StopAction;
        internal bool m_UseUnscaledTime, m_ShapeEnabled = true;
        internal float m_ShapeRadius = 1f;

        float Now => m_UseUnscaledTime ? Time.unscaledTime : Time.time;
        bool Expired => !m_Loop && (Now - m_Start) * m_SimulationSpeed >= m_Duration + m_StartLifetime.constantMax;

        public bool isPlaying => m_Playing && !m_Paused && !Expired;
        public bool isPaused => m_Paused;
        public bool isStopped => !m_Playing || Expired;
        public bool isEmitting => isPlaying && m_Emitting;
        public bool IsAlive() => IsAlive(true);
        public bool IsAlive(bool withChildren) => isPlaying || m_Paused;
        public int particleCount => isPlaying ? m_Emitted : 0;
        public float time { get => m_Playing ? (Now - m_Start) * m_SimulationSpeed : 0f; set => m_Start = Now - value / Mathf.Max(0.0001f, m_SimulationSpeed); }
        public bool useAutoRandomSeed { get; set; } = true;
        public uint randomSeed { get; set; }

        IEnumerable<ParticleSystem> With(bool children) =>
            children ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };

        public void Play() => Play(true);
        public void Play(bool withChildren)
        {
            foreach (var p in With(withChildren))
            {
                if (!p.m_Paused) { p.m_Start = p.Now; p.m_Emitted = 0; }
                p.m_Playing = true; p.m_Paused = false; p.m_Emitting = true;
            }
        }
        public void Stop() => Stop(true, ParticleSystemStopBehavior.StopEmitting);
        public void Stop(bool withChildren) => Stop(withChildren, ParticleSystemStopBehavior.StopEmitting);
        public void Stop(bool withChildren, ParticleSystemStopBehavior behavior)
        {
            foreach (var p in With(withChildren)) { p.m_Playing = false; p.m_Paused = false; p.m_Emitting = false; }
        }
        public void Pause() => Pause(true);
        public void Pause(bool withChildren) { foreach (var p in With(withChildren)) if (p.m_Playing) p.m_Paused = true; }
        public void Clear() => Clear(true);
        public void Clear(bool withChildren) { foreach (var p in With(withChildren)) p.m_Emitted = 0; }
        public void Emit(int count) { m_Emitted = Math.Min(m_MaxParticles, m_Emitted + count); if (!m_Playing) { m_Playing = true; m_Start = Now; } }
        public void Simulate(float t, bool withChildren = true, bool restart = true, bool fixedTimeStep = true)
        {
            foreach (var p in With(withChildren)) { p.m_Playing = true; p.m_Paused = true; p.m_Start = p.Now - t; }
        }

        // Obsolete Unity shortcuts that the code still uses.
        public Color startColor { get => m_StartColor.color; set => m_StartColor = value; }
        public float startLifetime { get => m_StartLifetime.constant; set => m_StartLifetime = value; }
        public float startSize { get => m_StartSize.constant; set => m_StartSize = value; }
        public float startSpeed { get => m_StartSpeed.constant; set => m_StartSpeed = value; }
        public float duration => m_Duration;
        public bool loop { get => m_Loop; set => m_Loop = value; }
        public float playbackSpeed { get => m_SimulationSpeed; set => m_SimulationSpeed = value; }

        public MainModule main => new MainModule(this);
        public EmissionModule emission => new EmissionModule(this);
        public ShapeModule shape => new ShapeModule(this);

        public struct MainModule
        {
            readonly ParticleSystem p;
            internal MainModule(ParticleSystem s) { p = s; }
            public float duration { get => p.m_Duration; set => p.m_Duration = value; }
            public bool loop { get => p.m_Loop; set => p.m_Loop = value; }
            public bool playOnAwake { get => p.m_PlayOnAwake; set => p.m_PlayOnAwake = value; }
            public MinMaxCurve startLifetime { get => p.m_StartLifetime; set => p.m_StartLifetime = value; }
            public MinMaxCurve startSpeed { get => p.m_StartSpeed; set => p.m_StartSpeed = value; }
            public MinMaxCurve startSize { get => p.m_StartSize; set => p.m_StartSize = value; }
            public MinMaxCurve startRotation { get => p.m_StartRotation; set => p.m_StartRotation = value; }
            public MinMaxCurve startDelay { get => p.m_StartDelay; set => p.m_StartDelay = value; }
            public MinMaxGradient startColor { get => p.m_StartColor; set => p.m_StartColor = value; }
            public float simulationSpeed { get => p.m_SimulationSpeed; set => p.m_SimulationSpeed = value; }
            public float gravityModifierMultiplier { get => p.m_GravityModifier; set => p.m_GravityModifier = value; }
            public MinMaxCurve gravityModifier { get => p.m_GravityModifier; set => p.m_GravityModifier = value.constant; }
            public int maxParticles { get => p.m_MaxParticles; set => p.m_MaxParticles = value; }
            public ParticleSystemSimulationSpace simulationSpace { get => p.m_Space; set => p.m_Space = value; }
            public ParticleSystemScalingMode scalingMode { get => p.m_ScalingMode; set => p.m_ScalingMode = value; }
            public ParticleSystemStopAction stopAction { get => p.m_StopAction; set => p.m_StopAction = value; }
            public bool useUnscaledTime { get => p.m_UseUnscaledTime; set => p.m_UseUnscaledTime = value; }
        }

        public struct EmissionModule
        {
            readonly ParticleSystem p;
            internal EmissionModule(ParticleSystem s) { p = s; }
            public bool enabled { get => p.m_EmissionEnabled; set => p.m_EmissionEnabled = value; }
            public MinMaxCurve rateOverTime { get => p.m_Rate; set => p.m_Rate = value; }
            public float rateOverTimeMultiplier { get => p.m_Rate.constant; set => p.m_Rate = value; }
        }

        public struct ShapeModule
        {
            readonly ParticleSystem p;
            internal ShapeModule(ParticleSystem s) { p = s; }
            public bool enabled { get => p.m_ShapeEnabled; set => p.m_ShapeEnabled = value; }
            public float radius { get => p.m_ShapeRadius; set => p.m_ShapeRadius = value; }
        }

        [Serializable]
        public struct MinMaxCurve
        {
            public ParticleSystemCurveMode mode;
            public float constantMin, constantMax;
            public float constant { get => constantMax; set { constantMin = constantMax = value; mode = ParticleSystemCurveMode.Constant; } }
            public MinMaxCurve(float constant) { mode = ParticleSystemCurveMode.Constant; constantMin = constantMax = constant; }
            public MinMaxCurve(float min, float max) { mode = ParticleSystemCurveMode.TwoConstants; constantMin = min; constantMax = max; }
            public float Evaluate(float time) => constantMax;
            public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
        }

        [Serializable]
        public struct MinMaxGradient
        {
            public ParticleSystemGradientMode mode;
            public Color colorMin, colorMax;
            public Color color { get => colorMax; set { colorMin = colorMax = value; mode = ParticleSystemGradientMode.Color; } }
            public MinMaxGradient(Color color) { mode = ParticleSystemGradientMode.Color; colorMin = colorMax = color; }
            public MinMaxGradient(Color min, Color max) { mode = ParticleSystemGradientMode.TwoColors; colorMin = min; colorMax = max; }
            public Color Evaluate(float time) => colorMax;
            public static implicit operator MinMaxGradient(Color color) => new MinMaxGradient(color);
        }
    }

    public sealed class ParticleSystemRenderer : Renderer
    {
        public Mesh mesh { get; set; }
    }
}
