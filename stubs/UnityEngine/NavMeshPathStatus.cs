// Stand-in for Unity's NavMeshPathStatus: whether the agent's path reaches its destination.
namespace UnityEngine {
    public enum NavMeshPathStatus {
        PathComplete = 0,
        PathPartial = 1,
        PathInvalid = 2
    }
}
