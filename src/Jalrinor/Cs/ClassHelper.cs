/*
 * Deep-copies object graphs by reflection: Clone returns shared values as they are, copies arrays
 * element by element through CloneElements, and shallow-copies other objects with MemberwiseClone
 * before replacing each field with its own clone. A visited map carried through the whole walk
 * makes repeated and cyclic references come out as one copy.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Jalrinor.Cs {
    public static class ClassHelper {
        /// <summary>
        /// MemberwiseClone is protected on object, so it is reached by reflection to shallow-copy
        /// any type.
        /// </summary>
        private static readonly MethodInfo memberwiseClone = typeof( object ).GetMethod( "MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic );

        /// <summary>
        /// Deep copy through every field, base classes included: arrays, lists and nested objects
        /// are copied, an object reached twice is copied once, and engine objects, strings,
        /// delegates and reflection types stay shared.
        /// </summary>
        public static T DeepClone<T>( this T source ) {
            // The map compares keys by reference, so objects that override Equals are still told
            // apart.
            return (T)Clone( source, new Dictionary<object, object>( ReferenceEqualityComparer.Instance ) );
        }

        private static object Clone( object source, Dictionary<object, object> visited ) {
            if ( source == null ) {
                return null;
            }
            Type type = source.GetType();
            if ( IsShared( type ) ) {
                return source;
            }
            object copy;
            if ( visited.TryGetValue( source, out copy ) ) {
                return copy;
            }
            if ( type.IsArray ) {
                Array array = (Array)source;
                Array arrayCopy = (Array)array.Clone();
                // The copy is recorded before its contents are cloned, so a cycle back to this
                // array gets the copy instead of recursing forever.
                visited[source] = arrayCopy;
                if ( !IsShared( type.GetElementType() ) ) {
                    int[] index = new int[array.Rank];
                    CloneElements( array, arrayCopy, 0, index, visited );
                }
                return arrayCopy;
            }
            copy = memberwiseClone.Invoke( source, null );
            visited[source] = copy;
            // Walking base types with DeclaredOnly picks up private fields of base classes, which
            // GetFields on the derived type alone does not return.
            for ( Type t = type; t != null; t = t.BaseType ) {
                FieldInfo[] fields = t.GetFields( BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly );
                for ( int i = 0; i < fields.Length; i++ ) {
                    // The shallow copy already holds these values, so they are left in place.
                    if ( IsShared( fields[i].FieldType ) ) {
                        continue;
                    }
                    object value = fields[i].GetValue( source );
                    fields[i].SetValue( copy, Clone( value, visited ) );
                }
            }
            return copy;
        }

        private static void CloneElements( Array source, Array copy, int dimension, int[] index, Dictionary<object, object> visited ) {
            int lower = source.GetLowerBound( dimension );
            int upper = source.GetUpperBound( dimension );
            for ( int i = lower; i <= upper; i++ ) {
                index[dimension] = i;
                if ( dimension < source.Rank - 1 ) {
                    CloneElements( source, copy, dimension + 1, index, visited );
                } else {
                    // e.g. for a 2×3 array the index runs (0,0),(0,1),(0,2),(1,0),(1,1),(1,2),
                    // with one index array reused throughout.
                    copy.SetValue( Clone( source.GetValue( index ), visited ), index );
                }
            }
        }

        // Values that need no copy: immutable ones, and references that must stay shared.
        private static bool IsShared( Type type ) {
            return type.IsPrimitive || type.IsEnum || type.IsPointer
                || type == typeof( string ) || type == typeof( decimal ) || type == typeof( DateTime )
                || type == typeof( TimeSpan ) || type == typeof( IntPtr ) || type == typeof( UIntPtr )
                || typeof( UnityEngine.Object ).IsAssignableFrom( type )
                || typeof( Delegate ).IsAssignableFrom( type )
                || typeof( MemberInfo ).IsAssignableFrom( type );
        }
    }
}
