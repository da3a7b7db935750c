using System.Collections.Generic;
using UnityEngine;

namespace Jalrinor.Times {
    /// <summary>
    /// Cooldown tickers by key, advanced by Update with the frame's game time. A ticker is ready
    /// until triggered, then runs for its seconds; Trigger with a locker also makes that locker
    /// the holder while it runs.
    /// </summary>
    public class KeyTickers<TKey> {
        public class Ticker {
            internal float seconds;
            internal float elapsed;
            internal bool running;
            internal object locker;

            internal Ticker( float seconds ) {
                this.seconds = seconds;
            }

            public bool IsRunning() {
                return running;
            }

            public bool IsLocker( object locker ) {
                return this.locker != null && this.locker.Equals( locker );
            }

            // Anyone may act once the lock has run out or been freed; while it runs only its holder.
            public bool IsVisitable( object locker ) {
                return !running || IsLocker( locker );
            }

            internal void Start() {
                elapsed = 0f;
                running = seconds > 0f;
            }

            internal float Percent() {
                if ( !running ) {
                    return 1f;
                }
                return Mathf.Clamp01( elapsed / seconds );
            }

            internal void Advance( float deltaTime ) {
                if ( !running ) {
                    return;
                }
                elapsed += deltaTime;
                if ( elapsed >= seconds ) {
                    running = false;
                    locker = null;
                }
            }
        }

        private readonly Dictionary<TKey, Ticker> tickers = new Dictionary<TKey, Ticker>();

        public KeyTickers() {
        }

        public void AddTicker( TKey key, float seconds ) {
            tickers[key] = new Ticker( seconds );
        }

        public void Trigger( TKey key ) {
            Ticker ticker = FindTicker( key );
            if ( ticker != null ) {
                ticker.Start();
            }
        }

        public void Trigger( TKey key, object locker ) {
            Ticker ticker = FindTicker( key );
            if ( ticker != null ) {
                ticker.Start();
                ticker.locker = ticker.running ? locker : null;
            }
        }

        // Restarts the cooldown from zero; a lock keeps its holder.
        public void ResetTicker( TKey key ) {
            Ticker ticker = FindTicker( key );
            if ( ticker != null ) {
                ticker.Start();
            }
        }

        public void Unlock( TKey key ) {
            Ticker ticker = FindTicker( key );
            if ( ticker != null ) {
                ticker.running = false;
                ticker.locker = null;
            }
        }

        public void Update() {
            float deltaTime = Time.deltaTime;
            foreach ( Ticker ticker in tickers.Values ) {
                ticker.Advance( deltaTime );
            }
        }

        // 1 when the key is ready (never triggered, run out, or unknown).
        public float CountDownPercent( TKey key ) {
            Ticker ticker = FindTicker( key );
            return ticker == null ? 1f : ticker.Percent();
        }

        public bool IsRunning( TKey key ) {
            Ticker ticker = FindTicker( key );
            return ticker != null && ticker.IsRunning();
        }

        public Ticker FindTicker( TKey key ) {
            Ticker ticker;
            return tickers.TryGetValue( key, out ticker ) ? ticker : null;
        }
    }
}
