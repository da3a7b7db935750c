// Stand-in for Unity's Texture: base of textures, with their size in texels.
namespace UnityEngine {
    public class Texture : Object {
        protected int m_Width;
        protected int m_Height;

        public int width {
            get { return m_Width; }
        }

        public int height {
            get { return m_Height; }
        }
    }
}
