/*
 * Configures a TweenScale and plays it from the start, optionally calling back after the duration.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Jalrinor.UI {
    // Tween helper: sets a scale tween up and plays it from the start.
    public static class UIHelper {
        public static void Begin( TweenScale tween, Vector3 from, Vector3 to, float duration, UITweener.Style style, Action onFinished ) {
            tween.from = from;
            tween.to = to;
            tween.duration = duration;
            tween.style = style;
            // Rewinds first, so a tween that has already played starts again from from.
            tween.ResetToBeginning();
            tween.enabled = true;
            if ( onFinished != null ) {
                // The callback runs on its own timer of the same duration, not on the tween's
                // finish. It runs on the tween's component, so it stops if that object is
                // deactivated.
                tween.StartCoroutine( Finish( duration, onFinished ) );
            }
        }

        private static IEnumerator Finish( float duration, Action onFinished ) {
            yield return new WaitForSeconds( duration );
            onFinished();
        }
    }
}
