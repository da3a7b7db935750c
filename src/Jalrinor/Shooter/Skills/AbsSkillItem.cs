/*
 * Launch copies the skill's camp and power and arms Update. Update moves the object along a
 * straight line plus a parabola and calls Explode once the flight ends. Explode plays the effect
 * and sound, notifies the player's input controller, applies the damage operator to each enemy in
 * range and destroys the object.
 */
using System.Collections.Generic;
using UnityEngine;
using Jalrinor.Cs;
using Jalrinor.Effect;
using Jalrinor.Shooter.Messages;
using Jalrinor.Tasks;

namespace Jalrinor.Shooter.Skills {
    /// <summary>
    /// A skill's projectile: flies from its start to its target in flightTime on an arc of height
    /// arc, then explodes: smoke, sound, the player told (camera shake) and CURRENT_HP of the other
    /// camp's combatants within radius lowered by the skill's power (the item is the death cause).
    /// </summary>
    public class AbsSkillItem : MonoBehaviour {
        public float flightTime = 1f;
        public float arc = 3f;
        public float radius = 8f;
        public string sound = "fx_explode2";
        public AbsSkill skill;
        public Camp camp;
        public int power;
        public Vector3 from;
        public Vector3 to;
        private float elapsed;
        private bool launched;

        public void Launch( AbsSkill skill, Vector3 from, Vector3 to ) {
            this.skill = skill;
            this.camp = skill.user.camp;
            // Power is taken at launch, so later changes to the skill do not affect this
            // projectile.
            this.power = skill.Power();
            this.from = from;
            this.to = to;
            elapsed = 0;
            launched = true;
        }

        void Update() {
            if ( !launched ) {
                return;
            }
            elapsed += Time.deltaTime;
            // A flightTime of zero makes the ratio huge, which clamps to 1 and explodes on the
            // first frame.
            float t = Mathf.Clamp01( elapsed / flightTime );
            // The term 4t(1-t) peaks at 1 when t = 0.5, so the top of the arc is arc above the
            // line. With arc 3 and t = 0.25 the lift is 2.25.
            transform.position = Vector3.Lerp( from, to, t ) + Vector3.up * arc * 4 * t * ( 1 - t );
            if ( t >= 1 ) {
                // The flag is cleared before Explode so that it runs only once.
                launched = false;
                Explode();
            }
        }

        public virtual void Explode() {
            SingletonScript<EffectsManager>.Instance.Effect( to, Quaternion.identity, EffectsManager.EffectType.WFXM_ExplosiveSmokeGroundSmall, 4f );
            SingletonScript<ShooterSoundManager>.Instance.PlayEffect( sound, to );
            var player = SingletonScript<GameManager>.Instance.inputController;
            if ( player != null ) {
                player.Handle( null, MessageType.Explode, this );
            }
            // The operator is built once with the TARGET_POWER key, and each target gets power
            // written into that key just before Operate.
            var op = new IntRefOperator( ValueDict.CURRENT_HP, ValueDict.TARGET_POWER, -100, ValueType.Percent, new object[] { this } );
            // Camp0 hits Camp1, and any other camp hits Camp0.
            var other = GameCommander.Instance.FindCampCommander( camp == Camp.Camp0 ? Camp.Camp1 : Camp.Camp0 );
            if ( other != null ) {
                // The loop works on a copy, so changes to combatants made during Operate cannot
                // break the enumeration.
                foreach ( var target in new List<AbsCombatantController>( other.combatants ) ) {
                    // A target exactly at radius still counts.
                    if ( target != null && Vector3.Distance( target.transform.position, to ) <= radius ) {
                        target.Set<int>( ValueDict.TARGET_POWER, power );
                        op.Operate( target );
                    }
                }
            }
            Destroy( gameObject );
        }
    }
}
