/*
 * Show copies a Message into the scene widgets, skipping any widget left unassigned. It then
 * rewires the OK and cancel buttons to the message's callbacks.
 */
using System;
using UnityEngine;

namespace Jalrinor.UI {
    /// <summary>
    /// A tips, confirm or reward dialog filled from a Message: icons, title, text, the button's
    /// caption, and the callbacks of its OK and cancel buttons. The widgets are set in the scene.
    /// </summary>
    public class TipsDialog : MonoBehaviour {
        public UISprite icon;
        public UILabel title;
        public UILabel text;
        public UILabel button;
        public UISprite icon2;
        public NGUIClick ok;
        public NGUIClick cancel;

        public class Message {
            public string icon;
            public string title;
            public string text;
            public string button;
            public string icon2;
            public Action onOk;
            public Action onCancel;

            public Message( string icon, string title, string text, string button, string icon2, Action onOk, Action onCancel, bool flag ) {
                this.icon = icon;
                this.title = title;
                this.text = text;
                this.button = button;
                this.icon2 = icon2;
                this.onOk = onOk;
                this.onCancel = onCancel;
            }

            /// <summary>
            /// The short form leaves icon2 empty, which hides the second sprite, and gives no
            /// cancel action, which leaves the cancel button without a handler.
            /// </summary>
            public Message( string icon, string title, string text, string button, Action onOk )
                : this( icon, title, text, button, "", onOk, null, false ) {
            }
        }

        public void Show( Message message ) {
            SetIcon( icon, message.icon );
            SetIcon( icon2, message.icon2 );
            SetText( title, message.title );
            SetText( text, message.text );
            SetText( button, message.button );
            Listen( ok, message.onOk );
            Listen( cancel, message.onCancel );
        }

        private static void SetIcon( UISprite sprite, string name ) {
            if ( sprite != null ) {
                NGUIRes.SetIcon( sprite, name );
                // A null or empty name disables the sprite, so a message without an icon hides it.
                sprite.enabled = !string.IsNullOrEmpty( name );
            }
        }

        private static void SetText( UILabel label, string value ) {
            if ( label != null ) {
                NGUIRes.SetText( label, value );
            }
        }

        private static void Listen( NGUIClick click, Action action ) {
            if ( click != null ) {
                // Handlers are cleared first so that a reused dialog never runs the previous
                // message's callback; with a null action the button does nothing.
                click.ClearListener();
                if ( action != null ) {
                    // Wraps the Action because the click handler receives a GameObject and an
                    // object that the callbacks don't take.
                    click.onClick += ( go, obj ) => action();
                }
            }
        }
    }
}
