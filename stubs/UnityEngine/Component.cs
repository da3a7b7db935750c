// Stand-in for Unity's Component: a part of a GameObject, with the legacy `animation` shortcut.
using System;

namespace UnityEngine {
    public class Component : Object {
        internal GameObject owner;

        public Transform transform {
            // When the component has no owning object, this stub returns null. Unity instead
            // throws a MissingReferenceException on a destroyed component.
            get { return (object)owner == null ? null : owner.transform; }
        }

        public GameObject gameObject {
            get { return owner; }
        }

        public Animation animation {
            get { return GetComponent<Animation>(); }
        }

        public T GetComponent<T>() {
            return owner.GetComponent<T>();
        }

        public Component GetComponent( Type type ) {
            return owner.GetComponent( type );
        }

        public T[] GetComponents<T>() {
            return owner.GetComponents<T>();
        }

        public T[] GetComponentsInChildren<T>() {
            return owner.GetComponentsInChildren<T>();
        }

        public T GetComponentInChildren<T>() {
            return owner.GetComponentInChildren<T>();
        }
    }
}
