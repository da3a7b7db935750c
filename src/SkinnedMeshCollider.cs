/*
 * Gives a skinned mesh a precise ray test that follows its current pose. Start caches the
 * bind-pose vertices, bind poses, bone weights, bones, UVs and triangle lists once. Each RayCast
 * first re-skins every vertex on the CPU into world space, then runs a ray-triangle test over all
 * submeshes and appends one HitInfo per struck triangle. The hits are not sorted, so callers pick
 * the nearest themselves.
 */
using System.Collections.Generic;
using UnityEngine;

public class SkinnedMeshCollider : MonoBehaviour {

    /// <summary>
    /// Per-triangle result; normal is the raw cross product of two edges, not a unit vector.
    /// </summary>
    public struct HitInfo {
        public Transform transform;
        public Vector3 point;
        public Vector3 normal;
        public Vector2 uv;
        public float distance;
    }

    Vector3[] newVert;//变形后的结果
    Vector2[] newVertUV;

    int subMeshCount;
    int[][] subMeshs;//索引数据
    Mesh mesh;
    List<HitInfo> hitInfos = new List<HitInfo>();
    MeshCollider collide;
    SkinnedMeshRenderer skinnedMeshRenderer;
    Vector3[] vertices;//原始顶点数据
    Matrix4x4[] bindposes;//绑定数据
    BoneWeight[] boneWeights;//骨骼权重
    Transform[] bones;
    public bool ignoreBackFaces = true;

    void Start() {
        skinnedMeshRenderer = GetComponent( typeof( SkinnedMeshRenderer ) ) as SkinnedMeshRenderer;
        collide = GetComponent( typeof( MeshCollider ) ) as MeshCollider;

        InitMeshInfo();
    }

    void InitMeshInfo() {
        Mesh skinnedMesh = skinnedMeshRenderer.sharedMesh;
        vertices = skinnedMesh.vertices;//坐标
        bindposes = skinnedMesh.bindposes;//矩阵
        boneWeights = skinnedMesh.boneWeights;//骨骼数据
        bones = skinnedMeshRenderer.bones;//骨骼坐标

        subMeshCount = skinnedMesh.subMeshCount;//子网格数
        subMeshs = new int[subMeshCount][];
        for ( int i = 0; i < subMeshCount; i++ ) {
            subMeshs[i] = skinnedMesh.GetTriangles( i );
        }
        // UVs are indexed by the same vertex numbers as positions, so the mesh needs one UV for
        // every vertex.
        newVertUV = skinnedMesh.uv;
        // Sized once here from the shared mesh and refilled by UpdateSkin on every RayCast.
        newVert = new Vector3[vertices.Length];
    }

    /// <summary>
    /// Linear blend skinning: each vertex becomes the weighted sum of bone localToWorld times
    /// bindpose times vertex for up to four bones, which gives world-space positions.
    /// </summary>
    void UpdateSkin() {
        for ( int i = 0; i < vertices.Length; i++ ) {
            // Reset to zero so the weighted terms can accumulate; a vertex whose four weights all
            // fall below the threshold stays at the world origin.
            newVert[i] = new Vector3( 0f, 0f, 0f );
            BoneWeight boneWeight = boneWeights[i];
            // Weights of 0.00001 or less are skipped, which saves two matrix products.
            if ( Mathf.Abs( boneWeight.weight0 ) > 0.00001f ) {
                Vector3 v0 = bindposes[boneWeight.boneIndex0].MultiplyPoint3x4( vertices[i] );
                newVert[i] += bones[boneWeight.boneIndex0].transform.localToWorldMatrix.MultiplyPoint3x4( v0 ) * boneWeight.weight0;
            }

            if ( Mathf.Abs( boneWeight.weight1 ) > 0.00001f ) {
                Vector3 v1 = bindposes[boneWeight.boneIndex1].MultiplyPoint3x4( vertices[i] );
                newVert[i] += bones[boneWeight.boneIndex1].transform.localToWorldMatrix.MultiplyPoint3x4( v1 ) * boneWeight.weight1;
            }

            if ( Mathf.Abs( boneWeight.weight2 ) > 0.00001f ) {
                Vector3 v2 = bindposes[boneWeight.boneIndex2].MultiplyPoint3x4( vertices[i] );
                newVert[i] += bones[boneWeight.boneIndex2].transform.localToWorldMatrix.MultiplyPoint3x4( v2 ) * boneWeight.weight2;
            }

            if ( Mathf.Abs( boneWeight.weight3 ) > 0.00001f ) {
                Vector3 v3 = bindposes[boneWeight.boneIndex3].MultiplyPoint3x4( vertices[i] );
                newVert[i] += bones[boneWeight.boneIndex3].transform.localToWorldMatrix.MultiplyPoint3x4( v3 ) * boneWeight.weight3;
            }
        }
    }

    /// <summary>
    /// The list is appended to and never cleared, and true means the list is non-empty afterwards,
    /// so a list that already held entries returns true even with no new hit.
    /// </summary>
    public bool RayCast( Ray ray, ref List<HitInfo> hitInfos ) {
        if ( skinnedMeshRenderer == null ) {
            return false;
        }

        // Runs first so the triangles use the current bone transforms.
        UpdateSkin();

        int i, j;

        Vector3 start = ray.origin;
        Vector3 dir = ray.direction;
        for ( i = 0; i < subMeshCount; i++ ) {
            int indexCount = subMeshs[i].Length;
            for ( j = 0; j < indexCount; j += 3 ) {
                int p0 = subMeshs[i][j];
                int p1 = subMeshs[i][j + 1];
                int p2 = subMeshs[i][j + 2];

                Vector3 v1 = newVert[p0];
                Vector3 v2 = newVert[p1];
                Vector3 v3 = newVert[p2];

                Vector3 e1 = v2 - v1;
                Vector3 e2 = v3 - v1;
                Vector3 n = Vector3.Cross( e1, e2 );

                //判断的输入三个顶点不共线，否则射线交点无意义
                if ( n.x != 0 || n.y != 0 || n.z != 0 ) {
                    // With ignoreBackFaces set, a triangle counts only when the ray meets the side
                    // its normal points to, that is, when dir·n < 0.
                    if ( ignoreBackFaces == false || Vector3.Dot( dir, n ) < 0 ) {
                        Vector3 P = Vector3.Cross( dir, e2 );

                        float det = Vector3.Dot( e1, P );

                        Vector3 T;
                        // Flipping T together with det keeps det positive, so u, v and t can be
                        // checked against det without dividing.
                        if ( det > 0 ) {
                            T = start - v1;
                        }
                        else {
                            T = v1 - start;
                            det = -det;
                        }

                        // A det near zero means the ray runs almost parallel to the triangle.
                        if ( det < 0.00001f ) {
                            continue;
                        }

                        float u = Vector3.Dot( T, P );
                        // u and v are barycentric weights scaled by det; the point lies inside
                        // when u ≥ 0, v ≥ 0 and u + v ≤ det.
                        if ( u < 0.0f || u > det ) {
                            continue;
                        }

                        Vector3 Q = Vector3.Cross( T, e1 );
                        float v = Vector3.Dot( dir, Q );

                        if ( v < 0.0f || v + u > det ) {
                            continue;
                        }

                        float t = Vector3.Dot( e2, Q );
                        // A triangle behind the ray origin is no hit.
                        if ( t < 0.0f ) {
                            continue;
                        }

                        // Only here are the values divided by det, which gives t along the ray and
                        // the true barycentric u and v.
                        float fInvDet = 1.0f / det;
                        t *= fInvDet;
                        u *= fInvDet;
                        v *= fInvDet;

                        Vector3 point = start + t * dir;



                        HitInfo hit = new HitInfo();
                        hit.transform = transform;
                        // Equals t, because a Unity Ray keeps its direction at unit length.
                        hit.distance = Vector3.Distance( point, start );
                        hit.normal = n;
                        hit.point = point;
                        // Interpolates the UVs with weights 1−u−v, u and v; for example, u = 0.25
                        // and v = 0.5 blend the three corners' UVs as 0.25, 0.25 and 0.5.
                        hit.uv.x = newVertUV[p0].x + ( newVertUV[p1].x - newVertUV[p0].x ) * u + ( newVertUV[p2].x - newVertUV[p0].x ) * v;
                        hit.uv.y = newVertUV[p0].y + ( newVertUV[p1].y - newVertUV[p0].y ) * u + ( newVertUV[p2].y - newVertUV[p0].y ) * v;

                        hitInfos.Add( hit );
                    }
                }
            }
        }

        if ( hitInfos.Count == 0 ) {
            return false;
        }

        return true;
    }
}
