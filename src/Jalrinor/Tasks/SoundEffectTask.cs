/*
 * Stores a sound name, a position and a loop flag, and Execute passes them on to
 * ShooterSoundManager.PlayEffect.
 */
using UnityEngine;
using Jalrinor.Cs;

namespace Jalrinor.Tasks {
    /// <summary>
    /// Plays a sound at a position; with loop it keeps playing until stopped.
    /// </summary>
    public class SoundEffectTask : AbsTask {
        private string soundName;
        private Vector3 position;
        private bool loop;

        /// <summary>
        /// This form plays the sound once.
        /// </summary>
        public SoundEffectTask( string soundName, Vector3 position ) : this( soundName, position, false ) {
        }

        public SoundEffectTask( string soundName, Vector3 position, bool loop ) {
            this.soundName = soundName;
            this.position = position;
            this.loop = loop;
        }

        public override void Execute() {
            // The looping call passes no position, so the position is used only for one-shot
            // sounds.
            if ( loop ) {
                SingletonScript<ShooterSoundManager>.Instance.PlayEffect( soundName, true );
            } else {
                SingletonScript<ShooterSoundManager>.Instance.PlayEffect( soundName, position );
            }
        }
    }
}
