// Stand-in for the Unity engine's navigation (UnityEngine.AI): there is no nav mesh; a NavMeshAgent that is not
// stopped walks its object in a straight line toward its destination at its speed as the PlayerLoop's frames pass,
// and keeps the values the code sets and reads (remainingDistance, stoppingDistance, isStopped, ...).
using System;

namespace UnityEngine.AI
{
    public enum NavMeshPathStatus { PathComplete, PathPartial, PathInvalid }
    public enum ObstacleAvoidanceType { NoObstacleAvoidance, LowQualityObstacleAvoidance, MedQualityObstacleAvoidance, GoodQualityObstacleAvoidance, HighQualityObstacleAvoidance }

    public sealed class NavMeshAgent : Behaviour
    {
        Vector3 m_Destination;
        bool m_HasPath;
        [NonSerialized] bool m_Hooked;

        public float speed { get; set; } = 3.5f;
        public float stoppingDistance { get; set; }
        public ObstacleAvoidanceType obstacleAvoidanceType { get; set; } = ObstacleAvoidanceType.HighQualityObstacleAvoidance;
        public bool isStopped { get; set; }
        public bool pathPending => false;
        public bool hasPath => m_HasPath;
        public NavMeshPathStatus pathStatus => NavMeshPathStatus.PathComplete;
        public Vector3 velocity { get; private set; }
        public Vector3 desiredVelocity => m_HasPath && !isStopped ? (m_Destination - transform.position).normalized * speed : Vector3.zero;
        public Vector3 destination { get => m_HasPath ? m_Destination : transform.position; set => SetDestination(value); }
        public float remainingDistance => m_HasPath ? Vector3.Distance(transform.position, m_Destination) : 0f;

        public bool SetDestination(Vector3 target)
        {
            m_Destination = target;
            m_HasPath = true;
            if (!m_Hooked)
            {
                m_Hooked = true;
                PlayerLoop.s_BeforeUpdate += Tick;
            }
            return true;
        }

        void Tick()
        {
            if (m_Destroyed)
            {
                PlayerLoop.s_BeforeUpdate -= Tick;
                return;
            }
            velocity = Vector3.zero;
            if (!m_HasPath || isStopped || !isActiveAndEnabled) return;
            Vector3 pos = transform.position, to = m_Destination - pos;
            float dist = to.magnitude, step = speed * Time.deltaTime;
            if (dist <= 1e-4f) return;
            Vector3 next = dist <= step ? m_Destination : pos + to / dist * step;
            velocity = (next - pos) / Mathf.Max(1e-6f, Time.deltaTime);
            transform.position = next;
        }
    }
}
