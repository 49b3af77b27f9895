// Stand-in for UnityEngine.AI: NavMeshAgent moves its object straight toward the destination at
// its speed unless stopped, keeping its height, as on a flat navmesh; OffMeshLink holds its
// transforms.
using System.Linq;

namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f, acceleration = 8, stoppingDistance;
        public bool isStopped, updateRotation = true;
        Vector3 target;
        bool hasTarget;
        public Vector3 velocity { get; set; }
        public Vector3 destination { get => hasTarget ? target : transform.position; set => SetDestination(value); }
        public bool SetDestination(Vector3 p) { target = p; hasTarget = true; return true; }

        internal static void Step()
        {
            foreach (NavMeshAgent a in Object.FindObjectsOfType<NavMeshAgent>().ToList())
            {
                a.velocity = Vector3.zero;
                if (!a.enabled || a.isStopped || !a.hasTarget) continue;
                Vector3 to = a.target - a.transform.position;
                to.y = 0; // the agent walks on the navmesh: it keeps its height
                if (to.magnitude <= a.stoppingDistance) continue;
                Vector3 step = Vector3.ClampMagnitude(to, a.speed * Time.deltaTime);
                a.transform.position += step;
                a.velocity = step / Time.deltaTime;
                Vector3 flat = new Vector3(step.x, 0, step.z);
                if (a.updateRotation && flat.sqrMagnitude > 1e-8f) a.transform.rotation = Quaternion.LookRotation(flat);
            }
        }
    }

    public class OffMeshLink : Behaviour
    {
        public Transform startTransform, endTransform;
        public bool activated = true;
    }
}
