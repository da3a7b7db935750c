// Stand-in for Unity's MonoBehaviour: the base of the game's scripts; runs coroutines (the engine calls the messages by name).
using System.Collections;

namespace UnityEngine {
    public class MonoBehaviour : Behaviour {
        public Coroutine StartCoroutine( IEnumerator routine ) {
            if ( routine == null ) {
                throw new System.ArgumentNullException( nameof( routine ) );
            }
            if ( (object)gameObject == null || !gameObject.activeInHierarchy ) {
                Debug.LogError( "Coroutine couldn't be started because the game object '" + name + "' is inactive!" );
                return null;
            }
            return Engine.StartCoroutine( this, routine );
        }

        public void StopAllCoroutines() {
            Engine.StopCoroutines( this );
        }
    }
}
