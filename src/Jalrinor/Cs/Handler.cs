using System;
using System.Collections;
using UnityEngine;

namespace Jalrinor.Cs {
    /// <summary>
    /// Runs actions after a delay in game time.
    /// </summary>
    public class Handler : SingletonScript<Handler> {
        public class Message {
        }

        public void HandleDelay( Action<Handler.Message> action, float seconds ) {
            StartCoroutine( Delay( action, seconds ) );
        }

        private IEnumerator Delay( Action<Handler.Message> action, float seconds ) {
            yield return new WaitForSeconds( seconds );
            action( new Message() );
        }
    }
}
