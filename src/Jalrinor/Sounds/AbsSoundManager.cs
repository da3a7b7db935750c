/*
 * Every PlayEffect overload ends in the private one. It ignores null or empty names, appends a
 * timestamped record capped at HISTORY entries, and adds a looping name to loopingEffects once.
 * Music is a single name: PlayMusic replaces it and StopMusic clears it only when the name
 * matches.
 */
using System.Collections.Generic;
using UnityEngine;
using Jalrinor.Cs;

namespace Jalrinor.Sounds {
    /// <summary>
    /// Sound manager singleton. With no audio device it keeps what would be heard: the looping
    /// effects and the music playing now, and the last effects played, newest last.
    /// </summary>
    public class AbsSoundManager<T> : SingletonScript<T> where T : MonoBehaviour {
        public class SoundRecord {
            public string name;
            public Vector3 position;
            public bool loop;
            public float time;
        }

        public const int HISTORY = 100;

        public List<SoundRecord> played = new List<SoundRecord>();
        public List<string> loopingEffects = new List<string>();
        public string currentMusic;

        public void PlayEffect( string name ) {
            // Effects played without a position are recorded at Vector3.zero.
            PlayEffect( name, Vector3.zero, false );
        }

        public void PlayEffect( string name, Vector3 position ) {
            PlayEffect( name, position, false );
        }

        public void PlayEffect( string name, bool loop ) {
            PlayEffect( name, Vector3.zero, loop );
        }

        private void PlayEffect( string name, Vector3 position, bool loop ) {
            if ( string.IsNullOrEmpty( name ) ) {
                return;
            }
            var record = new SoundRecord();
            record.name = name;
            record.position = position;
            record.loop = loop;
            record.time = Time.time;
            played.Add( record );
            if ( played.Count > HISTORY ) {
                // The oldest record sits at index 0, so the list keeps the latest HISTORY plays.
                played.RemoveAt( 0 );
            }
            // A looping name is listed only once however often it is played, so one StopEffect
            // ends it.
            if ( loop && !loopingEffects.Contains( name ) ) {
                loopingEffects.Add( name );
            }
        }

        public void StopEffect( string name ) {
            // An unknown name changes nothing.
            loopingEffects.Remove( name );
        }

        public void PlayMusic( string name ) {
            currentMusic = name;
        }

        public void StopMusic( string name ) {
            // Stopping a different name leaves the current music as it is.
            if ( currentMusic == name ) {
                currentMusic = null;
            }
        }

        public SoundRecord LastPlayed( string name ) {
            // The search runs newest first. It returns null if the name was never played or has
            // been dropped from the history.
            for ( int i = played.Count - 1; i >= 0; i-- ) {
                if ( played[i].name == name ) {
                    return played[i];
                }
            }
            return null;
        }
    }
}
