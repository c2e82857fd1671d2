// Stands in for the Unity engine, which these machines lack: navigation. The stand-in has no baked walk
// mesh, so it treats all of space as walkable and open: a point is on the mesh where it is, a path is
// the straight line to the goal, and nothing blocks a ray along the ground.
namespace UnityEngine
{
    public enum ObstacleAvoidanceType
    {
        NoObstacleAvoidance = 0,
        LowQualityObstacleAvoidance = 1,
        MedQualityObstacleAvoidance = 2,
        GoodQualityObstacleAvoidance = 3,
        HighQualityObstacleAvoidance = 4,
    }

    public struct NavMeshHit
    {
        public Vector3 position { get; set; }
    }

    public struct OffMeshLinkData
    {
        public Vector3 startPos { get; internal set; }
        public Vector3 endPos { get; internal set; }
    }

    public sealed class NavMeshPath
    {
        internal Vector3[] points = new Vector3[0];

        public Vector3[] corners { get { return (Vector3[])points.Clone(); } }
    }

    public static class NavMesh
    {
        // the nearest point on the mesh: the point itself
        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            hit = new NavMeshHit();
            hit.position = sourcePosition;
            return true;
        }

        public static bool CalculatePath(Vector3 sourcePosition, Vector3 targetPosition, int areaMask, NavMeshPath path)
        {
            path.points = new[] { sourcePosition, targetPosition };
            return true;
        }
    }

    // a shape agents steer round; on the stand-in's open ground it is a marker with a size
    public class NavMeshObstacle : Behaviour
    {
        public float radius { get; set; } = 0.5f;
    }

    public class NavMeshAgent : Behaviour
    {
        NavMeshPath current = new NavMeshPath();
        bool stopped;

        public float speed { get; set; } = 3.5f;
        public float angularSpeed { get; set; } = 120f;
        public float acceleration { get; set; } = 8f;
        public float stoppingDistance { get; set; }
        public float radius { get; set; } = 0.5f;
        public int avoidancePriority { get; set; } = 50;
        public ObstacleAvoidanceType obstacleAvoidanceType { get; set; } = ObstacleAvoidanceType.HighQualityObstacleAvoidance;
        // every area
        public int walkableMask { get; set; } = -1;
        public bool autoRepath { get; set; } = true;
        public bool autoBraking { get; set; } = true;
        public bool autoTraverseOffMeshLink { get; set; } = true;
        public bool updatePosition { get; set; } = true;
        public bool updateRotation { get; set; } = true;
        public Vector3 velocity { get; set; }
        public Vector3 destination { get; private set; }

        public NavMeshPath path { get { return current; } }

        // open ground has no links to jump, so the agent is never on one
        public bool isOnOffMeshLink { get { return false; } }
        public OffMeshLinkData currentOffMeshLinkData { get { return new OffMeshLinkData(); } }

        public void CompleteOffMeshLink()
        {
            // not on a link (see isOnOffMeshLink): nothing to complete
        }

        public bool SetDestination(Vector3 target)
        {
            if (!enabled || transform == null)
                return false;
            destination = target;
            NavMeshPath fresh = new NavMeshPath();
            NavMesh.CalculatePath(transform.position, target, walkableMask, fresh);
            current = fresh;
            return true;
        }

        public void ResetPath()
        {
            current = new NavMeshPath();
            destination = transform != null ? transform.position : Vector3.zero;
            velocity = Vector3.zero;
        }

        public void Stop()
        {
            stopped = true;
            velocity = Vector3.zero;
        }

        public void Resume() { stopped = false; }

        // the velocity the agent would take now: full speed toward the goal until within the stopping distance
        public Vector3 desiredVelocity
        {
            get
            {
                if (stopped || current.points.Length == 0 || transform == null)
                    return Vector3.zero;
                Vector3 to = destination - transform.position;
                if (to.magnitude <= Mathf.Max(stoppingDistance, 1e-3f))
                    return Vector3.zero;
                return to.normalized * speed;
            }
        }

        // Along the ground from the agent to the target; true where an edge of the mesh stops it. Open
        // ground has no edge, so the ray reaches the target.
        public bool Raycast(Vector3 targetPosition, out NavMeshHit hit)
        {
            hit = new NavMeshHit();
            hit.position = targetPosition;
            return false;
        }

        // One step of dt seconds along the path for every enabled agent: for the frame loop to call.
        internal static void StepAll(float dt)
        {
            foreach (NavMeshAgent a in Object.FindObjectsOfType<NavMeshAgent>())
                if (a.enabled && a.gameObject != null && a.gameObject.activeInHierarchy)
                    a.Step(dt);
        }

        void Step(float dt)
        {
            Vector3 want = desiredVelocity;
            velocity = want;
            if (want == Vector3.zero)
                return;
            if (updatePosition)
            {
                Vector3 to = destination - transform.position;
                Vector3 move = want * dt;
                transform.position = move.magnitude >= to.magnitude ? destination : transform.position + move;
            }
            if (updateRotation)
            {
                Vector3 flat = new Vector3(want.x, 0f, want.z);
                if (flat.magnitude > 1e-5f)
                    transform.rotation = Quaternion.LookRotation(flat);
            }
        }
    }
}
