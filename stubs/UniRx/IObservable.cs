// Stand-in for UniRx's IObservable<T>: a push source that observers subscribe to.
using System;

namespace UniRx {
    public interface IObservable<T> {
        IDisposable Subscribe( IObserver<T> observer );
    }
}
