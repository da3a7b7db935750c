// Stand-in for Unity's WaitForSeconds: a coroutine resumes after this much scaled game time.
namespace UnityEngine {
    public sealed class WaitForSeconds : YieldInstruction {
        internal readonly float seconds;

        public WaitForSeconds( float seconds ) {
            this.seconds = seconds;
        }
    }
}
