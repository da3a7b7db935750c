using System;

namespace Jalrinor.Ai.BehaviorTree.Evaluaters {
    /// <summary>
    /// Passes the node of state theEnum while that state runs, or when nothing runs and it is the
    /// requested state.
    /// </summary>
    public class NextItemStateEvaluater<TEnum> : AbsEvaluater<ItemInput<TEnum>> where TEnum : struct, IComparable, IFormattable, IConvertible {
        public TEnum theEnum;

        public NextItemStateEvaluater( TEnum theEnum ) {
            this.theEnum = theEnum;
        }

        public override bool Evaluate( ItemInput<TEnum> input ) {
            if ( input.RunningEnum.Equals( default( TEnum ) ) ) {
                return input.NextEnum.Equals( theEnum );
            }
            return input.RunningEnum.Equals( theEnum ) && ( input.NextEnum.Equals( default( TEnum ) ) || input.NextEnum.Equals( theEnum ) );
        }
    }
}
