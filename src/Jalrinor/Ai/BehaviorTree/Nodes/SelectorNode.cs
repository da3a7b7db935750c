using System.Collections.Generic;

namespace Jalrinor.Ai.BehaviorTree.Nodes {
    /// <summary>
    /// Composite node: the first child, in insertion order, whose evaluator passes is selected.
    /// </summary>
    public class SelectorNode<TInput> {
        private readonly List<ActionNode<TInput>> children = new List<ActionNode<TInput>>();

        public SelectorNode() {
        }

        public void AddChild( ActionNode<TInput> child ) {
            children.Add( child );
        }

        internal ActionNode<TInput> Select( TInput input ) {
            for ( int i = 0; i < children.Count; i++ ) {
                if ( children[i].evaluater.Evaluate( input ) ) {
                    return children[i];
                }
            }
            return null;
        }
    }
}
