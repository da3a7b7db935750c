// Stand-in for Unity's Renderer: visibility and materials; reading `material` gives this renderer its own copy.
namespace UnityEngine {
    public class Renderer : Component {
        bool m_Enabled = true;
        Material m_SharedMaterial;
        bool m_Instanced;

        public bool enabled {
            get { return m_Enabled; }
            set { m_Enabled = value; }
        }

        public Material sharedMaterial {
            get { return m_SharedMaterial; }
            set {
                m_SharedMaterial = value;
                m_Instanced = false;
            }
        }

        // The first read copies the shared material, which stays untouched.
        public Material material {
            get {
                if ( !m_Instanced ) {
                    m_SharedMaterial = m_SharedMaterial != null ? new Material( m_SharedMaterial ) : new Material();
                    m_Instanced = true;
                }
                return m_SharedMaterial;
            }
            set {
                m_SharedMaterial = value;
                m_Instanced = true;
            }
        }
    }
}
