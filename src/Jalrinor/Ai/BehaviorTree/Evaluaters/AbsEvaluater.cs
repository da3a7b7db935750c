namespace Jalrinor.Ai.BehaviorTree.Evaluaters {
    /// <summary>
    /// Decides whether its node may run for an input.
    /// </summary>
    public abstract class AbsEvaluater<TInput> {
        public AbsEvaluater() {
        }

        public abstract bool Evaluate( TInput input );
    }
}
