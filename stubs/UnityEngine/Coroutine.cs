// Stand-in for Unity's Coroutine: a running IEnumerator of a MonoBehaviour; nested IEnumerators run to their end before it resumes.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
    public sealed class Coroutine : YieldInstruction {
        internal enum Wait { NextFrame, Seconds, EndOfFrame, Routine }

        internal readonly MonoBehaviour owner;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        internal Wait wait;
        internal double resumeAt;
        internal Coroutine waitFor;
        internal int yieldFrame;
        internal bool yieldedAtEndOfFrame;

        internal Coroutine( MonoBehaviour owner, IEnumerator routine ) {
            this.owner = owner;
            stack.Push( routine );
        }

        // Whether the wait is over in the given phase of the current frame.
        internal bool Ready( bool endOfFrame ) {
            int frame = Time.frameCount;
            switch ( wait ) {
                case Wait.EndOfFrame:
                    return endOfFrame && !( yieldFrame == frame && yieldedAtEndOfFrame );
                case Wait.Seconds:
                    return !endOfFrame && yieldFrame < frame && Time.timeD + 1e-6 >= resumeAt;
                case Wait.Routine:
                    return !endOfFrame && waitFor.done;
                default:
                    return !endOfFrame && yieldFrame < frame;
            }
        }

        // Runs the routine up to its next yield that waits.
        internal void Advance() {
            while ( !done ) {
                IEnumerator top = stack.Peek();
                bool more;
                try {
                    more = top.MoveNext();
                } catch ( Exception e ) {
                    done = true;
                    Debug.LogException( e );
                    return;
                }
                if ( !more ) {
                    stack.Pop();
                    if ( stack.Count == 0 ) {
                        done = true;
                    }
                    continue;
                }
                object current = top.Current;
                yieldFrame = Time.frameCount;
                yieldedAtEndOfFrame = Engine.inEndOfFrame;
                if ( current is IEnumerator nested ) {
                    stack.Push( nested );
                    continue;
                }
                if ( current is Coroutine other ) {
                    if ( other.done ) {
                        continue;
                    }
                    wait = Wait.Routine;
                    waitFor = other;
                    return;
                }
                if ( current is WaitForSeconds seconds ) {
                    wait = Wait.Seconds;
                    resumeAt = Time.timeD + seconds.seconds;
                    return;
                }
                if ( current is WaitForEndOfFrame ) {
                    wait = Wait.EndOfFrame;
                    return;
                }
                // Every other yielded value resumes one frame later here, including a
                // WaitForFixedUpdate or an AsyncOperation. Unity resumes a WaitForFixedUpdate
                // after the physics step and waits for an AsyncOperation to finish.
                wait = Wait.NextFrame;
                return;
            }
        }
    }
}
