// Stand-in for UniRx's main-thread dispatcher: a hidden object whose Update hands each subscriber its frame count.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UniRx {
    internal sealed class UpdateDispatcher : MonoBehaviour {
        static UpdateDispatcher instance;

        readonly List<Entry> entries = new List<Entry>();

        public static UpdateDispatcher Instance {
            get {
                if ( instance == null ) {
                    // This object is not marked DontDestroyOnLoad, unlike UniRx's
                    // MainThreadDispatcher, which keeps its dispatcher object across scene loads.
                    GameObject go = new GameObject( "UniRxUpdateDispatcher" );
                    instance = go.AddComponent<UpdateDispatcher>();
                }
                return instance;
            }
        }

        public IDisposable Add( IObserver<long> observer ) {
            Entry entry = new Entry( this, observer );
            entries.Add( entry );
            return entry;
        }

        void Update() {
            foreach ( Entry entry in entries.ToArray() ) {
                if ( !entry.disposed ) {
                    entry.observer.OnNext( entry.count++ );
                }
            }
        }

        sealed class Entry : IDisposable {
            readonly UpdateDispatcher owner;
            public readonly IObserver<long> observer;
            public long count = 0;
            public bool disposed = false;

            public Entry( UpdateDispatcher owner, IObserver<long> observer ) {
                this.owner = owner;
                this.observer = observer;
            }

            public void Dispose() {
                disposed = true;
                owner.entries.Remove( this );
            }
        }
    }
}
