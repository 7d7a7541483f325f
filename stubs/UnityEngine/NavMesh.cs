// Stand-in of the Unity engine (not the engine): navigation, plain state (no navigation mesh exists: sampling finds nothing).
namespace UnityEngine.AI
{
    public enum ObstacleAvoidanceType
    {
        NoObstacleAvoidance = 0, HighQualityObstacleAvoidance = 4
    }

    public struct NavMeshHit
    {
        public Vector3 position { get; set; }
    }

    public static class NavMesh
    {
        public const int AllAreas = -1;
        static readonly string[] s_Areas = { "Walkable", "Not Walkable", "Jump" };

        public static int GetAreaFromName(string areaName) { return System.Array.IndexOf(s_Areas, areaName); }

        /// <summary>
        /// This stub always gives false with a default hit because no mesh exists, while Unity
        /// looks for the nearest point on the baked navigation mesh within maxDistance.
        /// </summary>
        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            hit = default(NavMeshHit);
            return false;
        }
    }

    /// <summary>Keeps its settings and destination; it steers nothing. Move moves its transform.</summary>
    public sealed class NavMeshAgent : Behaviour
    {
        bool m_HasPath;

        public float speed { get; set; } = 3.5f;
        public float stoppingDistance { get; set; }
        public float acceleration { get; set; } = 8f;
        public float angularSpeed { get; set; } = 120f;
        public float radius { get; set; } = 0.5f;
        public int areaMask { get; set; } = NavMesh.AllAreas;
        public bool autoRepath { get; set; } = true;
        public bool isStopped { get; set; }
        public ObstacleAvoidanceType obstacleAvoidanceType { get; set; } = ObstacleAvoidanceType.HighQualityObstacleAvoidance;
        public Vector3 destination { get; set; }
        public bool pathPending { get { return false; } }

        public float remainingDistance { get { return m_HasPath ? Vector3.Distance(transform.position, destination) : 0f; } }

        public bool SetDestination(Vector3 target) { destination = target; m_HasPath = true; return true; }
        public void ResetPath() { m_HasPath = false; }
        public void Move(Vector3 offset) { transform.position = transform.position + offset; }
    }
}
