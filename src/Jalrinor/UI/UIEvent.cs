using UnityEngine;

namespace Jalrinor.UI {
    /// <summary>
    /// A button's binding to the scene's handler: a tap on its object delivers action and
    /// actionValue with this event, whose gameObject is the tapped object. An object may carry
    /// several; one that carries none is delivered as a Click.
    /// </summary>
    public class UIEvent : MonoBehaviour {
        public UIAction action;
        public string actionValue;
    }
}
