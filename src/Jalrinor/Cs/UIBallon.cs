/*
 * Awake makes sure a label and a sprite exist and hides both. Show fills them in, reveals them,
 * cancels any float still running and starts Float. Float moves the object every frame and hides
 * both again once the duration has passed.
 */
using System.Collections;
using UnityEngine;

namespace Jalrinor.Cs {
    /// <summary>
    /// A floating balloon with an icon and a text: it appears at an anchor shifted by offsetA,
    /// drifts to offsetB and disappears after the duration.
    /// </summary>
    public class UIBallon : SingletonScript<UIBallon> {
        public UISprite icon;
        public UILabel label;

        void Awake() {
            if ( label == null ) {
                label = gameObject.AddComponent<UILabel>();
            }
            if ( icon == null ) {
                icon = gameObject.AddComponent<UISprite>();
            }
            label.enabled = false;
            icon.enabled = false;
        }

        public void Show( UIAnchor anchor, string iconName, string text, Vector2 offsetA, Vector2 offsetB, float duration ) {
            icon.spriteName = iconName;
            label.text = text;
            icon.enabled = true;
            label.enabled = true;
            // A second Show replaces the first float instead of two coroutines moving the same
            // transform; the cancelled float never reaches its hide step.
            StopAllCoroutines();
            // The anchor position is read once, so a later move of the anchor is not followed.
            StartCoroutine( Float( anchor.transform.position, offsetA, offsetB, duration ) );
        }

        private IEnumerator Float( Vector3 origin, Vector2 offsetA, Vector2 offsetB, float duration ) {
            // With a duration of zero or less the loop body never runs, and both parts are hidden
            // as soon as the coroutine starts.
            for ( float t = 0; t < duration; t += Time.deltaTime ) {
                // This is a linear blend: with offsetA (0,0), offsetB (0,2) and duration 1, t =
                // 0.5 gives (0,1).
                Vector2 offset = offsetA * ( 1f - t / duration ) + offsetB * ( t / duration );
                transform.position = origin + (Vector3)offset;
                yield return null;
            }
            icon.enabled = false;
            label.enabled = false;
        }
    }
}
