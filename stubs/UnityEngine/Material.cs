// Stand-in for Unity's Material: only the main texture's UV offset.
namespace UnityEngine {
    public class Material : Object {
        public Vector2 mainTextureOffset { get; set; }

        // Stand-in only: a blank material (Unity makes them from a shader).
        public Material() {
        }

        public Material( Material source ) {
            name = source.name;
            mainTextureOffset = source.mainTextureOffset;
        }
    }
}
