using System;
using System.Collections;
using System.Collections.Generic;
using Jalrinor.Cs;
using UnityEngine;

namespace Jalrinor.UI {
    /// <summary>
    /// The UI state machine of a scene. Every concrete AbsUIState class of the game is registered
    /// under its Key(). Next shows a state over or instead of the current one, which becomes its
    /// LastState; Last goes back to the current state's LastState. A transition runs the hooks as
    /// one coroutine and marks the entered state unavailable until they finish; an unavailable
    /// current state takes no transition.
    /// </summary>
    public class ShooterUIManager : SingletonScript<ShooterUIManager> {
        private readonly Dictionary<string, AbsUIState> states = new Dictionary<string, AbsUIState>();

        public AbsUIState currentState { get; private set; }

        public string currentStateName {
            get { return currentState == null ? null : currentState.Key(); }
        }

        // Whether the device back key goes back; MainUIStateChanger turns it on after the first second.
        public bool canBack { get; set; }

        public ShooterUIManager() {
            foreach ( Type type in typeof( AbsUIState ).Assembly.GetTypes() ) {
                if ( !type.IsAbstract && typeof( AbsUIState ).IsAssignableFrom( type ) ) {
                    AbsUIState state = (AbsUIState)Activator.CreateInstance( type );
                    states[state.Key()] = state;
                }
            }
        }

        public AbsUIState Get( string key ) {
            AbsUIState state;
            states.TryGetValue( key, out state );
            return state;
        }

        public void Next( string key, params object[] messages ) {
            AbsUIState next = Get( key );
            if ( next == null ) {
                Debug.LogError( "No UI state " + key );
                return;
            }
            if ( currentState != null && !currentState.IsAvailable ) {
                return;
            }
            AbsUIState last = currentState;
            next.LastState = last;
            Go( next, last == null ? null : last.Usurped( next, messages ), next.Usurp( last, messages ) );
        }

        public void Last() {
            if ( currentState == null || !currentState.IsAvailable ) {
                return;
            }
            AbsUIState from = currentState;
            AbsUIState to = from.LastState;
            if ( to == null ) {
                return;
            }
            Go( to, from.Suppressed( to ), to.Suppress( from ) );
        }

        // Stand-in for the device back key (Unity's Escape), which goes back once canBack is on.
        public void Back() {
            if ( canBack ) {
                Last();
            }
        }

        private void Go( AbsUIState to, IEnumerator leave, IEnumerator enter ) {
            currentState = to;
            to.IsAvailable = false;
            StartCoroutine( Transition( to, leave, enter ) );
        }

        private IEnumerator Transition( AbsUIState to, IEnumerator leave, IEnumerator enter ) {
            if ( leave != null ) {
                yield return leave;
            }
            yield return enter;
            to.IsAvailable = true;
        }
    }
}
