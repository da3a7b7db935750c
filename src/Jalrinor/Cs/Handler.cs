using System;
using System.Collections;
using UnityEngine;

namespace Jalrinor.Cs {
    /// <summary>
    /// Runs actions after a delay in real time, so they run on while the game is paused.
    /// </summary>
    public class Handler : SingletonScript<Handler> {
        public class Message {
        }

        public void HandleDelay( Action<Handler.Message> action, float seconds ) {
            StartCoroutine( Delay( action, seconds ) );
        }

        private IEnumerator Delay( Action<Handler.Message> action, float seconds ) {
            float end = Time.realtimeSinceStartup + seconds;
            do {
                yield return null;
            } while ( Time.realtimeSinceStartup < end );
            action( new Message() );
        }
    }
}
