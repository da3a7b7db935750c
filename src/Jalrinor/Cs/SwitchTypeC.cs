using System;
using System.Collections;

namespace Jalrinor.Cs {
    /// <summary>
    /// Type switch whose cases return coroutines: keeps the coroutine of the first matching case,
    /// null when none matched.
    /// </summary>
    public class SwitchTypeC {
        public IEnumerator coroutine;

        private readonly object[] messages;
        private bool matched;

        private SwitchTypeC( object[] messages ) {
            this.messages = messages ?? new object[0];
        }

        public static SwitchTypeC On( params object[] messages ) {
            return new SwitchTypeC( messages );
        }

        public SwitchTypeC Case<T1>( Func<T1, IEnumerator> func ) {
            if ( !matched && messages.Length == 1 && messages[0] is T1 ) {
                matched = true;
                coroutine = func( (T1)messages[0] );
            }
            return this;
        }
    }
}
