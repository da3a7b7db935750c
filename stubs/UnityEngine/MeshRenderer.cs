// Stand-in for Unity's MeshRenderer: draws the MeshFilter's mesh (Renderer's members only).
namespace UnityEngine {
    public class MeshRenderer : Renderer {
    }
}
