// Stand-in for Unity's LayerMask: the project's layer names and a mask value.
namespace UnityEngine {
    public struct LayerMask {
        /// <summary>
        /// Names come from this fixed table, unlike Unity, which reads the project's layer
        /// settings.
        /// </summary>
        static readonly string[] names = {
            "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "",
            "Player", "Enermy", "DummyLookAt", "IK", "Bullet", "Weapon", "Blindage", "Item",
            "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", ""
        };

        int mask;

        public int value {
            get { return mask; }
            set { mask = value; }
        }

        public static implicit operator int( LayerMask layerMask ) {
            return layerMask.mask;
        }

        public static implicit operator LayerMask( int intVal ) {
            return new LayerMask { mask = intVal };
        }

        public static int NameToLayer( string layerName ) {
            if ( string.IsNullOrEmpty( layerName ) ) {
                return -1;
            }
            return System.Array.IndexOf( names, layerName );
        }
    }
}
