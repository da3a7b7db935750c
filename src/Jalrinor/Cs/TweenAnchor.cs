using UnityEngine;

namespace Jalrinor.Cs {
    // Tweens the relative offset of the object's UIAnchor from `from` to `to` (a slide-in).
    public class TweenAnchor : UITweener {
        public Vector2 from;
        public Vector2 to;

        protected override void OnUpdate( float factor, bool isFinished ) {
            GetComponent<UIAnchor>().relativeOffset = from * ( 1f - factor ) + to * factor;
        }
    }
}
