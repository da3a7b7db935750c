// Stand-in for UniRx's Observable: EveryUpdate pushes one value per engine frame from a hidden dispatcher object.
using System;

namespace UniRx {
    public static class Observable {
        public static IObservable<long> EveryUpdate() {
            return new EveryUpdateObservable();
        }

        class EveryUpdateObservable : IObservable<long> {
            public IDisposable Subscribe( IObserver<long> observer ) {
                return UpdateDispatcher.Instance.Add( observer );
            }
        }
    }
}
