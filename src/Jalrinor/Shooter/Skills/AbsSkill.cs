using UnityEngine;
using Jalrinor.Excel;
using Jalrinor.UI;

namespace Jalrinor.Shooter.Skills {
    /// <summary>
    /// A support skill: Start runs its effect, Stop ends a running one. Cooldown and stock are the
    /// user's (its message tickers and the ItemInfo of the skill's ID). The projector is the target
    /// marker ("Prefabs/Skill/Projector", or a bare object).
    /// </summary>
    public abstract class AbsSkill {
        public AbsCombatantController user;
        public SkillInfo skillInfo;
        public GameObject projector;

        public static AbsSkill CreateSkill( string skillId ) {
            return CreateSkill( ShooterData.Instance.GetDataItem<SkillInfo>( skillId ) );
        }

        /// <summary>
        /// Builds the skill of the row's tag; null for a row with no combat skill (EnergyExtra,
        /// Rage act outside the mission).
        /// </summary>
        public static AbsSkill CreateSkill( SkillInfo skillInfo ) {
            if ( skillInfo == null ) {
                return null;
            }
            AbsSkill skill = null;
            switch ( skillInfo.tag ) {
                case "Grenade":
                    skill = new GrenadeSkill();
                    break;
                case "Heal":
                    skill = new HealSkill();
                    break;
                case "Rpg":
                    skill = new RpgSkill();
                    break;
                case "Bomber":
                    skill = new BomberSkill();
                    break;
            }
            if ( skill != null ) {
                skill.skillInfo = skillInfo;
            }
            return skill;
        }

        public static void SetSkillIcon( SkillInfo skillInfo, string iconName ) {
            NGUIRes.SetIcon( iconName, skillInfo.icon );
        }

        public abstract void Start();

        public virtual void Stop() {
            EnableProjector( false );
        }

        public void EnableProjector( bool enable ) {
            if ( projector == null ) {
                if ( !enable ) {
                    return;
                }
                var prefab = Resources.Load( "Prefabs/Skill/Projector" ) as GameObject;
                projector = prefab != null ? (GameObject)Object.Instantiate( prefab ) : new GameObject( "Projector" );
            }
            projector.SetActiveRecursively( enable );
        }

        public void InitProjector( Vector3 point ) {
            EnableProjector( true );
            projector.transform.position = point;
        }

        public void UpdateProjector( Vector3 point ) {
            if ( projector != null ) {
                projector.transform.position = point;
            }
        }

        /// <summary>
        /// The power a skill item of this user hits with: the user's POWER (the player's two guns),
        /// else its character's atk.
        /// </summary>
        public int Power() {
            int power = user.Get<int>( ValueDict.POWER );
            return power > 0 ? power : user.characterInfo.atk;
        }

        protected T Launch<T>( string prefabPath, Vector3 from, Vector3 to ) where T : AbsSkillItem {
            var prefab = Resources.Load( prefabPath ) as GameObject;
            GameObject go = prefab != null ? (GameObject)Object.Instantiate( prefab, from, Quaternion.identity ) : new GameObject( typeof( T ).Name );
            go.transform.position = from;
            T item = go.GetComponent<T>() ?? go.AddComponent<T>();
            item.Launch( this, from, to );
            return item;
        }
    }
}
