// Stand-in for UniRx's Subject<T>: relays OnNext/OnCompleted/OnError to its current observers.
using System;
using System.Collections.Generic;

namespace UniRx {
    public class Subject<T> : IObservable<T>, IObserver<T> {
        /// <summary>
        /// Subscribe, OnCompleted and OnError change this list and isStopped without any lock,
        /// unlike UniRx's Subject, which guards them with a lock object.
        /// </summary>
        readonly List<IObserver<T>> observers = new List<IObserver<T>>();
        bool isStopped = false;
        Exception error = null;

        public void OnNext( T value ) {
            if ( isStopped ) {
                return;
            }
            foreach ( IObserver<T> observer in observers.ToArray() ) {
                observer.OnNext( value );
            }
        }

        public void OnCompleted() {
            if ( isStopped ) {
                return;
            }
            isStopped = true;
            IObserver<T>[] current = observers.ToArray();
            observers.Clear();
            foreach ( IObserver<T> observer in current ) {
                observer.OnCompleted();
            }
        }

        public void OnError( Exception error ) {
            if ( isStopped ) {
                return;
            }
            isStopped = true;
            this.error = error;
            IObserver<T>[] current = observers.ToArray();
            observers.Clear();
            foreach ( IObserver<T> observer in current ) {
                observer.OnError( error );
            }
        }

        public IDisposable Subscribe( IObserver<T> observer ) {
            if ( isStopped ) {
                if ( error != null ) {
                    observer.OnError( error );
                } else {
                    observer.OnCompleted();
                }
                return new Subscription( null, null );
            }
            observers.Add( observer );
            return new Subscription( this, observer );
        }

        class Subscription : IDisposable {
            Subject<T> subject;
            IObserver<T> observer;

            public Subscription( Subject<T> subject, IObserver<T> observer ) {
                this.subject = subject;
                this.observer = observer;
            }

            public void Dispose() {
                if ( subject != null ) {
                    subject.observers.Remove( observer );
                    subject = null;
                    observer = null;
                }
            }
        }
    }
}
