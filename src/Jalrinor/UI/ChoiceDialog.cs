using System;
using UnityEngine;

namespace Jalrinor.UI {
    /// <summary>
    /// A yes/no dialog filled from a Message: title, text and the callbacks of its two buttons.
    /// The widgets are set in the scene.
    /// </summary>
    public class ChoiceDialog : MonoBehaviour {
        public UILabel title;
        public UILabel text;
        public NGUIClick yes;
        public NGUIClick no;

        public class Message {
            public string title;
            public string text;
            public Action onYes;
            public Action onNo;

            public Message( string title, string text, Action onYes, Action onNo ) {
                this.title = title;
                this.text = text;
                this.onYes = onYes;
                this.onNo = onNo;
            }
        }

        public void Show( Message message ) {
            title.text = message.title;
            text.text = message.text;
            yes.ClearListener();
            yes.onClick += ( go, obj ) => message.onYes();
            no.ClearListener();
            no.onClick += ( go, obj ) => message.onNo();
        }
    }
}
