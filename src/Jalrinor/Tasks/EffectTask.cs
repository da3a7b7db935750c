/*
 * Defers a particle effect: the constructor stores the type, position and lifetime, and Execute
 * spawns it unrotated and unparented through EffectsManager.
 */
using UnityEngine;
using Jalrinor.Cs;
using Jalrinor.Effect;

namespace Jalrinor.Tasks {
    public class EffectTask : AbsTask {
        private EffectsManager.EffectType type;
        private Vector3 position;
        private float seconds;

        public EffectTask( EffectsManager.EffectType type, Vector3 position, float seconds ) {
            this.type = type;
            this.position = position;
            this.seconds = seconds;
        }

        public override void Execute() {
            // Each Execute spawns a new effect, so running the task twice plays it twice.
            SingletonScript<EffectsManager>.Instance.Effect( position, Quaternion.identity, type, seconds );
        }
    }
}
