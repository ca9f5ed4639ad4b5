// Stand-in for the Unity engine's navigation (UnityEngine.AI): there is no nav mesh; a NavMeshAgent walks its object
// in a straight line toward its destination at its speed as the PlayerLoop's frames pass, and keeps the values the
// code sets and reads (remainingDistance, stoppingDistance, isStopped, velocity, ...).
using System;

namespace UnityEngine.AI
{
    public enum NavMeshPathStatus { PathComplete, PathPartial, PathInvalid }
    public enum ObstacleAvoidanceType { NoObstacleAvoidance, LowQualityObstacleAvoidance, MedQualityObstacleAvoidance, GoodQualityObstacleAvoidance, HighQualityObstacleAvoidance }

    public sealed class NavMeshPath
    {
        internal Vector3[] m_Corners = new Vector3[0];
        public Vector3[] corners => m_Corners;
        public NavMeshPathStatus status { get; internal set; }
        public void ClearCorners() => m_Corners = new Vector3[0];
    }

    public struct NavMeshHit
    {
        public Vector3 position { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public bool hit { get; set; }
    }

    public static class NavMesh
    {
        public const int AllAreas = -1;
        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            hit = new NavMeshHit { position = sourcePosition, distance = 0f, hit = true };
            return true;
        }
        public static bool CalculatePath(Vector3 source, Vector3 target, int areaMask, NavMeshPath path)
        {
            path.m_Corners = new[] { source, target };
            path.status = NavMeshPathStatus.PathComplete;
            return true;
        }
    }

    public sealed class NavMeshAgent : Behaviour
    {
        Vector3 m_Destination;
        bool m_HasPath, m_Hooked;

        public float speed { get; set; } = 3.5f;
        public float angularSpeed { get; set; } = 120f;
        public float acceleration { get; set; } = 8f;
        public float stoppingDistance { get; set; }
        public bool autoBraking { get; set; } = true;
        public bool updatePosition { get; set; } = true;
        public bool updateRotation { get; set; } = true;
        public bool updateUpAxis { get; set; } = true;
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        public float baseOffset { get; set; }
        public int avoidancePriority { get; set; } = 50;
        public int areaMask { get; set; } = -1;
        public ObstacleAvoidanceType obstacleAvoidanceType { get; set; } = ObstacleAvoidanceType.HighQualityObstacleAvoidance;
        public bool isStopped { get; set; }
        public bool isOnNavMesh => isActiveAndEnabled;
        public bool pathPending => false;
        public bool hasPath => m_HasPath;
        public NavMeshPathStatus pathStatus => NavMeshPathStatus.PathComplete;
        public Vector3 velocity { get; set; }
        public Vector3 desiredVelocity => m_HasPath && !isStopped ? (m_Destination - transform.position).normalized * speed : Vector3.zero;
        public Vector3 nextPosition { get => transform.position; set => transform.position = value; }
        public Vector3 steeringTarget => m_HasPath ? m_Destination : transform.position;
        public NavMeshPath path
        {
            get { var p = new NavMeshPath(); if (m_HasPath) p.m_Corners = new[] { transform.position, m_Destination }; return p; }
            set { if (value != null && value.corners.Length > 0) SetDestination(value.corners[value.corners.Length - 1]); }
        }
        public Vector3 destination { get => m_HasPath ? m_Destination : transform.position; set => SetDestination(value); }
        public float remainingDistance => m_HasPath ? Vector3.Distance(transform.position, m_Destination) : 0f;

        public bool SetDestination(Vector3 target)
        {
            m_Destination = target;
            m_HasPath = true;
            if (!m_Hooked) { m_Hooked = true; PlayerLoop.s_BeforeUpdate += Tick; }
            return true;
        }
        public bool SetPath(NavMeshPath p) { path = p; return true; }
        public bool CalculatePath(Vector3 target, NavMeshPath p) => NavMesh.CalculatePath(transform.position, target, areaMask, p);
        public void ResetPath() { m_HasPath = false; velocity = Vector3.zero; }
        public bool Warp(Vector3 position) { transform.position = position; m_HasPath = false; return true; }
        public void Move(Vector3 offset) => transform.position += offset;
        public void Stop() => isStopped = true;
        public void Resume() => isStopped = false;

        void Tick()
        {
            if (m_Destroyed) { PlayerLoop.s_BeforeUpdate -= Tick; m_Hooked = false; return; }
            if (!m_HasPath || isStopped || !isActiveAndEnabled) { velocity = Vector3.zero; return; }
            Vector3 pos = transform.position, to = m_Destination - pos;
            float dist = to.magnitude, step = speed * Time.deltaTime;
            if (dist <= 1e-4f) { velocity = Vector3.zero; return; }
            Vector3 next = dist <= step ? m_Destination : pos + to / dist * step;
            velocity = (next - pos) / Mathf.Max(1e-6f, Time.deltaTime);
            if (updatePosition) transform.position = next;
            if (updateRotation && to.sqrMagnitude > 0f) transform.rotation = Quaternion.LookRotation(new Vector3(to.x, 0f, to.z).sqrMagnitude > 0f ? new Vector3(to.x, 0f, to.z) : to);
        }
    }

    public sealed class NavMeshObstacle : Behaviour
    {
        public bool carving { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
    }
}
