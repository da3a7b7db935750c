// Stand-in for UniRx's ObservableExtensions: Subscribe with a plain callback.
using System;

namespace UniRx {
    public static class ObservableExtensions {
        public static IDisposable Subscribe<T>( this IObservable<T> source, Action<T> onNext ) {
            return source.Subscribe( new ActionObserver<T>( onNext ) );
        }

        class ActionObserver<T> : IObserver<T> {
            readonly Action<T> onNext;

            public ActionObserver( Action<T> onNext ) {
                this.onNext = onNext;
            }

            /// <summary>
            /// Unlike UniRx's subscribe observer, this one never stops, so onNext still runs after
            /// OnCompleted or OnError.
            /// </summary>
            public void OnNext( T value ) {
                onNext( value );
            }

            public void OnError( Exception error ) {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture( error ).Throw();
            }

            public void OnCompleted() {
            }
        }
    }
}
