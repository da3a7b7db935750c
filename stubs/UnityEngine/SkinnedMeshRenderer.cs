// Stand-in for Unity's SkinnedMeshRenderer: a mesh deformed by bone transforms.
namespace UnityEngine {
    public class SkinnedMeshRenderer : Renderer {
        Transform[] m_Bones = new Transform[0];

        public Mesh sharedMesh { get; set; }

        public Transform[] bones {
            get { return (Transform[])m_Bones.Clone(); }
            set { m_Bones = value != null ? (Transform[])value.Clone() : new Transform[0]; }
        }
    }
}
