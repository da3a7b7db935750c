// Stand-in for Unity's Mesh: mesh data (vertices, uv, bind poses, bone weights, triangles per submesh); arrays are copied in and out as Unity does.
using System.Collections.Generic;

namespace UnityEngine {
    public sealed class Mesh : Object {
        Vector3[] m_Vertices = new Vector3[0];
        Vector2[] m_Uv = new Vector2[0];
        Matrix4x4[] m_Bindposes = new Matrix4x4[0];
        BoneWeight[] m_BoneWeights = new BoneWeight[0];
        List<int[]> m_SubMeshes = new List<int[]> { new int[0] };

        public Vector3[] vertices {
            get { return (Vector3[])m_Vertices.Clone(); }
            set { m_Vertices = value != null ? (Vector3[])value.Clone() : new Vector3[0]; }
        }

        public Vector2[] uv {
            get { return (Vector2[])m_Uv.Clone(); }
            set { m_Uv = value != null ? (Vector2[])value.Clone() : new Vector2[0]; }
        }

        public Matrix4x4[] bindposes {
            get { return (Matrix4x4[])m_Bindposes.Clone(); }
            set { m_Bindposes = value != null ? (Matrix4x4[])value.Clone() : new Matrix4x4[0]; }
        }

        public BoneWeight[] boneWeights {
            get { return (BoneWeight[])m_BoneWeights.Clone(); }
            set { m_BoneWeights = value != null ? (BoneWeight[])value.Clone() : new BoneWeight[0]; }
        }

        public int subMeshCount {
            get { return m_SubMeshes.Count; }
        }

        // All submeshes' index triples together; setting makes one submesh.
        public int[] triangles {
            get {
                List<int> all = new List<int>();
                foreach ( int[] sub in m_SubMeshes ) {
                    all.AddRange( sub );
                }
                return all.ToArray();
            }
            // Unity refuses a triangle array whose length is not a multiple of three or whose
            // indices point past the vertices; this setter stores any array.
            set {
                m_SubMeshes.Clear();
                m_SubMeshes.Add( value != null ? (int[])value.Clone() : new int[0] );
            }
        }

        public int[] GetTriangles( int submesh ) {
            if ( submesh < 0 || submesh >= m_SubMeshes.Count ) {
                throw new System.IndexOutOfRangeException( "Failed getting triangles. Submesh index is out of bounds." );
            }
            return (int[])m_SubMeshes[submesh].Clone();
        }
    }
}
