using UnityEngine;

namespace Jalrinor.Cs {
    /// <summary>
    /// Finds the scene's camp commanders and picks enemies across camps.
    /// </summary>
    public class GameCommander : SingletonScript<GameCommander> {
        public CampCommander FindCampCommander( Camp camp ) {
            foreach ( CampCommander commander in Resources.FindObjectsOfTypeAll<CampCommander>() ) {
                if ( commander.camp == camp ) {
                    return commander;
                }
            }
            return null;
        }

        public AbsItem RandomEnemy( Camp camp ) {
            CampCommander enemies = FindCampCommander( camp == Camp.Camp0 ? Camp.Camp1 : Camp.Camp0 );
            return enemies != null ? enemies.RandomCombatant() : null;
        }

        // True when the shot kills the target and the target is the last one its camp has left to
        // fight (after every required spawn).
        public bool IsLastShoot( AbsCombatantController shooter, AbsItem target, int damage ) {
            AbsCombatantController combatant = target as AbsCombatantController;
            if ( combatant == null || combatant.CurrentEnum == CombatantStateType.Die || combatant.Get<int>( ValueDict.CURRENT_HP ) > damage ) {
                return false;
            }
            CampCommander commander = FindCampCommander( combatant.camp );
            return commander != null && commander != shooter.commander && commander.Done && commander.GetAvailableCount() <= 1;
        }
    }
}
