using System;
using System.Reflection;
using Host;
using Jalrinor.Cs;
using Jalrinor.Excel;
using Jalrinor.UI;
using UnityEngine;
using Xunit;

namespace Shooter.Tests {
    // The ShooterPlaying scene of MissionInfo_01: the player behind the middle of three covers, two
    // soldiers at (0, 0, 20) and (6, 0, 20), an oil drum at (-4, 0, 12).
    public class CombatTests : EngineTest {
        static InputSoldierController Player {
            get { return GameManager.Instance.inputController; }
        }

        static AISoldierController Enemy( string id ) {
            return Scenes.Find( id ).GetComponent<AISoldierController>();
        }

        // A new process starts the player's shared aim cache afresh.
        public CombatTests() {
            typeof( InputSoldierController ).GetField( "sLastHitTime", BindingFlags.NonPublic | BindingFlags.Static ).SetValue( null, -1f );
        }

        static void Open( string mission = "MissionInfo_01" ) {
            Scenes.Open( "ShooterPlaying", mission );
            Scenes.Command( "wait 3" );
        }

        static void Until( Func<bool> done, float seconds = 40 ) {
            for ( float t = 0; t < seconds && !done(); t += 0.1f ) {
                Scenes.Command( "wait 0.1" );
            }
            Assert.True( done() );
        }

        // Holds fire on the enemy straight ahead from when it shows until it is dead.
        static void KillFirst() {
            AISoldierController enemy = Enemy( "AI_01_01" );
            Until( () => enemy.CurrentEnum == CombatantStateType.Aim );
            Scenes.Command( "press war_01_fire_01" );
            Until( () => enemy.CurrentEnum == CombatantStateType.Die, 5 );
            Scenes.Command( "release war_01_fire_01" );
        }

        [Fact]
        public void MissionStartArmsThePlayerSendsItToItsCoverAndFillsTheHud() {
            Open();
            Assert.Equal( "MissionInfo_01", GameContext.Instance.tmp_current_mission );
            Assert.Equal( new string[] { "Weapon_01", "Weapon_02" }, Player.weapons.ConvertAll( w => w.weaponInfo.ID ).ToArray() );
            Assert.Equal( "Weapon_01", Player.weapon.weaponInfo.ID );
            Assert.Equal( Vector3.zero, Player.transform.position );
            Assert.Equal( CombatantStateType.Crouch, Player.CurrentEnum );
            Assert.Equal( "UI/All0.gun_01", GameObjectPool.Instance.FindComponent<UISprite>( "war_01_gun2D_01" ).spriteName );
            Assert.Equal( "UI/All0.gun_02", GameObjectPool.Instance.FindComponent<UISprite>( "war_01_gun2D_02" ).spriteName );
            Assert.Equal( 30, GameContext.Instance.GetKv<int>( "og_cart_current" ) );
            Assert.Equal( "UI/All0.skill_grenade", GameObjectPool.Instance.FindComponent<UISprite>( "war_01_item_01" ).spriteName );
            Assert.Equal( 1f, GameObjectPool.Instance.FindComponent<UISprite>( "war_01_item_01" ).alpha );
            Assert.True( Scenes.Find( "war_01_btn51" ).activeSelf && Scenes.Find( "war_01_btn52" ).activeSelf );
        }

        [Fact]
        public void SupportWeaponTakesTheSlotOfItsTypeOnlyOnAnUntriedMissionWhenStronger() {
            Open( "MissionInfo_02" );
            Assert.Equal( "Weapon_06", Player.weapons[0].weaponInfo.ID );
            Assert.Equal( "Weapon_02", Player.weapons[1].weaponInfo.ID );
            Restart();
            Open( "MissionInfo_03" );
            Assert.Equal( "Weapon_01", Player.weapons[0].weaponInfo.ID );
            Assert.Equal( "Weapon_05", Player.weapons[1].weaponInfo.ID );
            Restart();
            ShooterData.Instance.GetDataItem<MissionInfo>( "MissionInfo_03" ).isTried = true;
            Open( "MissionInfo_03" );
            Assert.Equal( "Weapon_02", Player.weapons[1].weaponInfo.ID );
        }

        [Fact]
        public void HoldingFireAimsThenKeepsFiringAndKillsTheAimedEnemy() {
            Open();
            AISoldierController enemy = Enemy( "AI_01_01" );
            Until( () => enemy.CurrentEnum == CombatantStateType.Aim );
            Scenes.Command( "press war_01_fire_01" );
            Assert.Equal( CombatantStateType.Aim, Player.CurrentEnum );
            Assert.True( enemy.infoTag.Enabled );
            Scenes.Command( "wait 0.5" );
            Assert.Equal( CombatantStateType.Attack, Player.CurrentEnum );
            Until( () => enemy.CurrentEnum == CombatantStateType.Die, 5 );
            Scenes.Command( "release war_01_fire_01" );
            int cart = Player.weapon.weaponInfo.currentCart;
            Assert.InRange( cart, 1, 29 );
            Assert.Equal( cart, GameContext.Instance.GetKv<int>( "og_cart_current" ) );
            Scenes.Command( "wait 1" );
            Assert.Equal( CombatantStateType.Crouch, Player.CurrentEnum );
            Assert.Equal( cart, Player.weapon.weaponInfo.currentCart );
            Assert.Equal( 1, GameContext.Instance.GetKv<int>( "og_enemy_killed" ) );
            Assert.Equal( 10, GameContext.Instance.player_exp_tmp );
            Assert.Equal( 20, GameContext.Instance.player_money_tmp );
        }

        [Fact]
        public void AnEmptyGunReloadsByItself() {
            Open();
            Player.weapon.weaponInfo.currentCart = 2;
            Scenes.Command( "drag -100 0" );
            Scenes.Command( "press war_01_fire_01" );
            Until( () => Player.CurrentEnum == CombatantStateType.Reload, 2 );
            Scenes.Command( "release war_01_fire_01" );
            Assert.True( Scenes.Find( "war_01_reload_bar01" ).activeSelf );
            Until( () => Player.weapon.weaponInfo.currentCart == 30, 3 );
            Assert.Equal( 30, GameContext.Instance.GetKv<int>( "og_cart_current" ) );
        }

        [Fact]
        public void CoverButtonsMoveBetweenCoversAndChangeSwapsTheGuns() {
            Open();
            Scenes.Command( "press war_01_btn52" );
            Scenes.Command( "wait 2" );
            Assert.Equal( new Vector3( -3, 0, 0 ), Player.transform.position );
            Assert.False( Scenes.Find( "war_01_btn52" ).activeSelf );
            Scenes.Command( "press war_01_btn51" );
            Scenes.Command( "wait 2" );
            Assert.Equal( Vector3.zero, Player.transform.position );
            Scenes.Command( "press war_01_change_01" );
            Scenes.Command( "wait 1.5" );
            Assert.Equal( "Weapon_02", Player.weapon.weaponInfo.ID );
            Assert.Equal( "UI/All0.gun_02", GameObjectPool.Instance.FindComponent<UISprite>( "war_01_gun2D_01" ).spriteName );
            Assert.Same( Player.weaponBack, Player.weapons[0].transform.parent );
        }

        [Fact]
        public void SkillsSpendStockAndWaitForTheirCooldown() {
            Open();
            ItemInfo grenades = ShooterData.Instance.GetItemInfo( "Skill_01" );
            Scenes.Command( "tap war_01_item_bg_01" );
            Assert.Equal( CombatantStateType.UseSkill, Player.CurrentEnum );
            Scenes.Command( "wait 2" );
            Assert.Equal( 2, grenades.count );
            Assert.Equal( 0.5f, GameObjectPool.Instance.FindComponent<UISprite>( "war_01_item_01" ).alpha );
            Scenes.Command( "tap war_01_item_bg_01" );
            Scenes.Command( "wait 2" );
            Assert.Equal( 2, grenades.count );
            Scenes.Command( "wait 8" );
            Scenes.Command( "tap war_01_item_bg_01" );
            Scenes.Command( "wait 2" );
            Assert.Equal( 1, grenades.count );
            Player.characterInfo.currentHp = 10;
            Scenes.Command( "tap war_01_item_bg_02" );
            Scenes.Command( "wait 1" );
            Assert.True( Player.characterInfo.currentHp > 10 );
            Assert.Equal( 2, ShooterData.Instance.GetItemInfo( "Skill_02" ).count );
        }

        [Fact]
        public void DragTurnsTheSightOntoAnotherEnemy() {
            Open();
            Scenes.Command( "drag 45 0" );
            Assert.InRange( CameraAction.Instance.euler.y, 16.5f, 17.5f );
            AbsShooterHit hit;
            Scenes.Command( "wait 0.1" );
            Assert.True( InputSoldierController.GetAimHit( out hit ) );
            Assert.Same( Enemy( "AI_01_02" ).gameObject, hit.gameObject );
        }

        [Fact]
        public void EnemiesSpawnAtTheirPointsAtLeastATenthOfASecondApart() {
            Scenes.Open( "ShooterPlaying", "MissionInfo_01" );
            float first = -1, second = -1;
            for ( int i = 0; i < 60 && second < 0; i++ ) {
                Engine.Step( Scenes.FRAME );
                GameObject a = GameObjectPool.Instance.Find( "AI_01_01" ), b = GameObjectPool.Instance.Find( "AI_01_02" );
                if ( first < 0 && a != null ) {
                    first = Time.time;
                }
                if ( b != null ) {
                    second = Time.time;
                }
            }
            Assert.True( second - first >= 0.1f - 1e-4f );
            Assert.Equal( new Vector3( 6, 0, 20 ), Enemy( "AI_01_02" ).transform.position );
            AICampCommander camp = Resources.FindObjectsOfTypeAll<AICampCommander>()[0];
            Assert.Equal( 12, camp.gorDict["Prefabs/Enemy/enemy_01"].max );
            Assert.Equal( 2, camp.combatants.Count );
        }

        [Fact]
        public void EnemyFireHitsAnExposedPlayerNotOneDownBehindCover() {
            Open();
            Until( () => Enemy( "AI_01_01" ).CurrentEnum == CombatantStateType.Attack || Enemy( "AI_01_02" ).CurrentEnum == CombatantStateType.Attack );
            Scenes.Command( "wait 1" );
            Assert.Equal( 100, Player.characterInfo.currentHp );
            Scenes.Command( "drag -100 0" );
            Scenes.Command( "press war_01_fire_01" );
            Until( () => Player.characterInfo.currentHp < 100, 30 );
            Assert.True( CameraAction.Instance.shakeValue > 0 );
        }

        [Fact]
        public void ThePlayersDeathPostsTheLoss() {
            Open();
            Scenes.Command( "drag -100 0" );
            Scenes.Command( "press war_01_fire_01" );
            Until( () => Player.CurrentEnum == CombatantStateType.Die, 60 );
            Assert.Null( ShooterUIManager.Instance.currentStateName );
            Scenes.Command( "wait 1.1" );
            Assert.Equal( "STATE_LOSE", ShooterUIManager.Instance.currentStateName );
            Assert.False( Player.enabled );
        }

        [Fact]
        public void TheMissionClockRunningOutPostsTheLossOnce() {
            Open();
            Assert.InRange( GameManager.Instance.gameTimer.CurrentTime, 236.5f, 237.5f );
            GameManager.Instance.gameTimer.CurrentTime = 0.5f;
            Scenes.Command( "wait 0.3" );
            Assert.Null( ShooterUIManager.Instance.currentStateName );
            Scenes.Command( "wait 0.3" );
            Assert.Equal( "STATE_LOSE", ShooterUIManager.Instance.currentStateName );
            Assert.False( Enemy( "AI_01_01" ).behaviorTree.started );
        }

        [Fact( Skip = "STATE_WIN is WinState's, issue 7" )]
        public void KillingEveryRequiredEnemyPostsTheWin() {
            Open();
            KillFirst();
            Scenes.Command( "drag 45 0" );
            AISoldierController enemy = Enemy( "AI_01_02" );
            Until( () => enemy.CurrentEnum == CombatantStateType.Aim );
            Scenes.Command( "press war_01_fire_01" );
            Until( () => enemy.CurrentEnum == CombatantStateType.Die, 5 );
            Scenes.Command( "wait 0.5" );
            Assert.Equal( "STATE_WIN", ShooterUIManager.Instance.currentStateName );
        }

        [Fact]
        public void TheOilDrumExplodesOnItsThirdHitAndHurtsTheOtherCamp() {
            Open();
            OilDrumController drum = Scenes.Find( "AI_01_03" ).GetComponent<OilDrumController>();
            AbsShooterHit hit;
            InputSoldierController.GetAimHit( out hit );
            int played = Jalrinor.Effect.EffectsManager.Instance.playedCount;
            for ( int i = 0; i < 2; i++ ) {
                GameManager.Instance.Attack( drum.gameObject, Player.gameObject, hit );
            }
            Assert.True( drum.gameObject.activeSelf );
            Assert.Equal( played + 2, Jalrinor.Effect.EffectsManager.Instance.playedCount );
            GameManager.Instance.Attack( drum.gameObject, Player.gameObject, hit );
            Assert.False( drum.gameObject.activeSelf );
            Assert.NotNull( ShooterSoundManager.Instance.LastPlayed( "fx_explode2" ) );
            Assert.Equal( 50, Enemy( "AI_01_01" ).characterInfo.currentHp );
            Assert.Equal( 50, Enemy( "AI_01_02" ).characterInfo.currentHp );
            Assert.Equal( 100, Player.characterInfo.currentHp );
        }

        [Fact]
        public void ValueOperatorsChangeByValueAndByPercent() {
            Open();
            AISoldierController enemy = Enemy( "AI_01_01" );
            new IntOperator( ValueDict.CURRENT_HP, -30, ValueType.Value, new object[0] ).Operate( enemy );
            Assert.Equal( 70, enemy.characterInfo.currentHp );
            new IntOperator( ValueDict.CURRENT_HP, -10, ValueType.Percent, new object[0] ).Operate( enemy );
            Assert.Equal( 63, enemy.characterInfo.currentHp );
            new IntOperator( ValueDict.CURRENT_HP, 500, ValueType.Value, new object[0] ).Operate( enemy );
            Assert.Equal( 100, enemy.characterInfo.currentHp );
            new IntOperator( ValueDict.CURRENT_HP, -100, ValueType.Value, new object[0] ).Operate( enemy );
            Assert.Equal( 0, enemy.characterInfo.currentHp );
            Scenes.Command( "wait 0.1" );
            Assert.Equal( CombatantStateType.Die, enemy.CurrentEnum );
        }
    }
}
