// Stand-in for Unity's AsyncOperation: the result of an engine operation; the stand-in's operations finish at once.
namespace UnityEngine {
    public class AsyncOperation : YieldInstruction {
        public bool isDone {
            get { return true; }
        }
    }
}
