using System;

namespace Jalrinor.Cs {
    /// <summary>
    /// Fluent switch on the runtime types of a message array: the first case whose parameter
    /// count and types match runs; a null message matches no case. Default runs when none did.
    /// </summary>
    public class SwitchType<T> {
        private readonly object[] messages;
        private bool matched;

        private SwitchType( object[] messages ) {
            this.messages = messages ?? new object[0];
        }

        public static SwitchType<TX> On<TX>( params object[] messages ) {
            return new SwitchType<TX>( messages );
        }

        public SwitchType<T> Case<T1>( Action<T1> action ) {
            if ( !matched && messages.Length == 1 && messages[0] is T1 ) {
                matched = true;
                action( (T1)messages[0] );
            }
            return this;
        }

        public SwitchType<T> Case<T1, T2>( Action<T1, T2> action ) {
            if ( !matched && messages.Length == 2 && messages[0] is T1 && messages[1] is T2 ) {
                matched = true;
                action( (T1)messages[0], (T2)messages[1] );
            }
            return this;
        }

        public SwitchType<T> Default( Action action ) {
            if ( !matched ) {
                matched = true;
                action();
            }
            return this;
        }
    }
}
