using UnityEngine;
using Jalrinor.Cs;

namespace Jalrinor.Shooter.Skills {
    /// <summary>
    /// Air strike: BOMBS bombs fall from HEIGHT onto a line through dstPosition along the
    /// direction from srcPosition, SPACING apart.
    /// </summary>
    public class BomberSkill : AbsSkill {
        public const int BOMBS = 3;
        public const float HEIGHT = 30f;
        public const float SPACING = 4f;
        public Vector3 srcPosition;
        public Vector3 dstPosition;

        public override void Start() {
            Vector3 dir = dstPosition - srcPosition;
            dir.y = 0;
            dir = dir == Vector3.zero ? Vector3.forward : dir.normalized;
            SingletonScript<ShooterSoundManager>.Instance.PlayEffect( "fx_bomber" );
            for ( int i = 0; i < BOMBS; i++ ) {
                Vector3 to = dstPosition + dir * SPACING * ( i - ( BOMBS - 1 ) / 2f );
                var bomb = Launch<GrenadeItem>( "Prefabs/Skill/Bomb", to + Vector3.up * HEIGHT, to );
                bomb.arc = 0;
                bomb.flightTime = 1f + 0.2f * i;
            }
        }
    }
}
