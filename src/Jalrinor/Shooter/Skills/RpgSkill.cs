using UnityEngine;
using Jalrinor.Cs;

namespace Jalrinor.Shooter.Skills {
    /// <summary>
    /// Fires a rocket from firePosition at target: the launcher's fire effects, then an RpgItem
    /// carrying a copy of the missile model.
    /// </summary>
    public class RpgSkill : AbsSkill {
        public Vector3 target;
        public GameObject firePosition;
        public GameObject missile;

        public override void Start() {
            Rpg rpg = null;
            for ( Transform t = firePosition.transform; t != null && rpg == null; t = t.parent ) {
                rpg = t.GetComponent<Rpg>();
            }
            if ( rpg != null ) {
                rpg.Fire( user );
            }
            Vector3 from = firePosition.transform.position;
            var item = Launch<RpgItem>( "Prefabs/Skill/Rocket", from, target );
            item.arc = 0;
            item.flightTime = Vector3.Distance( from, target ) / RpgItem.SPEED;
            if ( missile != null ) {
                var model = (GameObject)Object.Instantiate( missile );
                model.transform.parent = item.transform;
                model.transform.localPosition = Vector3.zero;
                model.SetActiveRecursively( true );
            }
        }
    }
}
