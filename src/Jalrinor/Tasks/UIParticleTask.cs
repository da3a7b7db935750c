using Jalrinor.Cs;
using UnityEngine;

namespace Jalrinor.Tasks {
    /// <summary>
    /// Plays a UI particle effect: an instance of the loader prefab (a blank object when none is
    /// registered) under a named UI object or an anchor, removed after the duration in seconds.
    /// </summary>
    public class UIParticleTask : AbsTask {
        private readonly string goName;
        private readonly UIAnchor anchor;
        private readonly string loaderName;
        private readonly float duration;

        public UIParticleTask( string goName, string loaderName, float duration ) {
            this.goName = goName;
            this.loaderName = loaderName;
            this.duration = duration;
        }

        public UIParticleTask( string goName, string loaderName ) : this( goName, loaderName, 1f ) {
        }

        public UIParticleTask( UIAnchor anchor, string loaderName, float duration ) {
            this.anchor = anchor;
            this.loaderName = loaderName;
            this.duration = duration;
        }

        public override void Execute() {
            GameObject target = anchor != null ? anchor.gameObject : GameObjectPool.Instance.Find( goName );
            GameObject prefab = Resources.Load( loaderName ) as GameObject;
            GameObject effect = prefab != null ? (GameObject)Object.Instantiate( prefab ) : new GameObject( loaderName );
            effect.transform.parent = target.transform;
            effect.transform.localPosition = Vector3.zero;
            SingletonScript<Handler>.Instance.HandleDelay( _ => Object.Destroy( effect ), duration );
        }
    }
}
