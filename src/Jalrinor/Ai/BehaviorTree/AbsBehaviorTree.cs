using UnityEngine;

namespace Jalrinor.Ai.BehaviorTree {
    /// <summary>
    /// Base of the behaviour trees; a tick or transition coroutine yields SKIP to end at once.
    /// </summary>
    public abstract class AbsBehaviorTree<TInput> : MonoBehaviour {
        public static readonly object SKIP = new object();
    }
}
