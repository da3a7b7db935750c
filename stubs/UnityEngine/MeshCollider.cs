// Stand-in for Unity's MeshCollider: present for lookups only; it holds no geometry here, so physics queries never hit it.
namespace UnityEngine {
    public class MeshCollider : Collider {
        internal override bool Raycast( Ray ray, float maxDistance, out RaycastHit hit ) {
            hit = new RaycastHit();
            return false;
        }

        internal override bool OverlapsSphere( Vector3 position, float radius ) {
            return false;
        }
    }
}
