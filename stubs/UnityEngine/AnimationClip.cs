// Stand-in for Unity's AnimationClip: a clip's length and wrap mode (no curves).
namespace UnityEngine {
    public class AnimationClip {
        public float length { get; set; }
        public WrapMode wrapMode { get; set; }

        public AnimationClip() {
        }

        // Stand-in only: a clip of the given length.
        public AnimationClip( float length, WrapMode wrapMode = WrapMode.Default ) {
            this.length = length;
            this.wrapMode = wrapMode;
        }
    }
}
