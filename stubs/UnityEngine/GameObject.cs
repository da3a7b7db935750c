// Stand-in for Unity's GameObject: name, active state, layer, a Transform and its components.
using System;
using System.Collections.Generic;

namespace UnityEngine {
    public sealed class GameObject : Object {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfFlag = true;
        internal bool isAsset;
        readonly Transform ownTransform;

        /// <summary>
        /// Any int is accepted here, while Unity's layer setter rejects values outside 0 to 31 with
        /// an error.
        /// </summary>
        public int layer;

        public GameObject( string name ) {
            objectName = name;
            ownTransform = new Transform();
            AttachComponent( ownTransform );
            Engine.Register( this );
        }

        public Transform transform {
            get { return ownTransform; }
        }

        public GameObject gameObject {
            get { return this; }
        }

        public bool activeSelf {
            get { return activeSelfFlag; }
        }

        public bool activeInHierarchy {
            get {
                if ( isAsset || destroyed || !activeSelfFlag ) {
                    return false;
                }
                Transform p = ownTransform.parentTransform;
                return (object)p == null || p.gameObject.activeInHierarchy;
            }
        }

        // Legacy Unity 3 flag: reads whether the object is shown, sets activeSelf.
        public bool active {
            get { return activeInHierarchy; }
            set { SetActiveSelf( value ); }
        }

        public void SetActiveRecursively( bool state ) {
            var before = Engine.ActiveStates( this );
            SetFlagRecursively( this, state );
            Engine.ApplyActivation( before );
        }

        static void SetFlagRecursively( GameObject go, bool state ) {
            go.activeSelfFlag = state;
            foreach ( Transform child in go.ownTransform.children ) {
                SetFlagRecursively( child.gameObject, state );
            }
        }

        internal void SetActiveSelf( bool state ) {
            if ( activeSelfFlag == state ) {
                return;
            }
            var before = Engine.ActiveStates( this );
            activeSelfFlag = state;
            Engine.ApplyActivation( before );
        }

        public T AddComponent<T>() where T : Component {
            return (T)AddComponent( typeof( T ) );
        }

        public Component AddComponent( Type type ) {
            if ( type == typeof( Transform ) ) {
                throw new InvalidOperationException( "A GameObject has exactly one Transform." );
            }
            Component c = (Component)Activator.CreateInstance( type, true );
            AttachComponent( c );
            Engine.StartLifeCycle( new List<Component> { c } );
            return c;
        }

        internal void AttachComponent( Component c ) {
            c.owner = this;
            components.Add( c );
        }

        public T GetComponent<T>() {
            foreach ( Component c in components ) {
                if ( c is T t && !c.destroyed ) {
                    return t;
                }
            }
            return default( T );
        }

        public Component GetComponent( Type type ) {
            foreach ( Component c in components ) {
                if ( type.IsInstanceOfType( c ) && !c.destroyed ) {
                    return c;
                }
            }
            return null;
        }

        public T[] GetComponents<T>() {
            var found = new List<T>();
            foreach ( Component c in components ) {
                if ( c is T t && !c.destroyed ) {
                    found.Add( t );
                }
            }
            return found.ToArray();
        }

        public T[] GetComponentsInChildren<T>() {
            var found = new List<T>();
            CollectInChildren( this, found );
            return found.ToArray();
        }

        public T GetComponentInChildren<T>() {
            T[] found = GetComponentsInChildren<T>();
            return found.Length > 0 ? found[0] : default( T );
        }

        static void CollectInChildren<T>( GameObject go, List<T> found ) {
            foreach ( Component c in go.components ) {
                if ( c is T t && !c.destroyed ) {
                    found.Add( t );
                }
            }
            foreach ( Transform child in go.ownTransform.children ) {
                if ( child.gameObject.activeSelfFlag ) {
                    CollectInChildren( child.gameObject, found );
                }
            }
        }

        // Finds an active object by name, or by a path "a/b" ("/a/b" starts at a root object).
        public static GameObject Find( string name ) {
            if ( name == null ) {
                return null;
            }
            bool rootOnly = name.StartsWith( "/" );
            string[] parts = name.Trim( '/' ).Split( '/' );
            foreach ( GameObject go in Engine.SceneObjects() ) {
                if ( go.objectName != parts[0] || !go.activeInHierarchy ) {
                    continue;
                }
                if ( rootOnly && (object)go.ownTransform.parentTransform != null ) {
                    continue;
                }
                Transform t = go.ownTransform;
                for ( int i = 1; i < parts.Length && (object)t != null; i++ ) {
                    t = t.FindChild( parts[i], true );
                }
                if ( (object)t != null ) {
                    return t.gameObject;
                }
            }
            return null;
        }
    }
}
