// Stand-in for the engine's navigation agent (UnityEngine.AI): no navmesh; the agent walks straight toward its destination at its speed.
namespace UnityEngine.AI
{
    public class NavMeshAgent : MonoBehaviour
    {
        public float speed = 3.5f;
        public float stoppingDistance;
        public bool isStopped;
        Vector3 target;
        bool hasPath;

        public Vector3 destination { get => hasPath ? target : transform.position; set => SetDestination(value); }

        public bool SetDestination(Vector3 target) { this.target = target; hasPath = true; return true; }

        void Update()
        {
            if (!hasPath || isStopped) return;
            Vector3 pos = transform.position;
            if (Vector3.Distance(pos, target) <= stoppingDistance) return;
            transform.position = Vector3.MoveTowards(pos, target, speed * Time.deltaTime);
        }
    }
}
