/*
 * Start adds to CURRENT_HP the smaller of HEAL_PERCENT of HP and the missing HP. It plays the heal
 * sound even when nothing is added.
 */
using Jalrinor.Cs;

namespace Jalrinor.Shooter.Skills {
    /// <summary>
    /// Restores HEAL_PERCENT of the target's HP, up to full.
    /// </summary>
    public class HealSkill : AbsSkill {
        public const int HEAL_PERCENT = 50;
        public AbsItem target;

        public override void Start() {
            int hp = target.Get<int>( ValueDict.HP );
            int current = target.Get<int>( ValueDict.CURRENT_HP );
            // For example, hp 200 and current 150 give min(100, 50) = 50. At full HP the amount is
            // 0 and nothing is applied. Integer division rounds down, so hp 7 heals at most 3.
            int amount = System.Math.Min( hp * HEAL_PERCENT / 100, hp - current );
            if ( amount > 0 ) {
                new IntOperator( ValueDict.CURRENT_HP, amount, ValueType.Value, new object[] { this } ).Operate( target );
            }
            SingletonScript<ShooterSoundManager>.Instance.PlayEffect( "fx_heal" );
        }
    }
}
