/*
 * Gives a static mesh a precise ray test. Start caches the mesh's positions, UVs and per-submesh
 * triangle lists once. Each RayCast runs the same ray-triangle test as the skinned collider over
 * them and appends one HitInfo per struck triangle.
 */
using System.Collections.Generic;
using UnityEngine;

public class StaticMeshCollider : MonoBehaviour {

    /// <summary>
    /// Per-triangle result; the normal is the edge cross product and is not normalized.
    /// </summary>
    public struct HitInfo {
        public Transform transform;
        public Vector3 point;
        public Vector3 normal;
        public Vector2 uv;
        public float distance;
    }

    int subMeshCount;
    int[][] subMeshs;//索引数据
    Mesh mesh;
    MeshFilter mf;
    List<HitInfo> hitInfos = new List<HitInfo>();
    Vector3[] vertices;//原始顶点数据
    Vector2[] uv;
    public bool ignoreBackFaces = true;

    void Start() {
        mf = GetComponent<MeshFilter>();
        InitMeshInfo();
    }

    void InitMeshInfo() {
        // Reads the shared mesh once, so later edits to that mesh are not seen by RayCast.
        Mesh meshInfo = mf.sharedMesh;
        vertices = meshInfo.vertices;//坐标
        uv = meshInfo.uv;//坐标

        subMeshCount = meshInfo.subMeshCount;//子网格数
        subMeshs = new int[subMeshCount][];
        for ( int i = 0; i < subMeshCount; i++ ) {
            subMeshs[i] = meshInfo.GetTriangles( i );
        }
    }

    /// <summary>
    /// Appends to the caller's list and returns true when it is non-empty afterwards, so pass an
    /// empty list to learn about this call alone.
    /// </summary>
    public bool RayCast( Ray ray, ref List<HitInfo> hitInfos ) {
        if ( mf == null ) {
            return false;
        }

        int i, j;

        Vector3 start = ray.origin;
        Vector3 dir = ray.direction;
        for ( i = 0; i < subMeshCount; i++ ) {
            int indexCount = subMeshs[i].Length;
            for ( j = 0; j < indexCount; j += 3 ) {
                int p0 = subMeshs[i][j];
                int p1 = subMeshs[i][j + 1];
                int p2 = subMeshs[i][j + 2];

                // Positions are used as the mesh stores them; no transform is applied before the
                // test.
                Vector3 v1 = vertices[p0];
                Vector3 v2 = vertices[p1];
                Vector3 v3 = vertices[p2];

                Vector3 e1 = v2 - v1;
                Vector3 e2 = v3 - v1;
                Vector3 n = Vector3.Cross( e1, e2 );

                //判断的输入三个顶点不共线，否则射线交点无意义
                if ( n.x != 0 || n.y != 0 || n.z != 0 ) {
                    // Back faces, where dir·n ≥ 0, are skipped unless ignoreBackFaces is false.
                    if ( ignoreBackFaces == false || Vector3.Dot( dir, n ) < 0 ) {
                        Vector3 P = Vector3.Cross( dir, e2 );

                        float det = Vector3.Dot( e1, P );

                        Vector3 T;
                        // The sign flip keeps det positive, so the range checks below need no
                        // division.
                        if ( det > 0 ) {
                            T = start - v1;
                        }
                        else {
                            T = v1 - start;
                            det = -det;
                        }

                        if ( det < 0.00001f ) {
                            continue;
                        }

                        float u = Vector3.Dot( T, P );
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

                        float fInvDet = 1.0f / det;
                        t *= fInvDet;
                        u *= fInvDet;
                        v *= fInvDet;

                        Vector3 point = start + t * dir;



                        HitInfo hit = new HitInfo();
                        hit.transform = transform;
                        hit.distance = Vector3.Distance( point, start );
                        hit.normal = n;
                        hit.point = point;
                        // UVs are interpolated with weights 1−u−v, u and v, so the mesh needs one
                        // UV for every vertex.
                        hit.uv.x = uv[p0].x + ( uv[p1].x - uv[p0].x ) * u + ( uv[p2].x - uv[p0].x ) * v;
                        hit.uv.y = uv[p0].y + ( uv[p1].y - uv[p0].y ) * u + ( uv[p2].y - uv[p0].y ) * v;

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
