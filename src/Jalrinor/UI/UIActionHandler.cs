using System;
using Jalrinor.Cs;
using UnityEngine;

namespace Jalrinor.UI {
    /// <summary>
    /// The scene's input dispatch (NGUI's event system part): press and release edges go to
    /// onPressed, taps to the NGUIClick listeners of the object and to onAction (the scene's
    /// ShooterUIHandler.OnHandleAction) once for each UIEvent on it.
    /// </summary>
    public class UIActionHandler : SingletonScript<UIActionHandler> {
        public Action<GameObject, bool> onPressed;
        public Func<UIAction, string, UIEvent, bool> onAction;

        // A tap, as NGUI sends it: press, release, then click.
        public void Tap( GameObject go ) {
            Press( go, true );
            Press( go, false );
            NGUIClick[] clicks = go.GetComponents<NGUIClick>();
            for ( int i = 0; i < clicks.Length; i++ ) {
                clicks[i].OnClick();
            }
            UIEvent[] events = go.GetComponents<UIEvent>();
            if ( events.Length == 0 ) {
                events = new UIEvent[] { go.AddComponent<UIEvent>() };
            }
            for ( int i = 0; i < events.Length; i++ ) {
                if ( onAction != null ) {
                    onAction( events[i].action, events[i].actionValue, events[i] );
                }
            }
        }

        public void Press( GameObject go, bool pressed ) {
            if ( onPressed != null ) {
                onPressed( go, pressed );
            }
        }
    }
}
