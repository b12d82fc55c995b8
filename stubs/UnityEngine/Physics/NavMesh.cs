// Stands in for UnityEngine.AI (NavMesh, NavMeshAgent, NavMeshObstacle): a plain stand-in; the agent walks straight to its destination on its own height, no obstacles, no paths.
using System;

namespace UnityEngine.AI
{
    public enum ObstacleAvoidanceType
    {
        NoObstacleAvoidance = 0, LowQualityObstacleAvoidance = 1, MedQualityObstacleAvoidance = 2,
        GoodQualityObstacleAvoidance = 3, HighQualityObstacleAvoidance = 4
    }

    public static class NavMesh
    {
        public static int pathfindingIterationsPerFrame { get; set; } = 100;
    }

    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        public float acceleration = 8f;
        public float angularSpeed = 120f;
        public float stoppingDistance;
        public bool autoBraking = true;
        public float radius = 0.5f;
        public float height = 2f;
        public int areaMask = -1;
        public int agentTypeID;
        public ObstacleAvoidanceType obstacleAvoidanceType = ObstacleAvoidanceType.HighQualityObstacleAvoidance;

        [NonSerialized] Vector3 m_Destination;
        [NonSerialized] bool m_HasPath;
        [NonSerialized] Vector3 m_Velocity;

        public Vector3 velocity => m_Velocity;
        /// <summary>
        /// Always false here, whereas Unity's agent reports true while it crosses an off-mesh link.
        /// </summary>
        public bool isOnOffMeshLink => false;
        public Vector3 destination => m_Destination; // host: where it is heading

        public bool SetDestination(Vector3 target)
        {
            if (!enabled || go == null || !go.activeInHierarchy) return false;
            m_Destination = target;
            m_HasPath = true;
            return true;
        }

        /// <summary>
        /// Moves straight across the XZ plane toward the destination and keeps its height; Unity's
        /// agent would follow a NavMesh path and avoid obstacles.
        /// </summary>
        internal override void EngineUpdate()
        {
            float dt = Time.deltaTime;
            if (dt <= 0f) return;
            Transform t = transform;
            Vector3 pos = t.position;
            Vector3 to = m_Destination - pos;
            to.y = 0f;
            float dist = to.magnitude;
            if (!m_HasPath || dist <= stoppingDistance || dist < 1e-4f)
            {
                m_Velocity = Vector3.zero;
                return;
            }
            Vector3 dir = to / dist;
            m_Velocity = Vector3.MoveTowards(m_Velocity, dir * speed, MathF.Max(acceleration, 0f) * dt);
            // never pass the stopping point
            float stepLen = MathF.Min(m_Velocity.magnitude * dt, dist - stoppingDistance);
            if (m_Velocity.sqrMagnitude > 0f) t.position = pos + m_Velocity.normalized * stepLen;
            Quaternion want = Quaternion.LookRotation(dir);
            t.rotation = Quaternion.RotateTowards(t.rotation, want, angularSpeed * dt);
        }
    }

    public class NavMeshObstacle : Behaviour
    {
    }
}
