/*
 * Update asks rootNode for a node each frame. On a new pick, or when the current state has
 * finished, it records the enum history in input, queues the old state's transition and starts Run
 * with a fresh token. Run plays the transition and then the new state's tick, forwarding every
 * yield except SKIP. At the end Run calls input.Done and fills NextEnum from the ticker. StopBt,
 * StartBt and each new Run increment token, so any older Run exits at its next step.
 */
using System;
using System.Collections;
using UnityEngine;
using Jalrinor.Ai.BehaviorTree;
using Jalrinor.Ai.BehaviorTree.Nodes;

namespace Jalrinor.Shooter.Messages {
    /// <summary>
    /// Runs an item controller's states: each frame the root selector picks a node; a newly picked
    /// node first runs the left state's OnTransition, then its own OnTick. When a tick ends, its
    /// ticker's follow-up becomes the requested state unless another was requested meanwhile.
    /// </summary>
    public abstract class AbsItemBehaviorTree<TEnum> : AbsBehaviorTree<ItemInput<TEnum>> where TEnum : struct, IComparable, IFormattable, IConvertible {
        public bool started;
        public ItemInput<TEnum> input;
        public ActionNode<ItemInput<TEnum>> currentNode;
        public IEnumerator currentTickCoroutine;
        public IEnumerator currentTransitionCoroutine;
        protected SelectorNode<ItemInput<TEnum>> rootNode;
        /// <summary>
        /// Each Run keeps the value it started with and stops as soon as the two differ.
        /// </summary>
        private int token;

        public virtual void Awake() {
            input = new ItemInput<TEnum>();
            input.itemController = GetComponent<AbsItemController<TEnum>>();
            started = true;
        }

        public void StopBt() {
            started = false;
            token++;
        }

        public void StartBt() {
            token++;
            if ( currentNode == null ) {
                input.Done();
            }
            started = true;
        }

        public virtual void Update() {
            if ( !started || rootNode == null || input == null ) {
                return;
            }
            if ( input.itemController == null ) {
                input.itemController = GetComponent<AbsItemController<TEnum>>();
            }
            ActionNode<ItemInput<TEnum>> node = rootNode.Select( input );
            // A node already running is not restarted. The same node is started again only once
            // RunningEnum is back at its default.
            if ( node == null || ( node == currentNode && !input.RunningEnum.Equals( default( TEnum ) ) ) ) {
                return;
            }
            ItemStateTicker<TEnum> ticker = (ItemStateTicker<TEnum>)node.ticker;
            // A transition is made only when leaving a different node with none pending. A
            // transition left by a cancelled Run is resumed by the next Run.
            if ( currentTransitionCoroutine == null && currentNode != null && currentNode != node ) {
                currentTransitionCoroutine = input.itemController.OnTransition( ( (ItemStateTicker<TEnum>)currentNode.ticker ).state, input );
            }
            // TempLastEnum keeps the state that was actually running; if none was, it keeps the
            // last current one.
            input.TempLastEnum = input.RunningEnum.Equals( default( TEnum ) ) ? input.CurrentEnum : input.RunningEnum;
            input.LastEnum = input.CurrentEnum;
            input.CurrentEnum = ticker.state;
            input.RunningEnum = ticker.state;
            // A request fulfilled by this pick is cleared so it is not acted on again.
            if ( input.NextEnum.Equals( ticker.state ) ) {
                input.NextEnum = default( TEnum );
            }
            currentNode = node;
            currentTickCoroutine = null;
            // The pre-increment invalidates the previous Run before the new one starts.
            StartCoroutine( Run( ++token, ticker ) );
        }

        private IEnumerator Run( int myToken, ItemStateTicker<TEnum> ticker ) {
            if ( currentTransitionCoroutine != null ) {
                IEnumerator transition = currentTransitionCoroutine;
                while ( myToken == token && transition.MoveNext() ) {
                    // A SKIP step is consumed without waiting a frame, so the loop moves straight
                    // on.
                    if ( transition.Current != SKIP ) {
                        yield return transition.Current;
                    }
                }
                // A Run cancelled mid-transition leaves currentTransitionCoroutine set for the
                // next Run.
                if ( myToken != token ) {
                    yield break;
                }
                currentTransitionCoroutine = null;
            }
            IEnumerator tick = input.itemController.OnTick( ticker.state, input );
            currentTickCoroutine = tick;
            while ( myToken == token && tick.MoveNext() ) {
                if ( tick.Current != SKIP ) {
                    yield return tick.Current;
                }
            }
            if ( myToken != token ) {
                yield break;
            }
            currentTickCoroutine = null;
            input.Done();
            // A state requested during the tick wins over the ticker's own follow-up.
            if ( input.NextEnum.Equals( default( TEnum ) ) ) {
                input.NextEnum = ticker.NextEnum( input );
            }
        }
    }
}
