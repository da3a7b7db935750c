// Stand-in for Unity's HideInInspector attribute: marks a field the editor does not show.
using System;

namespace UnityEngine {
    [AttributeUsage( AttributeTargets.Field )]
    public sealed class HideInInspector : Attribute {
    }
}
