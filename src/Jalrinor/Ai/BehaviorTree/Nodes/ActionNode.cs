using System;
using Jalrinor.Ai.BehaviorTree.Evaluaters;

namespace Jalrinor.Ai.BehaviorTree.Nodes {
    /// <summary>
    /// Leaf node: runs its ticker's state while its evaluator passes.
    /// </summary>
    public class ActionNode<TInput> {
        internal readonly AbsEvaluater<TInput> evaluater;
        internal readonly object ticker;

        public ActionNode( AbsEvaluater<TInput> evaluater, object ticker ) {
            this.evaluater = evaluater;
            this.ticker = ticker;
        }
    }
}
