using System;
using System.Collections.Generic;
using System.Globalization;
using Jalrinor.Cs;
using Jalrinor.Datas.Sqlites.Orm.Attributes;
using UniRx;

namespace Jalrinor.Excel {
    /// <summary>
    /// One scripted enemy of a mission (mission_id): which character, where it spawns and when
    /// it is generated. characterInfo is filled from the CharacterInfo row of character_id.
    /// gen_condition: comma-separated terms that must all hold, none meaning at once: "tN" (N s of
    /// game time after listening starts), "KEY>=N" (a GameContext int, such as group_1_killed),
    /// "carrier_gen" or "carrier_gen=ID" (a Gen trigger fired, by character ID).
    /// triggers: comma-separated "condition:action", the condition "tN" (generateTime reaches N)
    /// or "wN" (warned, and warningTime reaches N); the action a name AISoldierController.Check
    /// runs (Patrol, Idle, Boss, Gen, TNT, Disappear, GrenadeSkill, ...) or a mission point id.
    /// </summary>
    [Serializable]
    public class AIInfo {
        public abstract class AbsAITrigger {
            public string actionName;
            public bool triggered;

            internal abstract bool IsDue( AIInfo info );
        }

        private class TimeTrigger : AbsAITrigger {
            internal float seconds;

            internal override bool IsDue( AIInfo info ) {
                return info.generateTime >= seconds;
            }
        }

        private class WarnTrigger : AbsAITrigger {
            internal float seconds;

            internal override bool IsDue( AIInfo info ) {
                return info.isWarned && info.warningTime >= seconds;
            }
        }

        [Column( IsPrimaryKey = true )]
        public string ID;
        public string mission_id;
        public string tag;
        public string character_id;
        public string group_id;
        public string spawn_id;
        public string gen_condition;
        public string triggers;
        public bool generated;
        public bool isWarned;
        public float generateTime;
        public float warningTime;
        public CharacterInfo characterInfo;

        private List<AbsAITrigger> aiTriggers = new List<AbsAITrigger>();
        private string[] genTerms = new string[0];
        private float listenTime;
        private Action<AIInfo> onGenerate;
        private IDisposable genListener;

        // Rebuilds the scripted triggers, none fired yet.
        public void CalcAI() {
            aiTriggers = new List<AbsAITrigger>();
            isWarned = false;
            if ( string.IsNullOrEmpty( triggers ) ) {
                return;
            }
            foreach ( string entry in triggers.Split( ',' ) ) {
                int colon = entry.IndexOf( ':' );
                if ( colon < 2 ) {
                    continue;
                }
                string condition = entry.Substring( 0, colon ).Trim();
                float seconds = float.Parse( condition.Substring( 1 ), CultureInfo.InvariantCulture );
                AbsAITrigger trigger = condition[0] == 'w' ? (AbsAITrigger)new WarnTrigger { seconds = seconds } : new TimeTrigger { seconds = seconds };
                trigger.actionName = entry.Substring( colon + 1 ).Trim();
                aiTriggers.Add( trigger );
            }
        }

        public void CalcGen() {
            generated = false;
            genTerms = string.IsNullOrEmpty( gen_condition ) ? new string[0] : gen_condition.Split( ',' );
        }

        // Calls onGenerate once, as soon as every generation term holds (checked every frame).
        public void StartListeningGen( Action<AIInfo> onGenerate ) {
            StopListeningGen();
            this.onGenerate = onGenerate;
            listenTime = 0f;
            if ( generated ) {
                return;
            }
            if ( IsGenDue() ) {
                Generate();
                return;
            }
            genListener = Observable.EveryUpdate().Subscribe( ( frame ) => {
                listenTime += SingletonScript<GameManager>.Instance.DeltaTimeGame;
                if ( IsGenDue() ) {
                    Generate();
                }
            } );
        }

        public void StopListeningGen() {
            if ( genListener != null ) {
                genListener.Dispose();
                genListener = null;
            }
        }

        public AbsAITrigger NextTrigger() {
            for ( int i = 0; i < aiTriggers.Count; i++ ) {
                if ( !aiTriggers[i].triggered ) {
                    return aiTriggers[i].IsDue( this ) ? aiTriggers[i] : null;
                }
            }
            return null;
        }

        public bool IsAllTriggered() {
            return aiTriggers.TrueForAll( ( trigger ) => trigger.triggered );
        }

        private void Generate() {
            StopListeningGen();
            if ( !generated && onGenerate != null ) {
                onGenerate( this );
            }
        }

        private bool IsGenDue() {
            foreach ( string raw in genTerms ) {
                string term = raw.Trim();
                if ( term.Length == 0 ) {
                    continue;
                }
                int at = term.IndexOf( ">=" );
                if ( term.StartsWith( "carrier_gen" ) ) {
                    string gen = GameContext.Instance.GetKv<string>( "carrier_gen" );
                    if ( string.IsNullOrEmpty( gen ) || ( term.Length > 12 && term.Substring( 12 ) != gen ) ) {
                        return false;
                    }
                } else if ( at > 0 ) {
                    if ( GameContext.Instance.GetKv<int>( term.Substring( 0, at ) ) < int.Parse( term.Substring( at + 2 ), CultureInfo.InvariantCulture ) ) {
                        return false;
                    }
                } else if ( term[0] == 't' && listenTime < float.Parse( term.Substring( 1 ), CultureInfo.InvariantCulture ) ) {
                    return false;
                }
            }
            return true;
        }
    }
}
