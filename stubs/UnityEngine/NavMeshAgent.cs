// Stand-in for Unity's NavMeshAgent: walks straight to its destination at its speed, facing the way it moves (no navmesh).
namespace UnityEngine {
    public class NavMeshAgent : Behaviour {
        Vector3 m_Destination;
        bool m_HasDestination;
        bool m_HasPath;

        public float speed { get; set; } = 3.5f;
        public float stoppingDistance { get; set; }

        /// <summary>
        /// Always returns true and plans a straight line, while Unity returns false when the agent
        /// cannot plan a path, such as when it is off the navmesh.
        /// </summary>
        public bool SetDestination( Vector3 target ) {
            m_Destination = target;
            m_HasDestination = true;
            m_HasPath = true;
            return true;
        }

        public Vector3 destination {
            get { return m_HasDestination ? m_Destination : transform.position; }
            set { SetDestination( value ); }
        }

        public bool hasPath {
            get { return m_HasPath; }
        }

        // Straight-line distance left; 0 without a destination.
        public float remainingDistance {
            get { return m_HasDestination ? Vector3.Distance( transform.position, m_Destination ) : 0f; }
        }

        public NavMeshPathStatus pathStatus {
            get { return m_HasDestination ? NavMeshPathStatus.PathComplete : NavMeshPathStatus.PathInvalid; }
        }

        void Update() {
            if ( !m_HasPath ) {
                return;
            }
            Vector3 position = transform.position;
            Vector3 toTarget = m_Destination - position;
            float distance = toTarget.magnitude;
            float travel = Mathf.Min( speed * Time.deltaTime, distance - stoppingDistance );
            if ( travel > 0f ) {
                Vector3 flat = new Vector3( toTarget.x, 0f, toTarget.z );
                if ( flat.sqrMagnitude > 1e-8f ) {
                    transform.rotation = Quaternion.LookRotation( flat );
                }
                transform.position = travel >= distance ? m_Destination : position + toTarget * ( travel / distance );
            }
            if ( remainingDistance <= stoppingDistance + 1e-4f ) {
                m_HasPath = false;
            }
        }
    }
}
