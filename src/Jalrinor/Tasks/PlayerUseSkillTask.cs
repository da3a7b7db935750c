namespace Jalrinor.Tasks {
    /// <summary>
    /// Uses the skill of an item slot (0 to 2) when it is available (cooled down and in stock).
    /// </summary>
    public class PlayerUseSkillTask : AbsTask {
        private int slot;

        public PlayerUseSkillTask( int slot ) {
            this.slot = slot;
        }

        public override void Execute() {
            var player = PlayerAttackTask.Player();
            if ( player != null && slot < player.skills.Count && player.IsSkillAvailable( slot ) ) {
                player.ChangeState( CombatantStateType.UseSkill, player.GetSkill( slot ) );
            }
        }
    }
}
