// Stand-in for Unity's Behaviour: a component that can be enabled and disabled (OnEnable/OnDisable, Update only while enabled).
namespace UnityEngine {
    public class Behaviour : Component {
        internal bool enabledFlag = true;
        internal bool awoken;
        internal bool started;
        internal bool enableCalled;

        public bool enabled {
            get { return enabledFlag; }
            set {
                if ( enabledFlag == value ) {
                    return;
                }
                enabledFlag = value;
                Engine.RefreshEnabled( this );
            }
        }
    }
}
