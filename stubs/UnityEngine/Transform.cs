// Stand-in for Unity's Transform: position, rotation and scale in a parent hierarchy (world values through Matrix4x4.TRS).
using System.Collections.Generic;

namespace UnityEngine {
    public class Transform : Component {
        internal Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        Vector3 localPos = Vector3.zero;
        Quaternion localRot = Quaternion.identity;
        Vector3 localScl = Vector3.one;

        internal Transform() {
        }

        public Vector3 localPosition {
            get { return localPos; }
            set { localPos = value; }
        }

        public Quaternion localRotation {
            get { return localRot; }
            set { localRot = value; }
        }

        public Vector3 localScale {
            get { return localScl; }
            set { localScl = value; }
        }

        public Vector3 localEulerAngles {
            get { return localRot.eulerAngles; }
            set { localRot = Quaternion.Euler( value ); }
        }

        public Vector3 position {
            get { return (object)parentTransform == null ? localPos : parentTransform.localToWorldMatrix.MultiplyPoint3x4( localPos ); }
            set { localPos = (object)parentTransform == null ? value : parentTransform.worldToLocalMatrix.MultiplyPoint3x4( value ); }
        }

        public Quaternion rotation {
            get { return (object)parentTransform == null ? localRot : parentTransform.rotation * localRot; }
            set { localRot = (object)parentTransform == null ? value : Quaternion.Inverse( parentTransform.rotation ) * value; }
        }

        public Vector3 eulerAngles {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler( value ); }
        }

        public Vector3 lossyScale {
            // This stub multiplies the scales component by component and ignores rotation, whereas
            // Unity derives lossyScale from the world matrix, so the two differ under a rotated
            // parent with non-uniform scale.
            get { return (object)parentTransform == null ? localScl : Vector3.Scale( parentTransform.lossyScale, localScl ); }
        }

        public Vector3 forward {
            get { return rotation * Vector3.forward; }
        }

        public Vector3 right {
            get { return rotation * Vector3.right; }
        }

        public Vector3 up {
            get { return rotation * Vector3.up; }
        }

        public Matrix4x4 localToWorldMatrix {
            get {
                Matrix4x4 local = Matrix4x4.TRS( localPos, localRot, localScl );
                return (object)parentTransform == null ? local : parentTransform.localToWorldMatrix * local;
            }
        }

        public Matrix4x4 worldToLocalMatrix {
            get { return localToWorldMatrix.inverse; }
        }

        public Vector3 TransformPoint( Vector3 position ) {
            return localToWorldMatrix.MultiplyPoint3x4( position );
        }

        public void LookAt( Vector3 worldPosition ) {
            Vector3 dir = worldPosition - position;
            if ( dir.sqrMagnitude < 1e-12f ) {
                return;
            }
            rotation = Quaternion.LookRotation( dir, Vector3.up );
        }

        // Reparents keeping the world position, rotation and (as far as it goes) scale, as Unity's setter does.
        public Transform parent {
            get { return parentTransform; }
            set {
                if ( ReferenceEquals( value, parentTransform ) ) {
                    return;
                }
                for ( Transform p = value; (object)p != null; p = p.parentTransform ) {
                    if ( ReferenceEquals( p, this ) ) {
                        throw new System.InvalidOperationException( "A transform cannot be parented under itself or its children." );
                    }
                }
                Vector3 worldPos = position;
                Quaternion worldRot = rotation;
                Vector3 worldScale = lossyScale;
                var before = Engine.ActiveStates( gameObject );
                AttachTo( value );
                position = worldPos;
                rotation = worldRot;
                if ( (object)value != null ) {
                    Vector3 ps = value.lossyScale;
                    localScl = new Vector3( Divide( worldScale.x, ps.x ), Divide( worldScale.y, ps.y ), Divide( worldScale.z, ps.z ) );
                } else {
                    localScl = worldScale;
                }
                Engine.ApplyActivation( before );
            }
        }

        static float Divide( float a, float b ) {
            return b == 0f ? a : a / b;
        }

        // Links into the hierarchy without touching local values or life cycle.
        internal void AttachTo( Transform newParent ) {
            if ( (object)parentTransform != null ) {
                parentTransform.children.Remove( this );
            }
            parentTransform = newParent;
            if ( (object)newParent != null ) {
                newParent.children.Add( this );
            }
        }

        public int childCount {
            get { return children.Count; }
        }

        public Transform GetChild( int index ) {
            // An index out of range throws the list's ArgumentOutOfRangeException here, whereas
            // Unity throws a UnityException saying the child is out of bounds.
            return children[index];
        }

        public Transform Find( string name ) {
            Transform t = this;
            foreach ( string part in name.Split( '/' ) ) {
                t = t.FindChild( part, false );
                if ( (object)t == null ) {
                    return null;
                }
            }
            return t;
        }

        internal Transform FindChild( string name, bool activeOnly ) {
            foreach ( Transform child in children ) {
                if ( child.gameObject.objectName == name && ( !activeOnly || child.gameObject.activeInHierarchy ) ) {
                    return child;
                }
            }
            return null;
        }
    }
}
