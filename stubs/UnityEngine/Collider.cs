// Stand-in for Unity's Collider: base of the physics shapes that Physics tests, in the object's local space.
namespace UnityEngine {
    public abstract class Collider : Component {
        bool m_Enabled = true;

        public bool enabled {
            get { return m_Enabled; }
            set { m_Enabled = value; }
        }

        // The nearest entry of the ray into this shape within maxDistance; a ray starting inside misses.
        internal abstract bool Raycast( Ray ray, float maxDistance, out RaycastHit hit );

        internal abstract bool OverlapsSphere( Vector3 position, float radius );

        internal bool MakeHit( Ray ray, float distance, Vector3 normal, out RaycastHit hit ) {
            hit = new RaycastHit();
            hit.m_Point = ray.origin + ray.direction * distance;
            hit.m_Normal = normal;
            hit.m_Distance = distance;
            hit.m_Collider = this;
            return true;
        }
    }
}
