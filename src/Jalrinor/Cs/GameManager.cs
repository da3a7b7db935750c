using Jalrinor.Shooter.Messages;
using Jalrinor.UI;
using UnityEngine;

namespace Jalrinor.Cs {
    /// <summary>
    /// The mission's referee: takes the mission from the scene param, runs its clock (the loss
    /// when it runs out) and its win and lose events, delivers messages between items, resolves
    /// shots and posts game over.
    /// </summary>
    public class GameManager : SingletonScript<GameManager> {
        public class GameTimer {
            public float CurrentTime;
        }

        public PlayingSceneParam playingSceneParam;
        public GameTimer gameTimer;
        private InputSoldierController player;
        private bool over;

        public InputSoldierController inputController {
            get {
                if ( player == null ) {
                    InputSoldierController[] found = Resources.FindObjectsOfTypeAll<InputSoldierController>();
                    player = found.Length > 0 ? found[0] : null;
                }
                return player;
            }
        }

        public float DeltaTimeGame {
            get { return Time.deltaTime; }
        }

        public void Awake() {
            playingSceneParam = ShooterSceneParam.GetSceneParam<PlayingSceneParam>( "ShooterPlaying" );
            if ( playingSceneParam != null && playingSceneParam.missionInfo != null ) {
                gameTimer = new GameTimer { CurrentTime = playingSceneParam.missionInfo.time };
                GameContext context = GameContext.Instance;
                context.tmp_current_mission = playingSceneParam.missionInfo.ID;
                // One game's values and gains start from zero.
                context.og_win = false;
                context.og_assault_used = false;
                context.og_sniper_used = false;
                context.og_shot_count = 0;
                context.og_grenade_used = 0;
                context.og_bomber_used = 0;
                context.SetKv( "og_enemy_killed", 0 );
                context.player_exp_tmp = 0;
                context.player_money_tmp = 0;
                context.RegisterKvListener<string>( "tmp_event_trigger", OnEventTrigger );
            }
        }

        public void OnDestroy() {
            GameContext.Instance.UnregisterKvListener<string>( "tmp_event_trigger", OnEventTrigger );
        }

        // A mission whose win_trigger or lose_trigger names the published event is won or lost.
        private void OnEventTrigger( string key, string oldValue, string value, object[] messages ) {
            if ( string.IsNullOrEmpty( value ) ) {
                return;
            }
            if ( value == playingSceneParam.missionInfo.win_trigger ) {
                Post( GameEvent.GameEventType.GameOver, "STATE_WIN" );
            } else if ( value == playingSceneParam.missionInfo.lose_trigger ) {
                Post( GameEvent.GameEventType.GameOver, "STATE_LOSE" );
            }
        }

        public void Update() {
            if ( over || gameTimer == null || gameTimer.CurrentTime <= 0 ) {
                return;
            }
            gameTimer.CurrentTime -= DeltaTimeGame;
            if ( gameTimer.CurrentTime <= 0 ) {
                gameTimer.CurrentTime = 0;
                Post( GameEvent.GameEventType.GameOver, IsPvp() ? "STATE_PVP_LOSE" : "STATE_LOSE" );
            }
        }

        public T Handle<T>( IMessageHandler source, AbsItem target, MessageType type, params object[] messages ) {
            return target != null ? target.Handle<T>( source, type, messages ) : default( T );
        }

        public void Handle( IMessageHandler source, AbsItem target, MessageType type, params object[] messages ) {
            if ( target != null ) {
                target.Handle( source, type, messages );
            }
        }

        // The hit item (or the item above the hit bone) is told Hitted; a combatant of another camp
        // loses the attacker's ATK from CURRENT_HP; then it is told Damaged. The player down behind
        // its cover (IsShow false) is not hit.
        public void Attack( GameObject target, GameObject attacker, AbsShooterHit hit ) {
            AbsItem item = null;
            for ( Transform t = target.transform; t != null && item == null; t = t.parent ) {
                item = t.GetComponent<AbsItem>();
            }
            AbsItem source = attacker.GetComponent<AbsItem>();
            if ( item == null || source == null || item == source || item is InputSoldierController && !item.Handle<bool>( source, MessageType.IsShow ) ) {
                return;
            }
            item.Handle( source, MessageType.Hitted, source, hit );
            AbsCombatantController combatant = item as AbsCombatantController;
            if ( combatant != null ) {
                if ( combatant.camp == source.camp || combatant.CurrentEnum == CombatantStateType.Die ) {
                    return;
                }
                int damage = source.GetWithParams<int>( ValueDict.ATK, hit );
                new IntOperator( ValueDict.CURRENT_HP, -damage, ValueType.Value, new object[] { source, hit } ).Operate( combatant );
                if ( source == inputController && inputController.playerTag != null ) {
                    inputController.OnComboTrigger();
                }
            }
            item.Handle( source, MessageType.Damaged, source, hit );
        }

        // Game over happens once: the enemy camps stop and the UI goes to stateName.
        public static void Post( GameEvent.GameEventType type, string stateName ) {
            GameManager manager = Instance;
            if ( type != GameEvent.GameEventType.GameOver || manager.over ) {
                return;
            }
            manager.over = true;
            foreach ( AICampCommander commander in Resources.FindObjectsOfTypeAll<AICampCommander>() ) {
                commander.Disable();
            }
            SingletonScript<ShooterUIManager>.Instance.Next( stateName );
        }

        internal bool IsPvp() {
            return playingSceneParam != null && playingSceneParam.missionInfo != null && playingSceneParam.missionInfo.type == 5;
        }
    }
}
