// Stand-in for Unity's SerializeField attribute: marks a private field as serialized.
using System;

namespace UnityEngine {
    [AttributeUsage( AttributeTargets.Field )]
    public sealed class SerializeField : Attribute {
    }
}
