/*
 * Exercises the shooter's combat through whole scenes. Each test opens a scene on a mission
 * through Scenes, drives it with text commands (wait, press, release, tap, drag) or single
 * Engine.Step frames, and then asserts on controllers, GameContext counters, HUD sprites and UI
 * state names. Open and OpenTough give the shared start: the scene, then a three-second wait
 * before units are looked up. Until polls a condition between tenth-second waits and fails once
 * its time runs out. GameContext or mission data set before Open shapes the run that follows, and
 * tests that play twice call Restart between the runs.
 */
using System;
using System.Collections.Generic;
using Host;
using Jalrinor.Cs;
using Jalrinor.Excel;
using Jalrinor.Shooter.Messages;
using Jalrinor.Tasks;
using Jalrinor.UI;
using UnityEngine;
using Xunit;

namespace Shooter.Tests {
    // The ShooterPlaying scene of MissionInfo_01: the player behind the middle of three covers, two
    // soldiers at (0, 0, 20) and (6, 0, 20), an oil drum at (-4, 0, 12).
    // MissionInfo_02 adds a sniper, a boss and the teammate; MissionInfo_03 the scripted units.
    public class CombatTests : EngineTest {
        /// <summary>
        /// Read from the GameManager singleton on each use, so after a Restart and a new Open it
        /// gives the player of the new scene.
        /// </summary>
        static InputSoldierController Player {
            get { return GameManager.Instance.inputController; }
        }

        /// <summary>
        /// Looks the unit up by object name on each call; these names are the mission's unit IDs,
        /// as the oil drum test shows by matching Scenes.Find( "AI_01_03" ) with the aiInfo whose
        /// ID is "AI_01_03".
        /// </summary>
        static AISoldierController Enemy( string id ) {
            return Scenes.Find( id ).GetComponent<AISoldierController>();
        }

        // The player survives whatever the enemies throw at it.
        static void OpenTough( string mission ) {
            // Set on GameContext before the scene opens, the same way ThePlayersDeathPostsTheLoss
            // lowers it to 20; 100000 keeps long watches from ending in the player's death.
            GameContext.Instance.player_hp = 100000;
            Open( mission );
        }

        /// <summary>
        /// After the three-second wait the player already stands crouched at its cover, which
        /// MissionStartArmsThePlayer checks, and tests built on this count their timings from that
        /// point.
        /// </summary>
        static void Open( string mission = "MissionInfo_01" ) {
            Scenes.Open( "ShooterPlaying", mission );
            Scenes.Command( "wait 3" );
        }

        /// <summary>
        /// Checks done before each 0.1-second wait and stops as soon as it holds, so with the
        /// default 40 it waits at most about 400 times. The final Assert turns a timeout into a
        /// failure.
        /// </summary>
        static void Until( Func<bool> done, float seconds = 40 ) {
            for ( float t = 0; t < seconds && !done(); t += 0.1f ) {
                Scenes.Command( "wait 0.1" );
            }
            Assert.True( done() );
        }

        // Holds fire on the enemy straight ahead from when it shows until it is dead.
        static void KillFirst() {
            AISoldierController enemy = Enemy( "AI_01_01" );
            // Fire is pressed only once the enemy is in Aim, and the 5-second limit on Die bounds
            // how long the button is held.
            Until( () => enemy.CurrentEnum == CombatantStateType.Aim );
            Scenes.Command( "press war_01_fire_01" );
            Until( () => enemy.CurrentEnum == CombatantStateType.Die, 5 );
            Scenes.Command( "release war_01_fire_01" );
        }

        [Fact]
        public void AnOilDrumDrawnAgainFromItsPoolTakesThreeHitsAgain() {
            Open();
            OilDrumController drum = Scenes.Find( "AI_01_03" ).GetComponent<OilDrumController>();
            AICampCommander camp = Resources.FindObjectsOfTypeAll<AICampCommander>()[0];
            AbsShooterHit hit;
            // Only the hit that GetAimHit fills in is used; its bool result is not checked, and
            // the hit is handed to Attack as it is.
            InputSoldierController.GetAimHit( out hit );
            for ( int i = 0; i < 3; i++ ) {
                GameManager.Instance.Attack( drum.gameObject, Player.gameObject, hit );
            }
            // Three direct hits take the drum out of play.
            Assert.False( drum.gameObject.activeSelf );
            // Respawning from the drum's own mission entry reactivates the same object, so the
            // single hit after it must not count on top of the earlier three.
            camp.NewCombatant( camp.aiInfos.Find( info => info.ID == "AI_01_03" ) );
            Assert.True( drum.gameObject.activeSelf );
            GameManager.Instance.Attack( drum.gameObject, Player.gameObject, hit );
            Assert.True( drum.gameObject.activeSelf );
        }

        // A soldier of rage 0.5 fires at least half its magazine in a burst.
        [Fact]
        public void AnEnemyBurstFiresItsRageShareOfTheMagazine() {
            OpenTough( "MissionInfo_01" );
            AISoldierController enemy = Enemy( "AI_01_01" );
            // Rage is set before the enemy's first attack so that its first burst uses 0.5.
            enemy.characterInfo.rage = 0.5f;
            Until( () => enemy.CurrentEnum == CombatantStateType.Attack );
            // The enemy leaving Attack marks the end of one burst; up to 20 seconds are allowed
            // for it.
            Until( () => enemy.CurrentEnum != CombatantStateType.Attack, 20 );
            // The upper bound of 15 is half of a 30-round magazine: having fired at least half,
            // the soldier has 15 or fewer rounds left.
            Assert.InRange( enemy.weapon.weaponInfo.currentCart, 0, 15 );
        }

        [Fact]
        public void MissionStartArmsThePlayerSendsItToItsCoverAndFillsTheHud() {
            Open();
            Assert.Equal( "MissionInfo_01", GameContext.Instance.tmp_current_mission );
            // The list keeps the mission's order, and the gun in hand starts as its first entry.
            Assert.Equal( new string[] { "Weapon_01", "Weapon_02" }, Player.weapons.ConvertAll( w => w.weaponInfo.ID ).ToArray() );
            Assert.Equal( "Weapon_01", Player.weapon.weaponInfo.ID );
            // Assert.Equal goes through Vector3.Equals, which compares exactly rather than
            // approximately like ==, so the player must stand exactly at the origin.
            Assert.Equal( Vector3.zero, Player.transform.position );
            Assert.Equal( CombatantStateType.Crouch, Player.CurrentEnum );
            Assert.Equal( "UI/All0.gun_01", GameObjectPool.Instance.FindComponent<UISprite>( "war_01_gun2D_01" ).spriteName );
            Assert.Equal( "UI/All0.gun_02", GameObjectPool.Instance.FindComponent<UISprite>( "war_01_gun2D_02" ).spriteName );
            // og_cart_current mirrors the rounds of the gun in hand for the HUD; 30 is the full
            // magazine.
            Assert.Equal( 30, GameContext.Instance.GetKv<int>( "og_cart_current" ) );
            Assert.Equal( "UI/All0.skill_grenade", GameObjectPool.Instance.FindComponent<UISprite>( "war_01_item_01" ).spriteName );
            // Alpha 1 shows the grenade as ready; SkillsSpendStockAndWaitForTheirCooldown sees it
            // fall to 0.5 while cooling down.
            Assert.Equal( 1f, GameObjectPool.Instance.FindComponent<UISprite>( "war_01_item_01" ).alpha );
            Assert.True( Scenes.Find( "war_01_btn51" ).activeSelf && Scenes.Find( "war_01_btn52" ).activeSelf );
        }

        [Fact]
        public void SupportWeaponTakesTheSlotOfItsTypeOnlyOnAnUntriedMissionWhenStronger() {
            Open( "MissionInfo_02" );
            // On MissionInfo_02 the mission's weapon replaces slot 0; on MissionInfo_03 below it
            // replaces slot 1 instead.
            Assert.Equal( "Weapon_06", Player.weapons[0].weaponInfo.ID );
            Assert.Equal( "Weapon_02", Player.weapons[1].weaponInfo.ID );
            Restart();
            Open( "MissionInfo_03" );
            Assert.Equal( "Weapon_01", Player.weapons[0].weaponInfo.ID );
            Assert.Equal( "Weapon_05", Player.weapons[1].weaponInfo.ID );
            Restart();
            // The flag is set on the shared mission data after Restart and before Open, so the
            // third run opens a mission that counts as tried and slot 1 keeps Weapon_02.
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
            // Right after the press the player is still aiming; half a second later it has moved
            // on to Attack.
            Assert.Equal( CombatantStateType.Aim, Player.CurrentEnum );
            Assert.True( enemy.infoTag.Enabled );
            Scenes.Command( "wait 0.5" );
            Assert.Equal( CombatantStateType.Attack, Player.CurrentEnum );
            Until( () => enemy.CurrentEnum == CombatantStateType.Die, 5 );
            Scenes.Command( "release war_01_fire_01" );
            int cart = Player.weapon.weaponInfo.currentCart;
            // The kill must use between 1 and 29 of the 30 rounds: some were fired, and the
            // magazine did not run out.
            Assert.InRange( cart, 1, 29 );
            Assert.Equal( cart, GameContext.Instance.GetKv<int>( "og_cart_current" ) );
            Scenes.Command( "wait 1" );
            // One second after release the player is back in Crouch with the same round count, so
            // going back to cover spends no rounds and does not reload.
            Assert.Equal( CombatantStateType.Crouch, Player.CurrentEnum );
            Assert.Equal( cart, Player.weapon.weaponInfo.currentCart );
            // A single kill adds 10 experience and 20 money to the mission's running totals.
            Assert.Equal( 1, GameContext.Instance.GetKv<int>( "og_enemy_killed" ) );
            Assert.Equal( 10, GameContext.Instance.player_exp_tmp );
            Assert.Equal( 20, GameContext.Instance.player_money_tmp );
        }

        [Fact]
        public void AnEmptyGunReloadsByItself() {
            Open();
            // With two rounds left, holding fire empties the magazine within the 2-second limit,
            // so the reload starts with no reload button pressed.
            Player.weapon.weaponInfo.currentCart = 2;
            // The 100-pixel left drag turns the sight off the enemies, as
            // AimingMarksTheEnemyAndLookingAwayUnmarksIt shows, so the shots kill nobody.
            Scenes.Command( "drag -100 0" );
            Scenes.Command( "press war_01_fire_01" );
            Until( () => Player.CurrentEnum == CombatantStateType.Reload, 2 );
            Scenes.Command( "release war_01_fire_01" );
            Assert.True( Scenes.Find( "war_01_reload_bar01" ).activeSelf );
            // The reload must bring the magazine back to 30 within 3 seconds, with the HUD counter
            // following.
            Until( () => Player.weapon.weaponInfo.currentCart == 30, 3 );
            Assert.Equal( 30, GameContext.Instance.GetKv<int>( "og_cart_current" ) );
        }

        [Fact]
        public void CoverButtonsMoveBetweenCoversAndChangeSwapsTheGuns() {
            Open();
            Scenes.Command( "press war_01_btn52" );
            // Two seconds cover the run to the next cover.
            Scenes.Command( "wait 2" );
            Assert.Equal( new Vector3( -3, 0, 0 ), Player.transform.position );
            // At this cover the button that led here is hidden.
            Assert.False( Scenes.Find( "war_01_btn52" ).activeSelf );
            Scenes.Command( "press war_01_btn51" );
            Scenes.Command( "wait 2" );
            Assert.Equal( Vector3.zero, Player.transform.position );
            // The gun change swaps hand and back: the second gun is held, its sprite takes the
            // first HUD slot and the first gun is parented to weaponBack.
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
            // Grenade stock trace: the first tap spends one and leaves 2; the tap 2 seconds later
            // spends nothing because the cooldown is running (alpha 0.5); the tap about 12 seconds
            // after the first goes through and leaves 1.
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
            // HP is lowered to 10 so that the heal in item slot 2 has room to raise it; its stock
            // ends at 2.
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
            // A 45-pixel drag must turn the yaw to about 17 degrees; AI_01_02 at (6, 0, 20) lies
            // atan( 6 / 20 ) ≈ 16.7 degrees right of the player at the origin, so that range
            // brings it into the sight.
            Assert.InRange( CameraAction.Instance.euler.y, 16.5f, 17.5f );
            AbsShooterHit hit;
            Scenes.Command( "wait 0.1" );
            Assert.True( InputSoldierController.GetAimHit( out hit ) );
            Assert.Same( Enemy( "AI_01_02" ).gameObject, hit.gameObject );
        }

        [Fact]
        public void EnemiesSpawnAtTheirPointsAtLeastATenthOfASecondApart() {
            // Steps frame by frame instead of Open's three-second wait and records the game time
            // at which each soldier first shows up in the pool, for up to 60 frames.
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
            // The 1e-4 slack lets a gap of exactly 0.1 seconds pass despite float rounding in
            // Time.time.
            Assert.True( second - first >= 0.1f - 1e-4f );
            Assert.Equal( new Vector3( 6, 0, 20 ), Enemy( "AI_01_02" ).transform.position );
            AICampCommander camp = Resources.FindObjectsOfTypeAll<AICampCommander>()[0];
            // The camp's pool for the soldier prefab is capped at 12, and at this point the camp
            // tracks exactly two combatants.
            Assert.Equal( 12, camp.gorDict["Prefabs/Enemy/enemy_01"].max );
            Assert.Equal( 2, camp.combatants.Count );
        }

        [Fact]
        public void EnemyFireHitsAnExposedPlayerNotOneDownBehindCover() {
            Open();
            // Once either soldier is shooting, one more second with the player crouched must leave
            // HP at 100. Only after the player turns away and fires, leaving cover, does HP fall,
            // and the hit shakes the camera.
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
            // With 20 HP and the player firing out in the open, death comes within the 60 seconds.
            // The UI is still in STATE_PLAYING at that moment, switches to STATE_LOSE within 1.1
            // seconds, and the player controller is disabled by then.
            GameContext.Instance.player_hp = 20;
            Open();
            Scenes.Command( "drag -100 0" );
            Scenes.Command( "press war_01_fire_01" );
            Until( () => Player.CurrentEnum == CombatantStateType.Die, 60 );
            Assert.Equal( "STATE_PLAYING", ShooterUIManager.Instance.currentStateName );
            Scenes.Command( "wait 1.1" );
            Assert.Equal( "STATE_LOSE", ShooterUIManager.Instance.currentStateName );
            Assert.False( Player.enabled );
        }

        [Fact]
        public void TheMissionClockRunningOutPostsTheLossOnce() {
            Open();
            // About 237 seconds remain right after Open.
            Assert.InRange( GameManager.Instance.gameTimer.CurrentTime, 236.5f, 237.5f );
            // Trace: with 0.5 seconds left, the clock is still running 0.3 seconds later (0.2
            // left); by 0.6 seconds it has run out, the UI has moved to STATE_LOSE and the
            // enemies' behavior trees have stopped.
            GameManager.Instance.gameTimer.CurrentTime = 0.5f;
            Scenes.Command( "wait 0.3" );
            Assert.Equal( "STATE_PLAYING", ShooterUIManager.Instance.currentStateName );
            Scenes.Command( "wait 0.3" );
            Assert.Equal( "STATE_LOSE", ShooterUIManager.Instance.currentStateName );
            Assert.False( Enemy( "AI_01_01" ).behaviorTree.started );
        }

        [Fact]
        public void KillingEveryRequiredEnemyPostsTheWin() {
            Open();
            KillFirst();
            Scenes.Command( "wait 1" );
            // The same 45-pixel drag as in DragTurnsTheSightOntoAnotherEnemy brings AI_01_02 into
            // the sight. The win appears within half a second of the second kill while the oil
            // drum is still standing, so the win does not wait for the drum.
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
            // Effects are counted from this baseline: each of the first two hits plays one effect,
            // so the count rises by exactly 2.
            int played = Jalrinor.Effect.EffectsManager.Instance.playedCount;
            for ( int i = 0; i < 2; i++ ) {
                GameManager.Instance.Attack( drum.gameObject, Player.gameObject, hit );
            }
            Assert.True( drum.gameObject.activeSelf );
            Assert.Equal( played + 2, Jalrinor.Effect.EffectsManager.Instance.playedCount );
            // The third hit deactivates the drum, plays the explosion sound and takes both
            // soldiers from 100 to 50 HP, while the player keeps its 100.
            GameManager.Instance.Attack( drum.gameObject, Player.gameObject, hit );
            Assert.False( drum.gameObject.activeSelf );
            Assert.NotNull( ShooterSoundManager.Instance.LastPlayed( "fx_explode2" ) );
            Assert.Equal( 50, Enemy( "AI_01_01" ).characterInfo.currentHp );
            Assert.Equal( 50, Enemy( "AI_01_02" ).characterInfo.currentHp );
            Assert.Equal( 100, Player.characterInfo.currentHp );
        }

        [Fact]
        public void ABackgroundItemPlaysItsEffectAndSoundWhereItIsHit() {
            Open();
            GameObject crate = Scenes.Find( "crate" );
            // A hit built on the crate itself must place both the impact effect and the hit sound
            // exactly at the crate's position.
            GameManager.Instance.Attack( crate, Player.gameObject, new ShooterGameObjectHit( crate ) );
            Assert.Equal( crate.transform.position, Jalrinor.Effect.EffectsManager.Instance.Last( Jalrinor.Effect.EffectsManager.EffectType.WFXM_BImpactSoftBodyHole ).position );
            Assert.Equal( crate.transform.position, ShooterSoundManager.Instance.LastPlayed( "fx_hit1" ).position );
        }

        [Fact]
        public void ValueOperatorsChangeByValueAndByPercent() {
            Open();
            AISoldierController enemy = Enemy( "AI_01_01" );
            // Trace from 100 HP: -30 gives 70; -10 percent gives 63, so the percent applies to the
            // current 70 and not to the 100 maximum, which would give 60; +500 stops at 100; -100
            // gives 0, not a negative value, and the enemy is dead 0.1 seconds later.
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

        [Fact]
        public void ReloadButtonRefillsAndCrouchOrShieldStopFiringBehindCover() {
            OpenTough( "MissionInfo_01" );
            // A manual reload takes the magazine from 10 back to 30 within 2 seconds, and the HUD
            // counter follows.
            Player.weapon.weaponInfo.currentCart = 10;
            Scenes.Command( "press war_01_reload_01" );
            Assert.Equal( CombatantStateType.Reload, Player.CurrentEnum );
            Scenes.Command( "wait 2" );
            Assert.Equal( 30, Player.weapon.weaponInfo.currentCart );
            Assert.Equal( 30, GameContext.Instance.GetKv<int>( "og_cart_current" ) );
            Scenes.Command( "drag -100 0" );
            // For each button: firing brings the player to Attack and IsShow answers true;
            // pressing crouch or shield puts it in Crouch at once, stops the attack and turns
            // IsShow false. Fire is released at the end of each pass so that the next pass starts
            // with a new press.
            foreach ( string button in new string[] { "war_01_crouch_01", "war_01_shield_01" } ) {
                Scenes.Command( "press war_01_fire_01" );
                Scenes.Command( "wait 0.5" );
                Assert.Equal( CombatantStateType.Attack, Player.CurrentEnum );
                Assert.True( GameManager.Instance.Handle<bool>( null, Player, MessageType.IsShow ) );
                Scenes.Command( "press " + button );
                Assert.Equal( CombatantStateType.Crouch, Player.CurrentEnum );
                Assert.False( Player.Attacking );
                Assert.False( GameManager.Instance.Handle<bool>( null, Player, MessageType.IsShow ) );
                Scenes.Command( "release war_01_fire_01" );
            }
        }

        [Fact]
        public void RpgAndBomberHitTheEnemiesWhereThePlayerAims() {
            OpenTough( "MissionInfo_01" );
            // Slot 3 holds Skill_03 unless set otherwise. The RPG becomes the weapon, AI_01_01
            // dies within 4 seconds, AI_01_02 also ends at 0 HP, 2 rockets remain and the first
            // gun is back in hand.
            Scenes.Command( "tap war_01_item_bg_03" );
            Scenes.Command( "wait 1" );
            Assert.Same( Player.rpg, Player.weapon );
            Until( () => Enemy( "AI_01_01" ).CurrentEnum == CombatantStateType.Die, 4 );
            Assert.Equal( 0, Enemy( "AI_01_02" ).characterInfo.currentHp );
            Assert.Equal( 2, ShooterData.Instance.GetItemInfo( "Skill_03" ).count );
            Assert.Equal( "Weapon_01", Player.weapon.weaponInfo.ID );
            Restart();
            // The second run puts the bomber in slot 3 before Open; it must register one use,
            // leave 2 in stock and play its sound.
            GameContext.Instance.player_skill3 = "Skill_04";
            OpenTough( "MissionInfo_01" );
            Scenes.Command( "tap war_01_item_bg_03" );
            Until( () => Enemy( "AI_01_01" ).CurrentEnum == CombatantStateType.Die, 4 );
            Assert.Equal( 1, GameContext.Instance.og_bomber_used );
            Assert.Equal( 2, ShooterData.Instance.GetItemInfo( "Skill_04" ).count );
            Assert.NotNull( ShooterSoundManager.Instance.LastPlayed( "fx_bomber" ) );
        }

        // MissionInfo_03's boss (grenade, heal and RPG) and its scripted soldiers: a TNT carrier
        // going to point_01, a patroller, an idler that lets the truck in and then disappears.
        [Fact]
        public void EnemySkillsKeepTheCampsCooldowns() {
            OpenTough( "MissionInfo_03" );
            AISoldierController boss = Enemy( "AI_03_01" );
            // The TNT runner's blast does not end this watch.
            GameManager.Instance.playingSceneParam.missionInfo.lose_trigger = "";
            // Records the game time of each new skill the boss starts, keyed by the skill
            // message's type name.
            Dictionary<string, List<float>> used = new Dictionary<string, List<float>>();
            object last = null;
            // Runs 1500 frames of Scenes.FRAME. At frame 500 the boss's HP is cut to 100, and the
            // first heal must come after that cut.
            for ( int i = 0; i < 1500; i++ ) {
                Engine.Step( Scenes.FRAME );
                if ( i == 500 ) {
                    boss.characterInfo.currentHp = 100;
                }
                // The message is compared by reference with the one of the previous frame, so a
                // UseSkill lasting many frames counts once, while two separate messages of one
                // type count twice.
                object skill = boss.CurrentEnum == CombatantStateType.UseSkill ? boss.behaviorTree.input.messages[0] : null;
                if ( skill != null && skill != last ) {
                    string name = skill.GetType().Name;
                    if ( !used.ContainsKey( name ) ) {
                        used[name] = new List<float>();
                    }
                    used[name].Add( Time.time );
                }
                last = skill;
            }
            // The camp's cooldowns: grenades 5 s apart, heals and rockets 15 s; the first heal once hurt.
            foreach ( var cooldown in new Dictionary<string, float> { { "GrenadeSkill", 5 }, { "HealSkill", 15 }, { "RpgSkill", 15 } } ) {
                Assert.True( used[cooldown.Key].Count >= 2 );
                for ( int i = 1; i < used[cooldown.Key].Count; i++ ) {
                    Assert.True( used[cooldown.Key][i] - used[cooldown.Key][i - 1] >= cooldown.Value );
                }
            }
            // The cut came at 3 seconds of Open plus 500 frames, so the first heal must come later
            // than that.
            Assert.True( used["HealSkill"][0] > 3 + 500 * Scenes.FRAME );
            // The heals took the boss back above 100, and enemy fire reached the player during the
            // watch.
            Assert.True( boss.characterInfo.currentHp > 100 );
            Assert.True( Player.characterInfo.currentHp < 100000 );
        }

        [Fact]
        public void ScriptedTriggersMoveIdlePatrolGenerateTheTruckAndDisappear() {
            OpenTough( "MissionInfo_03" );
            AISoldierController tnt = Enemy( "AI_03_02" ), patrol = Enemy( "AI_03_03" ), idler = Enemy( "AI_03_04" );
            // At start the idler stands in Idle1, the patroller is patrolling and the boss HUD is
            // shown.
            Assert.Equal( CombatantStateType.Idle1, idler.CurrentEnum );
            Assert.Equal( CombatantStateType.Patrol, patrol.CurrentEnum );
            Assert.True( Scenes.Find( "war_01_boss01" ).activeSelf );
            Scenes.Command( "wait 3" );
            // Three seconds later the patroller and the TNT carrier stand exactly at their points,
            // compared exactly through Equals, and the carrier is in its TNT state.
            Assert.Equal( new Vector3( -4, 0, 16 ), patrol.transform.position );
            Assert.Equal( new Vector3( -8, 0, 24 ), tnt.transform.position );
            Assert.Equal( CombatantStateType.TNT, tnt.CurrentEnum );
            AICarrierController truck = Scenes.Find( "AI_03_05" ).GetComponent<AICarrierController>();
            Vector3 at = truck.transform.position;
            Scenes.Command( "wait 2" );
            // Over the next 2 seconds the truck moves more than 3 units, and by then the idler has
            // vanished and published Disappear.
            Assert.True( Vector3.Distance( at, truck.transform.position ) > 3 );
            Assert.False( idler.gameObject.activeSelf );
            Assert.Equal( "Disappear", GameContext.Instance.GetKv<string>( "tmp_event_trigger" ) );
            Scenes.Command( "wait 14" );
            // Fourteen seconds later the TNT event has been published, and the camera shakes.
            Assert.Equal( "TNT", GameContext.Instance.GetKv<string>( "tmp_event_trigger" ) );
            Assert.True( CameraAction.Instance.shakeValue > 0 );
        }

        [Fact]
        public void AUnitThatDisappearsLeavesItsCommandersListSoKillingTheRestWins() {
            OpenTough( "MissionInfo_03" );
            AISoldierController idler = Enemy( "AI_03_04" );
            AICampCommander camp = Resources.FindObjectsOfTypeAll<AICampCommander>()[0];
            // The idler must be gone within 10 seconds and must no longer be listed by its camp.
            Until( () => !idler.gameObject.activeSelf, 10 );
            Assert.DoesNotContain<AbsCombatantController>( idler, camp.combatants );
            // The list is copied first, so kills that remove units from it cannot break the loop.
            // Each unit gets -100000 HP with the player as source, and the win must follow within
            // 5 seconds.
            foreach ( AbsCombatantController unit in camp.combatants.ToArray() ) {
                new IntOperator( ValueDict.CURRENT_HP, -100000, ValueType.Value, new object[] { Player } ).Operate( unit );
            }
            Until( () => GameContext.Instance.og_win, 5 );
        }

        [Fact]
        public void BulletsHitTheCarrier() {
            OpenTough( "MissionInfo_03" );
            // The truck is waited for in the pool before it is looked up. It must be in Crouch,
            // and one direct hit must lower its HP.
            Until( () => GameObjectPool.Instance.Find( "AI_03_05" ) != null, 5 );
            AICarrierController truck = Scenes.Find( "AI_03_05" ).GetComponent<AICarrierController>();
            Assert.Equal( CombatantStateType.Crouch, truck.CurrentEnum );
            int hp = truck.characterInfo.currentHp;
            GameManager.Instance.Attack( truck.gameObject, Player.gameObject, new ShooterGameObjectHit( truck.gameObject ) );
            Assert.True( truck.characterInfo.currentHp < hp );
        }

        // MissionInfo_03's lose_trigger is the TNT runner's blast.
        [Fact]
        public void AMissionIsLostWhenItsLoseEventIsPublished() {
            OpenTough( "MissionInfo_03" );
            // Up to 25 seconds are allowed for the TNT event; the UI must already be in STATE_LOSE
            // when the poll sees it.
            Until( () => GameContext.Instance.GetKv<string>( "tmp_event_trigger" ) == "TNT", 25 );
            Assert.Equal( "STATE_LOSE", ShooterUIManager.Instance.currentStateName );
        }

        [Fact]
        public void TheBossTakesAFreeCoverOfItsGroupAndShowsItsMarkerOnlyInTheScope() {
            OpenTough( "MissionInfo_03" );
            AISoldierController boss = Enemy( "AI_03_01" );
            // The boss stands at the first cover of BossBlindageGroup, (3, 0, 26). With the normal
            // camera an Aimed message leaves its marker hidden; after switching to SniperAction
            // the same message shows it, and UnAimed hides it again.
            Assert.Equal( new Vector3( 3, 0, 26 ), boss.transform.position );
            Assert.Same( BossBlindageGroup.Instance.blindages[0], boss.CurrentBlindage );
            GameManager.Instance.Handle<bool>( Player, boss, MessageType.Aimed );
            Assert.False( boss.infoTag.panel.activeSelf );
            CameraAction.Instance.SetCurrentAction( typeof( SniperAction ) );
            GameManager.Instance.Handle<bool>( Player, boss, MessageType.Aimed );
            Assert.True( boss.infoTag.panel.activeSelf );
            GameManager.Instance.Handle<bool>( Player, boss, MessageType.UnAimed );
            Assert.False( boss.infoTag.panel.activeSelf );
        }

        [Fact]
        public void TheTeammateTakesItsCoverAndShootsTheEnemies() {
            OpenTough( "MissionInfo_02" );
            TeammateSoldierController mate = Scenes.Find( "teammate" ).GetComponent<TeammateSoldierController>();
            // The teammate starts at (6, 0, 0). The player never fires in this test, so
            // og_shot_count stays 0 while a kill is counted within 20 seconds.
            Assert.Equal( new Vector3( 6, 0, 0 ), mate.transform.position );
            Until( () => GameContext.Instance.GetKv<int>( "og_enemy_killed" ) > 0, 20 );
            Assert.Equal( 0, GameContext.Instance.og_shot_count );
        }

        [Fact]
        public void AimingMarksTheEnemyAndLookingAwayUnmarksIt() {
            Open();
            AISoldierController enemy = Enemy( "AI_01_01" );
            // Right after Open the sight rests on AI_01_01: its tag is on and the aim widget is
            // YELLOW. Turning 100 pixels left turns both off, and the widget goes back to white.
            Assert.True( enemy.infoTag.Enabled );
            Assert.Equal( PlayerAimedTask.YELLOW, GameObjectPool.Instance.FindComponent<UIWidget>( "war_01_aim01" ).color );
            Scenes.Command( "drag -100 0" );
            Assert.False( enemy.infoTag.Enabled );
            Assert.Equal( Color.white, GameObjectPool.Instance.FindComponent<UIWidget>( "war_01_aim01" ).color );
        }

        [Fact]
        public void TheSniperLaserFollowsItsHits() {
            OpenTough( "MissionInfo_02" );
            SniperGun gun = (SniperGun)Enemy( "AI_02_02" ).weapon;
            // Once the laser shows, a 0.1-second wait passes; then its far end must equal the
            // gun's hit point and its near end the fire position, both compared exactly.
            Until( () => gun.laserLine.enabled, 30 );
            Scenes.Command( "wait 0.1" );
            Assert.Equal( gun.hit.point, gun.laserLine.GetPosition( 1 ) );
            Assert.Equal( gun.firePosition.transform.position, gun.laserLine.GetPosition( 0 ) );
        }

        [Fact]
        public void GatlingTakesItsPowerFromBothGunsAndTheLoaderShowsThem() {
            Open();
            PlayerGatlinGun gatling = Jalrinor.Res.ResManager.InstantiateComponent<PlayerGatlinGun>( "Prefabs/Weapon/WP_gatling_01" );
            // Damage is ( 100 + 120 ) / 10 = 22, the magazine holds 120, and the interval 3 / 90 ≈
            // 0.0333 seconds is checked to 4 decimal places.
            Assert.Equal( ( 100 + 120 ) / 10f, gatling.weaponInfo.dmg );
            Assert.Equal( 120, gatling.weaponInfo.currentCart );
            Assert.Equal( 3f / 90, gatling.Interval, 4 );
            // The loader is added by hand with new hand and back transforms; 0.1 seconds later it
            // holds weapon 1 in hand and weapon 2 on the back.
            PlayerWeaponLoader loader = Add<PlayerWeaponLoader>( "loader" );
            loader.hand = new GameObject( "hand" ).transform;
            loader.back = new GameObject( "back" ).transform;
            Scenes.Command( "wait 0.1" );
            Assert.Equal( "Weapon_01", loader.currentWeapon1.weaponInfo.ID );
            Assert.Same( loader.hand, loader.currentWeapon1.transform.parent );
            Assert.Same( loader.back, loader.currentWeapon2.transform.parent );
            AbsWeapon old = loader.currentWeapon1;
            // Changing player_weapon1 makes the loader load Weapon_03 within 0.1 seconds, and the
            // old gun then compares equal to null.
            GameContext.Instance.player_weapon1 = "Weapon_03";
            Scenes.Command( "wait 0.1" );
            Assert.Equal( "Weapon_03", loader.currentWeapon1.weaponInfo.ID );
            Assert.True( old == null );
        }

        [Fact]
        public void ThePvpMissionSpawnsTheChosenEnemyAndWeakerCopies() {
            // Goes through the main menu to the PvP list, picks the first rival and reads the
            // rival that the PlayingSceneParam now carries. The playing scene then opens with no
            // mission name.
            Scenes.Open( "ShooterMain", null );
            Scenes.Command( "tap mainmenu_01_btn05" );
            Scenes.Command( "wait 1" );
            Scenes.Command( "tap pvp_enemyfire1Button" );
            var rival = ShooterSceneParam.GetSceneParam<PlayingSceneParam>( "ShooterPlaying" ).enemyInfo;
            // A copy after the first is kept on a 50% roll, which this seed passes for the second.
            UnityEngine.Random.seed = 1;
            Scenes.Open( "ShooterPlaying", null );
            Scenes.Command( "wait 3" );
            AISoldierController first = Enemy( "AI_Pvp_01" );
            Assert.Equal( rival.Name, first.characterInfo.name );
            Assert.Equal( rival.Level, first.characterInfo.level );
            Assert.Equal( new string[] { rival.Weapon1, rival.Weapon2 }, first.weapons.ConvertAll( w => w.weaponInfo.ID ).ToArray() );
            // HP comes from the Levelup row at index Level - 1, so a rival of level 5 uses row 4;
            // the second copy gets a quarter of that HP.
            Assert.Equal( ShooterData.Instance.SelectAll<Levelup>()[rival.Level - 1].hp, first.characterInfo.hp );
            Assert.Equal( first.characterInfo.hp / 4, Enemy( "AI_Pvp_02" ).characterInfo.hp );
        }

        [Fact]
        public void APatrollerWhoseCoverFallsRunsToAnotherCover() {
            OpenTough( "MissionInfo_03" );
            AISoldierController patrol = Enemy( "AI_03_03" );
            Scenes.Command( "wait 3" );
            AbsBlindage cover = patrol.CurrentBlindage;
            // After 3 seconds the patroller is at point_03. The cover's death tick is started by
            // hand as a coroutine on the cover, and within 0.1 seconds the patroller must be in
            // Goto toward a different cover that is not null.
            Assert.Equal( "point_03", cover.name );
            cover.StartCoroutine( cover.OnTick( BlindageStateType.Die, null ) );
            Scenes.Command( "wait 0.1" );
            Assert.Equal( CombatantStateType.Goto, patrol.CurrentEnum );
            Assert.NotNull( patrol.CurrentBlindage );
            Assert.NotSame( cover, patrol.CurrentBlindage );
        }

        [Fact]
        public void AtALeftStandingCoverTheGunSwapPlaysTheStandingHideChange() {
            Open();
            // The cover that btn52 leads to is made LeftStand before the move; once the player
            // crouches there, pressing change must play stand_change_left at once.
            Scenes.Find( "player_cover_01" ).GetComponent<Blindage>().blindageInfo.animType = AbsSoldierController.AnimType.LeftStand;
            Scenes.Command( "press war_01_btn52" );
            Scenes.Command( "wait 2" );
            Assert.Equal( CombatantStateType.Crouch, Player.CurrentEnum );
            Scenes.Command( "press war_01_change_01" );
            Assert.Equal( "stand_change_left", Player.combatantAnimation.currentAnim );
        }

        [Fact]
        public void AShootingSoldierAtARightCoverFlinchesToTheRight() {
            Scenes.Open( "ShooterPlaying", "MissionInfo_01" );
            // The spawn cover is set to RightCrouch after the scene opens but before the
            // three-second wait. The soldier then aims with stand_shoot_right, and a hit from the
            // player switches it to hited_shoot_right.
            Scenes.Find( "spawn_01" ).GetComponent<Blindage>().blindageInfo.animType = AbsSoldierController.AnimType.RightCrouch;
            Scenes.Command( "wait 3" );
            AISoldierController enemy = Enemy( "AI_01_01" );
            Until( () => enemy.CurrentEnum == CombatantStateType.Aim );
            Assert.Equal( "stand_shoot_right", enemy.combatantAnimation.currentAnim );
            AbsShooterHit hit;
            InputSoldierController.GetAimHit( out hit );
            GameManager.Instance.Attack( enemy.gameObject, Player.gameObject, hit );
            Assert.Equal( "hited_shoot_right", enemy.combatantAnimation.currentAnim );
        }

        [Fact]
        public void CommandsRunTheirStartProcessAndFinishStepsInOrder() {
            // Each command's Execute must call its three overridable steps in order, once each, as
            // recorded in the shared log, which is cleared before each command.
            foreach ( ICommando command in new ICommando[] { new RecShoot(), new RecHide(), new RecFindBlindage() } ) {
                log.Clear();
                command.Execute();
                Assert.Equal( new[] { "start", "process", "finish" }, log );
            }
        }

        /// <summary>
        /// Static, so the nested recorder classes can reach it without a reference to the test
        /// instance.
        /// </summary>
        static readonly List<string> log = new List<string>();
        /// <summary>
        /// Each step records its name instead of doing its work, so only the order of the calls is
        /// tested.
        /// </summary>
        class RecShoot : Shoot {
            public override void OnStart() { log.Add( "start" ); }
            public override void OnProccess() { log.Add( "process" ); }
            public override void OnFinish() { log.Add( "finish" ); }
        }

        class RecHide : Hide {
            public override void OnStart() { log.Add( "start" ); }
            public override void OnProccess() { log.Add( "process" ); }
            public override void OnFinish() { log.Add( "finish" ); }
        }

        class RecFindBlindage : FindBlindage {
            public override void OnStart() { log.Add( "start" ); }
            public override void OnProccess() { log.Add( "process" ); }
            public override void OnFinish() { log.Add( "finish" ); }
        }

        // With the ground and the wall gone, the sight raised meets nothing.
        [Theory]
        [InlineData( "Skill_03" )]
        [InlineData( "Skill_04" )]
        public void RpgOrBomberUsedAimingAtNothingEndsAndGivesTheGunBack( string skill ) {
            // The skill goes into slot 3 before Open. Within 5 seconds of the tap, with no target
            // to hit, the player must be back in Crouch holding Weapon_01.
            GameContext.Instance.player_skill3 = skill;
            OpenTough( "MissionInfo_01" );
            Scenes.Find( "ground" ).SetActiveRecursively( false );
            Scenes.Find( "wall" ).SetActiveRecursively( false );
            Scenes.Command( "drag 0 100" );
            Scenes.Command( "tap war_01_item_bg_03" );
            Scenes.Command( "wait 5" );
            Assert.Equal( CombatantStateType.Crouch, Player.CurrentEnum );
            Assert.Equal( "Weapon_01", Player.weapon.weaponInfo.ID );
        }

        // Moving to another cover cuts the RPG's aim short.
        [Fact]
        public void AnRpgCutShortHidesItsMarkerAndGivesTheGunBack() {
            OpenTough( "MissionInfo_01" );
            // The RPG gets 1 second to aim, and then the move to the btn52 cover takes 2 seconds.
            // Its marker is the projector of GetSkill( 2 ); after a 40-pixel drag the marker must
            // stay where it was and stay hidden, and the first gun must be back in hand.
            Scenes.Command( "tap war_01_item_bg_03" );
            Scenes.Command( "wait 1" );
            Scenes.Command( "press war_01_btn52" );
            Scenes.Command( "wait 2" );
            GameObject marker = Player.GetSkill( 2 ).projector;
            Vector3 at = marker.transform.position;
            Scenes.Command( "drag 40 0" );
            Scenes.Command( "wait 0.1" );
            Assert.Equal( at, marker.transform.position );
            Assert.False( marker.activeSelf );
            Assert.Equal( "Weapon_01", Player.weapon.weaponInfo.ID );
        }
    }
}
