/*
 * Lists the precise mesh colliders that a ray test tries for this object.
 */
using System.Collections.Generic;
using UnityEngine;

public class SmcHandler : MonoBehaviour {
    public List<SkinnedMeshCollider> skinnedMeshColliders;
    public List<StaticMeshCollider> staticMeshColliders;
}
