// Stand-in for Unity's UnityEngine.Object: name, Instantiate (hierarchy clone), Destroy at the end of the frame and "destroyed == null".
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine {
    public class Object {
        internal string objectName = "";
        internal bool destroyed;

        public string name {
            get {
                if ( this is Component c && (object)c.gameObject != null ) {
                    return c.gameObject.name;
                }
                return objectName;
            }
            set {
                if ( this is Component c && (object)c.gameObject != null ) {
                    c.gameObject.name = value;
                    return;
                }
                objectName = value;
            }
        }

        public static void Destroy( Object obj ) {
            if ( (object)obj == null || obj.destroyed ) {
                return;
            }
            Engine.QueueDestroy( obj );
        }

        public static Object Instantiate( Object original ) {
            if ( (object)original == null ) {
                throw new ArgumentException( "The Object you want to instantiate is null." );
            }
            if ( original is GameObject go ) {
                return CloneHierarchy( go, go, null );
            }
            if ( original is Component comp ) {
                return CloneHierarchy( comp.gameObject, comp, null );
            }
            Object copy = (Object)CreateInstance( original.GetType() );
            var memo = new Dictionary<object, object>( ReferenceEqualityComparer.Instance );
            CopyFields( original, copy, typeof( Object ), memo );
            copy.objectName = original.objectName + "(Clone)";
            return copy;
        }

        public static Object Instantiate( Object original, Vector3 position, Quaternion rotation ) {
            Object result = Instantiate( original );
            Transform t = result is GameObject g ? g.transform : ( result as Component )?.transform;
            if ( (object)t != null ) {
                t.position = position;
                t.rotation = rotation;
            }
            return result;
        }

        public static bool operator ==( Object a, Object b ) {
            bool aNull = (object)a == null || a.destroyed;
            bool bNull = (object)b == null || b.destroyed;
            if ( aNull || bNull ) {
                return aNull && bNull;
            }
            return ReferenceEquals( a, b );
        }

        public static bool operator !=( Object a, Object b ) {
            return !( a == b );
        }

        public static implicit operator bool( Object obj ) {
            return (object)obj != null && !obj.destroyed;
        }

        public override bool Equals( object other ) {
            if ( other == null ) {
                return destroyed;
            }
            Object o = other as Object;
            return (object)o != null && this == o;
        }

        public override int GetHashCode() {
            return RuntimeHelpers.GetHashCode( this );
        }

        // Clones the hierarchy of root and returns the clone of wanted (root itself or one of its components).
        static Object CloneHierarchy( GameObject root, Object wanted, Transform parent ) {
            var map = new Dictionary<object, object>( ReferenceEqualityComparer.Instance );
            var pairs = new List<KeyValuePair<Component, Component>>();
            GameObject clone = CloneObject( root, map, pairs );
            clone.name = root.name + "(Clone)";
            Transform src = root.transform;
            Transform dst = clone.transform;
            dst.localPosition = src.position;
            dst.localRotation = src.rotation;
            dst.localScale = src.localScale;
            foreach ( var pair in pairs ) {
                CopyComponent( pair.Key, pair.Value, map );
            }
            var added = new List<Component>();
            foreach ( var pair in pairs ) {
                added.Add( pair.Value );
            }
            Engine.StartLifeCycle( added );
            return (Object)map[wanted];
        }

        static GameObject CloneObject( GameObject original, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs ) {
            GameObject clone = new GameObject( original.name );
            clone.activeSelfFlag = original.activeSelfFlag;
            clone.layer = original.layer;
            map[original] = clone;
            map[original.transform] = clone.transform;
            clone.transform.localPosition = original.transform.localPosition;
            clone.transform.localRotation = original.transform.localRotation;
            clone.transform.localScale = original.transform.localScale;
            foreach ( Component c in original.components ) {
                if ( c is Transform ) {
                    continue;
                }
                Component copy = (Component)CreateInstance( c.GetType() );
                clone.AttachComponent( copy );
                map[c] = copy;
                pairs.Add( new KeyValuePair<Component, Component>( c, copy ) );
            }
            foreach ( Transform child in original.transform.children ) {
                GameObject childClone = CloneObject( child.gameObject, map, pairs );
                childClone.transform.AttachTo( clone.transform );
            }
            return clone;
        }

        static object CreateInstance( Type type ) {
            ConstructorInfo ctor = type.GetConstructor( BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null );
            if ( ctor != null ) {
                return ctor.Invoke( null );
            }
            return RuntimeHelpers.GetUninitializedObject( type );
        }

        static void CopyComponent( Component original, Component copy, Dictionary<object, object> map ) {
            if ( original is Behaviour ob ) {
                ( (Behaviour)copy ).enabledFlag = ob.enabledFlag;
            }
            CopyFields( original, copy, typeof( Behaviour ).IsAssignableFrom( original.GetType() ) ? typeof( Behaviour ) : typeof( Component ), map );
        }

        // Copies the instance fields declared below stopType (exclusive) in the class chain.
        static void CopyFields( object original, object copy, Type stopType, Dictionary<object, object> map ) {
            for ( Type t = original.GetType(); t != null && t != stopType && t != typeof( object ); t = t.BaseType ) {
                // Every instance field is copied here, private, readonly and [NonSerialized] ones
                // too, whereas Unity's Instantiate carries over only serialized fields and leaves
                // the rest at their initial values.
                foreach ( FieldInfo f in t.GetFields( BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly ) ) {
                    object value = f.GetValue( original );
                    // A value Unity does not serialize (dictionary, delegate, plain object, a System.Object field) keeps the clone's own initializer value.
                    if ( IsShared( value, map ) || f.FieldType == typeof( object ) ) {
                        continue;
                    }
                    f.SetValue( copy, Remap( value, map ) );
                }
            }
        }

        static object Remap( object value, Dictionary<object, object> map ) {
            if ( value == null ) {
                return null;
            }
            if ( map.TryGetValue( value, out object mapped ) ) {
                return mapped;
            }
            if ( value is Object ) {
                return value;
            }
            Type type = value.GetType();
            if ( type.IsArray ) {
                Array source = (Array)value;
                if ( source.Rank != 1 ) {
                    // A multidimensional array is copied shallowly here, though Unity does not
                    // serialize such arrays, so in Unity the clone keeps the field's initial
                    // value.
                    return source.Clone();
                }
                Array array = Array.CreateInstance( type.GetElementType(), source.Length );
                map[value] = array;
                for ( int i = 0; i < source.Length; i++ ) {
                    array.SetValue( Remap( source.GetValue( i ), map ), i );
                }
                return array;
            }
            if ( type.IsGenericType && type.GetGenericTypeDefinition() == typeof( List<> ) ) {
                IList source = (IList)value;
                IList list = (IList)Activator.CreateInstance( type, source.Count );
                map[value] = list;
                foreach ( object item in source ) {
                    list.Add( Remap( item, map ) );
                }
                return list;
            }
            if ( type.IsClass && type.IsDefined( typeof( SerializableAttribute ), false ) && !IsSystemType( type ) ) {
                object copy = RuntimeHelpers.GetUninitializedObject( type );
                // The memo keeps one copy per original, so two fields sharing an instance still
                // share one in the clone, and a null field stays null; Unity serializes such
                // classes inline, giving each field its own copy and a null field a new instance.
                map[value] = copy;
                CopyFields( value, copy, typeof( object ), map );
                return copy;
            }
            return value;
        }

        // Whether Remap hands the original reference over rather than a copy or a clone's counterpart.
        static bool IsShared( object value, Dictionary<object, object> map ) {
            if ( value == null || value is Object || value is string || map.ContainsKey( value ) ) {
                return false;
            }
            Type type = value.GetType();
            if ( type.IsValueType || type.IsArray || type.IsGenericType && type.GetGenericTypeDefinition() == typeof( List<> ) ) {
                return false;
            }
            return !type.IsDefined( typeof( SerializableAttribute ), false ) || IsSystemType( type );
        }

        static bool IsSystemType( Type type ) {
            string ns = type.Namespace ?? "";
            return ns == "System" || ns.StartsWith( "System." ) || ns.StartsWith( "Microsoft." );
        }
    }
}
