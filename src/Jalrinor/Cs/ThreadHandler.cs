using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;

namespace Jalrinor.Cs {
    /// <summary>
    /// Runs work on a background thread and calls its completion on the main thread, in Update.
    /// </summary>
    public class ThreadHandler : SingletonScript<ThreadHandler> {
        // Longest time one frame waits for work in flight, so a completion usually lands on the
        // frame after the work was started.
        private const int WAIT_MS = 200;

        private readonly ConcurrentQueue<Action> completions = new ConcurrentQueue<Action>();
        private readonly List<Task> running = new List<Task>();

        public void Run( Action work ) {
            Run<int>( () => {
                work();
                return 0;
            }, null );
        }

        public void Run<T>( Func<T> work ) {
            Run<T>( work, null );
        }

        public void Run<T>( Func<T> work, Action<T> onDone ) {
            Task task = Task.Run( () => {
                try {
                    T value = work();
                    if ( onDone != null ) {
                        completions.Enqueue( () => onDone( value ) );
                    }
                } catch ( Exception e ) {
                    completions.Enqueue( () => Dev.Log.E( e ) );
                }
            } );
            running.Add( task );
        }

        void Update() {
            if ( running.Count > 0 ) {
                Task.WaitAll( running.ToArray(), WAIT_MS );
                running.RemoveAll( t => t.IsCompleted );
            }
            Action completion;
            while ( completions.TryDequeue( out completion ) ) {
                completion();
            }
        }
    }
}
