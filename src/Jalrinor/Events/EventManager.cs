/*
 * One combined delegate is kept per event type. Register and Unregister change it under a lock;
 * Post reads it under the lock but invokes it outside. Because delegates are immutable, a handler
 * added or removed during a Post only affects later posts.
 */
using System;
using System.Collections.Generic;

namespace Jalrinor.Events {
    /// <summary>
    /// One type-keyed bus: a posted object goes to every handler registered for its type.
    /// </summary>
    public class EventManager {
        private static readonly EventManager instance = new EventManager();

        private readonly Dictionary<Type, Delegate> handlers = new Dictionary<Type, Delegate>();
        private readonly object locker = new object();

        public static EventManager Instance {
            get { return instance; }
        }

        public void Register<T>( Action<T> handler ) {
            lock ( locker ) {
                Delegate d;
                // For a new type d stays null, and combining null with the handler yields just the
                // handler.
                handlers.TryGetValue( typeof( T ), out d );
                handlers[typeof( T )] = Delegate.Combine( d, handler );
            }
        }

        public void Unregister<T>( Action<T> handler ) {
            lock ( locker ) {
                Delegate d;
                if ( handlers.TryGetValue( typeof( T ), out d ) ) {
                    d = Delegate.Remove( d, handler );
                    // Removing the last handler drops the key, so Post finds nothing.
                    if ( d == null ) {
                        handlers.Remove( typeof( T ) );
                    } else {
                        handlers[typeof( T )] = d;
                    }
                }
            }
        }

        /// <summary>
        /// Dispatch uses the static type T, so an object posted as a base type reaches only that
        /// base type's handlers.
        /// </summary>
        public void Post<T>( T evt ) {
            Delegate d;
            lock ( locker ) {
                handlers.TryGetValue( typeof( T ), out d );
            }
            Action<T> action = d as Action<T>;
            if ( action != null ) {
                // An exception in one handler stops the remaining ones and reaches the caller of
                // Post.
                action( evt );
            }
        }
    }
}
