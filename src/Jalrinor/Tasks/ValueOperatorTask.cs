using System.Collections.Generic;
using Jalrinor.Cs;

namespace Jalrinor.Tasks {
    /// <summary>
    /// Applies an operator to the items chosen relative to source: OtherCamp is every combatant of
    /// the other camp's commander. Each target's TARGET_POWER is set to the source's POWER first,
    /// so a ref operator on TARGET_POWER works from the source's power.
    /// </summary>
    public class ValueOperatorTask : AbsTask {
        public enum SourceType {
            OtherCamp
        }

        private AbsOperator op;
        private SourceType sourceType;
        private AbsItem source;

        public ValueOperatorTask( AbsOperator op, SourceType sourceType, AbsItem source ) {
            this.op = op;
            this.sourceType = sourceType;
            this.source = source;
        }

        public override void Execute() {
            var targets = new List<AbsItem>();
            switch ( sourceType ) {
                case SourceType.OtherCamp:
                    var commander = GameCommander.Instance.FindCampCommander( source.camp == Camp.Camp0 ? Camp.Camp1 : Camp.Camp0 );
                    if ( commander != null ) {
                        targets.AddRange( commander.combatants );
                    }
                    break;
            }
            int power = source.Get<int>( ValueDict.POWER );
            foreach ( var target in targets ) {
                if ( target != null ) {
                    target.Set<int>( ValueDict.TARGET_POWER, power );
                    op.Operate( target );
                }
            }
        }
    }
}
