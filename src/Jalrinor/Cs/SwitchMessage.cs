using System;
using System.Collections.Generic;

namespace Jalrinor.Cs {
    /// <summary>
    /// Fluent switch over a keyed message: the first case whose key equals the message key and
    /// whose parameter types fit the messages runs, later cases are skipped. A Func case's value
    /// becomes result when it is a TResult.
    /// </summary>
    public class SwitchMessage<TKey, TResult> {
        public TResult result;

        private readonly TKey key;
        private readonly object[] messages;
        private bool matched;

        public SwitchMessage( TKey key, params object[] messages ) {
            this.key = key;
            this.messages = messages ?? new object[0];
        }

        public SwitchMessage<TKey, TResult> Case( TKey key, Action action ) {
            if ( KeyMatches( key ) ) {
                matched = true;
                action();
            }
            return this;
        }

        public SwitchMessage<TKey, TResult> Case<TR>( TKey key, Func<TR> func ) {
            if ( KeyMatches( key ) ) {
                matched = true;
                object value = func();
                if ( value is TResult ) {
                    result = (TResult)value;
                }
            }
            return this;
        }

        public SwitchMessage<TKey, TResult> Case<T1>( TKey key, Action<T1> action ) {
            if ( KeyMatches( key ) && messages.Length == 1 && Fits( messages[0], typeof( T1 ) ) ) {
                matched = true;
                action( (T1)messages[0] );
            }
            return this;
        }

        public SwitchMessage<TKey, TResult> Case<T1, T2>( TKey key, Action<T1, T2> action ) {
            if ( KeyMatches( key ) && messages.Length == 2 && Fits( messages[0], typeof( T1 ) ) && Fits( messages[1], typeof( T2 ) ) ) {
                matched = true;
                action( (T1)messages[0], (T2)messages[1] );
            }
            return this;
        }

        // Cases without parameters read no message, so they match on the key alone.
        private bool KeyMatches( TKey caseKey ) {
            return !matched && EqualityComparer<TKey>.Default.Equals( key, caseKey );
        }

        private static bool Fits( object message, Type type ) {
            if ( message == null ) {
                return !type.IsValueType || Nullable.GetUnderlyingType( type ) != null;
            }
            return type.IsInstanceOfType( message );
        }
    }
}
