/*
 * EnableGrenade creates the hand model lazily from the grenade prefab, or as an empty object if
 * the prefab is missing, and reparents it to the given hand on every call. Start launches a
 * GrenadeItem through the same prefab path. Stop hides the hand model after the base stop.
 */
using UnityEngine;
using Jalrinor.Cs;

namespace Jalrinor.Shooter.Skills {
    /// <summary>
    /// Thrown grenade: Start throws it from srcPosition to dstPosition; EnableGrenade shows one in
    /// the hand meanwhile.
    /// </summary>
    public class GrenadeSkill : AbsSkill {
        public Vector3 srcPosition;
        public Vector3 dstPosition;
        public GameObject handGrenade;

        public void EnableGrenade( Transform hand, bool enable ) {
            if ( handGrenade == null ) {
                // Disabling before any model exists creates nothing.
                if ( !enable ) {
                    return;
                }
                var prefab = Resources.Load( "Prefabs/Skill/Grenade" ) as GameObject;
                handGrenade = prefab != null ? (GameObject)Object.Instantiate( prefab ) : new GameObject( "HandGrenade" );
            }
            handGrenade.transform.parent = hand;
            handGrenade.transform.localPosition = Vector3.zero;
            // The active flag is set on the children as well.
            handGrenade.SetActiveRecursively( enable );
        }

        public override void Start() {
            Launch<GrenadeItem>( "Prefabs/Skill/Grenade", srcPosition, dstPosition );
        }

        public override void Stop() {
            base.Stop();
            if ( handGrenade != null ) {
                handGrenade.SetActiveRecursively( false );
            }
        }
    }
}
