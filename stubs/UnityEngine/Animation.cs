// Stand-in for Unity's legacy Animation: clips by name with Play/CrossFade/Blend; states advance each frame and send AnimationStart/AnimationEnd to the object's scripts.
using System.Collections.Generic;

namespace UnityEngine {
    public class Animation : Behaviour {
        const float DefaultFadeLength = 0.3f;

        readonly List<AnimationState> m_States = new List<AnimationState>();

        // Stand-in only setup (as Unity's AddClip): adds or replaces the state of that name.
        public void AddClip( AnimationClip clip, string newName ) {
            AnimationState old = this[newName];
            if ( old != null ) {
                m_States.Remove( old );
            }
            m_States.Add( new AnimationState( newName, clip ) );
        }

        public AnimationState this[string name] {
            get {
                foreach ( AnimationState state in m_States ) {
                    if ( state.name == name ) {
                        return state;
                    }
                }
                return null;
            }
        }

        public bool isPlaying {
            get {
                foreach ( AnimationState state in m_States ) {
                    if ( state.enabled ) {
                        return true;
                    }
                }
                return false;
            }
        }

        public bool IsPlaying( string name ) {
            AnimationState state = this[name];
            return state != null && state.enabled;
        }

        AnimationState Find( string name ) {
            AnimationState state = this[name];
            if ( state == null ) {
                Debug.Log( "The animation state " + name + " could not be played because it couldn't be found!" );
            }
            return state;
        }

        // Starts the clip from time 0 at full weight and stops the others on its layer.
        public bool Play( string name ) {
            AnimationState state = Find( name );
            if ( state == null ) {
                return false;
            }
            foreach ( AnimationState other in m_States.ToArray() ) {
                if ( other != state && other.layer == state.layer ) {
                    StopState( other );
                }
            }
            // This always rewinds to time 0, but Unity's Play leaves a clip that is already
            // playing at its current time and only stops the others.
            StartState( state );
            state.weight = 1f;
            return true;
        }

        public void CrossFade( string name ) {
            CrossFade( name, DefaultFadeLength );
        }

        // Fades the clip in over fadeLength; the others on its layer fade out and stop at weight 0.
        public void CrossFade( string name, float fadeLength ) {
            AnimationState state = Find( name );
            if ( state == null ) {
                return;
            }
            foreach ( AnimationState other in m_States.ToArray() ) {
                if ( other != state && other.layer == state.layer && other.enabled ) {
                    FadeTo( other, 0f, fadeLength, true );
                }
            }
            if ( !state.enabled ) {
                StartState( state );
                state.weight = 0f;
            }
            FadeTo( state, 1f, fadeLength, false );
        }

        // Fades the clip's weight to 1 without touching the others.
        public void Blend( string name ) {
            AnimationState state = Find( name );
            if ( state == null ) {
                return;
            }
            if ( !state.enabled ) {
                StartState( state );
                state.weight = 0f;
            }
            FadeTo( state, 1f, DefaultFadeLength, false );
        }

        // Applies the current state times at once: sends the end events that are due.
        public void Sample() {
            foreach ( AnimationState state in m_States.ToArray() ) {
                if ( state.enabled ) {
                    SendEndIfDue( state );
                }
            }
        }

        public void Stop() {
            foreach ( AnimationState state in m_States ) {
                StopState( state );
            }
        }

        void Update() {
            float dt = Time.deltaTime;
            foreach ( AnimationState state in m_States.ToArray() ) {
                if ( !state.enabled ) {
                    continue;
                }
                state.m_Time += dt * state.speed;
                if ( state.wrapMode == WrapMode.Loop ) {
                    state.m_Time = state.length > 0f ? Mathf.Repeat( state.m_Time, state.length ) : 0f;
                } else if ( state.m_Time >= state.length ) {
                    if ( state.wrapMode == WrapMode.ClampForever ) {
                        state.m_Time = state.length;
                        SendEndIfDue( state );
                    } else {
                        SendEndIfDue( state );
                        StopState( state );
                        continue;
                    }
                }
                if ( state.m_Fading ) {
                    float step = state.m_FadeRate * dt;
                    if ( System.Math.Abs( state.m_FadeTarget - state.weight ) <= step ) {
                        state.weight = state.m_FadeTarget;
                        state.m_Fading = false;
                    } else {
                        state.weight += state.weight < state.m_FadeTarget ? step : -step;
                    }
                    if ( !state.m_Fading && state.m_StopWhenFaded && state.weight <= 0f ) {
                        StopState( state );
                    }
                }
            }
        }

        void StartState( AnimationState state ) {
            state.enabled = true;
            state.m_Time = 0f;
            state.m_EndSent = false;
            state.m_Fading = false;
            state.m_StopWhenFaded = false;
            // Unity's legacy Animation sends no AnimationStart or AnimationEnd message; its
            // scripts hear from a clip only through AnimationEvents placed on that clip.
            Engine.SendMessage( gameObject, "AnimationStart", state.name );
        }

        static void StopState( AnimationState state ) {
            state.enabled = false;
            state.m_Time = 0f;
            state.weight = 0f;
            state.m_Fading = false;
            state.m_StopWhenFaded = false;
        }

        static void FadeTo( AnimationState state, float target, float fadeLength, bool stopWhenFaded ) {
            if ( fadeLength <= 0f ) {
                state.weight = target;
                state.m_Fading = false;
                if ( stopWhenFaded && target <= 0f ) {
                    StopState( state );
                }
                return;
            }
            state.m_FadeTarget = target;
            state.m_FadeRate = 1f / fadeLength;
            state.m_Fading = true;
            state.m_StopWhenFaded = stopWhenFaded;
        }

        void SendEndIfDue( AnimationState state ) {
            if ( state.wrapMode != WrapMode.Loop && !state.m_EndSent && state.m_Time >= state.length ) {
                state.m_EndSent = true;
                Engine.SendMessage( gameObject, "AnimationEnd", state.name );
            }
        }
    }
}
