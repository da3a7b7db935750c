/*
 * Exercises the data layer, player state and economy against a running engine. Tests call
 * ShooterData, GameContext, the timers and the daily managers directly, then assert item counts,
 * posted events and PlayerPrefs contents. Persistence is checked by changing data, calling
 * Restart() and reading it back, so a value survives only if it went through Update or
 * UpdateItemInfo. Helpers set exact balances, collect posted events in lists, and move saved timer
 * deadlines or dates backward to act as time passing while the game was closed.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Jalrinor.Achievements;
using Jalrinor.Cs;
using Jalrinor.Events;
using Jalrinor.Excel;
using UnityEngine;
using Xunit;
using DailyState = Jalrinor.Achievements.AbsDailyBonusEvent.DailyState;
using ItemInfoEvent = Jalrinor.Excel.ShooterData.ItemInfoEvent;

namespace Shooter.Tests {
    // Data, player state and economy.
    public class DataTests : EngineTest {
        /// <summary>
        /// Each getter reads Instance on every access, so no reference outlives a Restart(); tests
        /// that hold a singleton across a restart fetch it again afterwards.
        /// </summary>
        static ShooterData Data { get { return ShooterData.Instance; } }
        static GameContext Ctx { get { return GameContext.Instance; } }
        static BgTimer Timers { get { return SingletonScript<BgTimer>.Instance; } }
        static DailyChallengeManager Challenges { get { return DailyChallengeManager.Instance; } }

        static int Count( string id ) {
            return Data.GetItemInfo( id ).count;
        }

        /// <summary>
        /// Sets an exact balance by passing the difference as the change: with 1000 held, Give(
        /// "item02", 2000 ) passes +1000, and Give( id, 0 ) passes -1000.
        /// </summary>
        static void Give( string id, int count ) {
            Data.UpdateItemInfo( "Test", id, count - Count( id ) );
        }

        /// <summary>
        /// Builds the row ID from its suffix, so Mission( "02" ) looks up "MissionInfo_02".
        /// </summary>
        static MissionInfo Mission( string n ) {
            return Data.GetDataItem<MissionInfo>( "MissionInfo_" + n );
        }

        /// <summary>
        /// Joins the projected values with single spaces so an ordered result can be compared as
        /// one string; an empty sequence gives an empty string.
        /// </summary>
        static string Ids<T>( IEnumerable<T> rows, Func<T, object> f ) {
            return string.Join( " ", rows.Select( f ) );
        }

        /// <summary>
        /// Registers the list's Add as the handler for events of type T, so the returned list fills
        /// in posting order as the code under test posts.
        /// </summary>
        static List<T> Posted<T>() {
            var posted = new List<T>();
            EventManager.Instance.Register<T>( posted.Add );
            return posted;
        }

        // Moves a saved timer, as if the clock ran on while the game was closed.
        static void ShiftTimer( string session, TimeSpan by ) {
            // The saved timers text holds each session as "session|ticks"; replacing that exact
            // pair with the shifted ticks moves only this deadline. If the pair is not found,
            // Replace leaves the text unchanged. The change sits in PlayerPrefs only, so it takes
            // effect when Restart() reloads the timers.
            long ticks = Timers.GetItem( session ).time.Ticks;
            string saved = PlayerPrefs.GetString( BgTimer.KEY_TIMERS );
            PlayerPrefs.SetString( BgTimer.KEY_TIMERS, saved.Replace( session + "|" + ticks, session + "|" + ( ticks + by.Ticks ) ) );
        }

        const string BonusDate = ShooterDailyBonus.KEY_BONUS_DATE;

        /// <summary>
        /// Writes yesterday's date under the key so the next date check sees one day gone by. It
        /// always writes the same value, so two calls in a row count as one day.
        /// </summary>
        static void NextDay( string key ) {
            PlayerPrefs.SetString( key, AbsDailyBonusEvent.GetYestoday().ToString() );
        }

        /// <summary>
        /// Adds to the challenge's progress counter through its GameContext key rather than through
        /// the challenge row.
        /// </summary>
        static void Raise( DailyChallengeInfo challenge, int by ) {
            Ctx.SetKv<int>( challenge.key, v => v + by );
        }

        [Fact]
        public void Buying_ChargesPriceTimesCountAddsTheCountAndCallsBack() {
            // Skill_01 is paid in item02. Buying 50 empties a balance of 1000, and the next case
            // shows 51 cannot be afforded, so the unit price is 20: 50 × 20 = 1000. The charge is
            // posted before the grant.
            var posted = Posted<ItemInfo>();
            ItemInfo bought = null;
            Data.BuyItemInfo( "Skill_01", 50, item => bought = item );
            Assert.Equal( new[] { 0, 3 + 50 }, new[] { Count( "item02" ), Count( "Skill_01" ) } );
            Assert.Same( Data.GetItemInfo( "Skill_01" ), bought );
            Assert.Equal( "item02 Skill_01", Ids( posted, i => i.ID ) );
        }

        [Theory]
        [InlineData( "Skill_01", 51 )]
        [InlineData( "item01", 1 )]
        public void Buying_ShortOfThePriceOrWithoutOneChargesNothingAndPostsNotEnough( string id, int count ) {
            // Two failures: 51 Skill_01 cost 1020 against 1000 item02, and item01 has no cost
            // item. Either way nothing changes hands, the callback (which would fail the test)
            // never runs, and exactly one NotEnough event names the item.
            var events = Posted<ItemInfoEvent>();
            var held = Count( id );
            Data.BuyItemInfo( id, count, item => Assert.Fail( "bought" ) );
            Assert.Equal( new[] { 1000, held }, new[] { Count( "item02" ), Count( id ) } );
            var e = Assert.Single( events );
            Assert.Equal( ItemInfoEvent.Type.NotEnough + " " + id, e.type + " " + e.itemInfo.ID );
        }

        [Fact]
        public void Buying_UpdateItemInfoFormsSaveForARestartAndPostUntilUnregistered() {
            var posted = new List<ItemInfo>();
            Action<ItemInfo> onItem = posted.Add;
            // Three UpdateItemInfo forms: by ID and change, by ID with two false flags, and by
            // passing an edited row. Only the first and third post. The change made after
            // Unregister is saved but not heard.
            EventManager.Instance.Register( onItem );
            Data.UpdateItemInfo( "Reward", "Fragment1", 2 );
            Data.UpdateItemInfo( "Mission", "Fragment2", 1, false, false );
            var frag3 = Data.GetItemInfo( "Fragment3" );
            frag3.count = 4;
            Data.UpdateItemInfo( "Use", frag3 );
            EventManager.Instance.Unregister( onItem );
            Data.UpdateItemInfo( "Use", "Fragment1", -1 );
            Assert.Equal( "Fragment1 Fragment3", Ids( posted, i => i.ID ) );
            // An unknown ID throws instead of creating a row.
            Assert.Throws<ArgumentException>( () => Data.UpdateItemInfo( "Use", "no_such_item", 1 ) );
            Restart();
            // Fragment1 ends at 1 (+2 then -1) and Fragment2 at 1, so both start at 0. Fragment3
            // keeps the count set on its row.
            Assert.Equal( new[] { 1, 1, 4 }, new[] { Count( "Fragment1" ), Count( "Fragment2" ), Count( "Fragment3" ) } );
        }

        [Fact]
        public void Weapons_ListedByTypeSlotsFollowGameContextAndABoughtOneStaysOwned() {
            // GetWeaponInfos groups by type, keeping table order within each type.
            Assert.Equal( "Weapon_01 Weapon_03 Weapon_04 Weapon_06", Ids( Data.GetWeaponInfos( 1 ), w => w.ID ) );
            Assert.Equal( "Weapon_02 Weapon_05", Ids( Data.GetWeaponInfos( 2 ), w => w.ID ) );
            Ctx.player_weapon1 = "Weapon_03";
            // Weapon1() follows player_weapon1, and Weapon2() returns Weapon_02 with no setting
            // made.
            Assert.Equal( "Weapon_03 Weapon_02", Data.Weapon1().ID + " " + Data.Weapon2().ID );
            // The first weapon in the list that is not owned. Once Weapon_03 is bought and saved,
            // the next one, Weapon_04, takes its place.
            Assert.Equal( "Weapon_03", Data.GetNotOwnedWeapon().ID );
            Give( "item02", 2000 );
            Data.BuyItemInfo( "Weapon_03", 1, null );
            Restart();
            Assert.True( Data.GetWeaponInfo( "Weapon_03" ).isOwned );
            Assert.Equal( "Weapon_04", Data.GetNotOwnedWeapon().ID );
        }

        [Fact]
        public void Weapons_EarlyUnlockPaysOnceAndIsKept() {
            var m4 = Data.GetWeaponInfo( "Weapon_04" );
            var events = Posted<ItemInfoEvent>();
            var calls = new List<string>();
            // The first callback runs when the unlock is paid, the second when the weapon was
            // already unlocked.
            Action unlock = () => Data.UnlockWeaponInfo( m4, i => calls.Add( "unlocked " + i.ID ), i => calls.Add( "already " + i.ID ) );
            unlock();
            // Without funds the unlock posts one event whose item carries the cost: 30 of item01.
            Assert.Equal( "item01 30", Assert.Single( events ).itemInfo.price + " " + events[0].itemInfo.price_count );
            Assert.False( calls.Count > 0 || m4.limit_unlocked || m4.isOwned );
            Give( "item01", 35 );
            unlock();
            unlock();
            Assert.Equal( new[] { "unlocked Weapon_04", "already Weapon_04" }, calls );
            // 35 given, 30 paid once and the repeated unlock charges nothing, so 5 remain.
            Assert.Equal( 5, Count( "item01" ) );
            Restart();
            Assert.True( Data.GetWeaponInfo( "Weapon_04" ).limit_unlocked && Data.GetWeaponInfo( "Weapon_04" ).isOwned );
        }

        [Fact]
        public void Weapons_SpecialSaleSellsAtItsPriceAndItsTimersEndWithTheLastOffer() {
            var assembler = SingletonScript<WeaponAssembler>.Instance;
            var awp = Data.GetWeaponInfo( "Weapon_05" );
            // An offer creates two timers: one per weapon, with session "WEAPON_SPECIAL" plus the
            // ID, and one shared "WEAPON_SPECIAL" timer.
            var sale = assembler.AddSpecialSale( awp );
            Assert.True( awp.isSpecialSale );
            Assert.Same( sale, Timers.GetItem( "WEAPON_SPECIALWeapon_05" ) );
            Assert.NotNull( Timers.GetItem( "WEAPON_SPECIAL" ) );
            WeaponInfo got = null;
            Data.BuySpecial( awp, w => got = w );
            // With no item01 the purchase does nothing, not even calling back.
            Assert.Null( got );
            Give( "item01", 30 );
            Data.BuySpecial( awp, w => got = w );
            assembler.RemoveSpecialSale( sale );
            Assert.True( got == awp && awp.isOwned && !awp.isSpecialSale );
            // The sale price for Weapon_05 is exactly the 30 given.
            Assert.Equal( 0, Count( "item01" ) );
            // Removing the last offer clears its own timer and the shared one.
            Assert.Null( Timers.GetItem( sale.session ) ?? Timers.GetItem( "WEAPON_SPECIAL" ) );
        }

        [Fact]
        public void Weapons_SpecialSaleRunningOutWhileClosedEndsOnlyThatOffer() {
            SingletonScript<WeaponAssembler>.Instance.AddSpecialSale( Data.GetWeaponInfo( "Weapon_05" ) );
            SingletonScript<WeaponAssembler>.Instance.AddSpecialSale( Data.GetWeaponInfo( "Weapon_06" ) );
            // Moves only Weapon_05's deadline 13 hours earlier, so after the restart that offer
            // has run out while Weapon_06's has not.
            ShiftTimer( "WEAPON_SPECIALWeapon_05", TimeSpan.FromHours( -13 ) );
            Restart();
            var assembler = SingletonScript<WeaponAssembler>.Instance;
            var timers = Timers;
            // One frame lets the reloaded timers notice the expired offer.
            Engine.Step( 0.1f );
            Assert.False( Data.GetWeaponInfo( "Weapon_05" ).isSpecialSale );
            Assert.True( Data.GetWeaponInfo( "Weapon_06" ).isSpecialSale );
            // The shared timer stays while any offer remains, and goes with the last.
            Assert.NotNull( timers.GetItem( "WEAPON_SPECIAL" ) );
            assembler.RemoveSpecialSale( timers.GetItem( "WEAPON_SPECIALWeapon_06" ) );
            Assert.Null( timers.GetItem( "WEAPON_SPECIAL" ) );
        }

        [Theory]
        [InlineData( "Weapon_05", 1, 1, 1, 0, 234, true )]
        [InlineData( "Weapon_01", 4, 4, 4, 3, 250, true )]
        [InlineData( "Weapon_05", 4, 4, 4, 4, 468, false )]
        public void Weapons_PowerGrowsWithUpgradeLevelsUntilNoneIsLeft( string id, int dmg, int cri, int rld, int acc, int power, bool updatable ) {
            var w = Data.GetWeaponInfo( id );
            w.dmg_level = dmg;
            w.cri_level = cri;
            w.rld_level = rld;
            w.acc_level = acc;
            w.Init();
            Assert.Equal( power + " " + updatable, w.power + " " + w.IsUpdatable() );
            // Each stat is the list entry at its level (dmg level 4 reads the fifth
            // comma-separated value). Invariant culture keeps '.' as the decimal mark so it
            // matches the table text.
            Assert.Equal( w.dmg_list.Split( ',' )[dmg] + " " + w.rld_list.Split( ',' )[rld], w.dmg.ToString( CultureInfo.InvariantCulture ) + " " + w.rld.ToString( CultureInfo.InvariantCulture ) );
            // Weapon_05 at level 4 in every stat cannot be upgraded, and its power then equals
            // powerMax.
            Assert.True( updatable || w.powerMax == w.power );
        }

        [Fact]
        public void Weapons_NewUnlockIsAnnouncedOnceAtItsLevelAndMissionsLendTheirSupport() {
            // At the starting level no weapon is newly unlockable.
            Assert.Null( Data.GetNewUnlock() );
            Ctx.player_level = 5;
            var m4 = Data.GetNewUnlock();
            Assert.True( m4.ID == "Weapon_04" && m4.isNewUnlock );
            m4.limit_unlocked = true;
            // Once limit_unlocked is set the weapon is no longer announced, so each unlock is
            // announced at most once.
            Assert.Null( Data.GetNewUnlock() );
            Ctx.player_level = 8;
            Assert.Equal( "Weapon_06", Data.GetNewUnlock().ID );
            // Mission 02 lends Weapon_06 as a trial weapon; mission 01 lends none.
            Assert.Equal( "Weapon_06", Data.GetTriedWeaponInfo( Mission( "02" ) ).ID );
            Assert.Null( Data.GetTriedWeaponInfo( Mission( "01" ) ) );
        }

        [Fact]
        public void Missions_UnlockedNextMissionStaysUnlockedAfterARestart() {
            var next = Data.GetNextMissionInfo( "MissionInfo_01" );
            Assert.True( next.ID == "MissionInfo_02" && next.is_locked );
            next.is_locked = false;
            // Update saves the row; setting is_locked alone would be lost on Restart().
            Data.Update<MissionInfo>( next );
            Restart();
            Assert.False( Mission( "02" ).is_locked );
            // st_mission_max follows the highest unlocked mission after reload.
            Assert.Equal( 2, Ctx.st_mission_max );
        }

        [Fact]
        public void Missions_EndsOfTheListStarsLatestGroupAndDownloads() {
            // The previous mission of 06 is 05; mission 01 has none before it and returns itself;
            // the Pvp row falls back to mission 01.
            Assert.Equal( "MissionInfo_05 MissionInfo_01 MissionInfo_01", Data.GetLastMissionInfo( "MissionInfo_06" ).ID + " "
                + Data.GetLastMissionInfo( "MissionInfo_01" ).ID + " " + Data.GetLastMissionInfo( "MissionInfo_Pvp" ).ID );
            // Past the last mission, and for an unknown ID, there is no next mission.
            Assert.Null( Data.GetNextMissionInfo( "MissionInfo_06" ) ?? Data.GetNextMissionInfo( "MissionInfo_99" ) );
            Assert.Equal( 1, Data.GetLatestMissionGroup() );
            var m4 = Mission( "04" );
            m4.is_locked = false;
            m4.finished_task_count = 2;
            Mission( "01" ).finished_task_count = 3;
            // Unlocking mission 04 raises the latest group to 2. Stars add finished tasks over
            // missions: 2 + 3 = 5.
            Assert.Equal( "2 5", Data.GetLatestMissionGroup() + " " + Data.GetMissionStarCount() );
            // Group 1 ships with the game. Group 3 needs a download and counts as downloaded only
            // when its scene file exists.
            Assert.Equal( new[] { false, true, true, false }, new[] { Data.IsNeedDownload( 1 ), Data.IsDownloaded( 1 ), Data.IsNeedDownload( 3 ), Data.IsDownloaded( 3 ) } );
            var scene = Path.Combine( Application.persistentDataPath, "ShooterMission06.unity3d" );
            try {
                // An empty file is enough, since only the file's presence is checked. The finally
                // block deletes it so later tests see group 3 as not downloaded.
                File.WriteAllText( scene, "" );
                Assert.True( Data.IsDownloaded( 3 ) );
            } finally {
                File.Delete( scene );
            }
        }

        [Fact]
        public void Missions_FinishedTaskCountKeepsTheBestAndCodeBuiltMissionsFindTheirTasks() {
            var m = Mission( "01" );
            Ctx.og_win = true;
            Ctx.SetKv( "og_enemy_killed", 5 );
            Ctx.og_shot_count = 101;
            // A win, 5 kills and 101 shots finish the first two tasks only. Dropping to 100 shots
            // finishes the third, so its limit lies at 100 shots.
            m.CalcFinishedTaskCount();
            Assert.Equal( "True True False 2", Ids( m.taskInfos, t => t.isFinished ) + " " + m.finished_task_count );
            Ctx.og_shot_count = 100;
            m.CalcFinishedTaskCount();
            Ctx.og_win = false;
            // After a loss the count stays 3, because finished_task_count keeps its best value.
            m.CalcFinishedTaskCount();
            Assert.Equal( "3 3", m.finished_task_count + " " + Data.GetMissionStarCount() );
            // The flag set on the mission's task is expected not to show on the table row
            // TaskInfo_01.
            Assert.False( Data.GetDataItem<TaskInfo>( "TaskInfo_01" ).isFinished );
            var pvp = new MissionInfo();
            pvp.tasks = "TaskInfo_28,TaskInfo_29,TaskInfo_30";
            // Init resolves the comma-separated task IDs of a mission built in code, in the listed
            // order.
            pvp.Init();
            Assert.Equal( "TaskInfo_28 TaskInfo_29 TaskInfo_30", Ids( pvp.taskInfos, t => t.ID ) );
        }

        [Fact]
        public void DailyChallenges_SixFromSixGroupsSortedByGroupAndKeptAllDay() {
            var today = Challenges.GetTodayChallenges();
            // One challenge per group, groups 1 to 6, in group order.
            Assert.Equal( "1 2 3 4 5 6", Ids( today, c => c.group_id ) );
            // The chosen IDs are saved comma-joined, which is how the same set comes back after
            // Restart().
            Assert.Equal( Ids( today, c => c.id ).Replace( ' ', ',' ), PlayerPrefs.GetString( DailyChallengeManager.KEY_CHALLENGE_IDS ) );
            Restart();
            Assert.Equal( Ids( today, c => c.id ), Ids( Challenges.GetTodayChallenges(), c => c.id ) );
        }

        [Fact]
        public void DailyChallenges_CountDoneUnclaimedOnesAndKeepCountingAfterARestart() {
            var today = Challenges.GetTodayChallenges();
            Assert.False( Challenges.IsAvailable() );
            // Challenge 0 reaches its goal, 1 stops one short, and 2 reaches it but is already
            // rewarded, so only 0 counts as available.
            Raise( today[0], today[0].goal );
            Raise( today[1], today[1].goal - 1 );
            Raise( today[2], today[2].goal );
            today[2].is_rewarded = true;
            Data.Update( today[2] );
            Assert.Equal( 1, Challenges.AvailableCount() );
            Restart();
            Assert.Equal( 1, Challenges.AvailableCount() );
            // The progress of challenge 1 was saved, so one more point completes it after the
            // restart.
            Raise( Challenges.GetTodayChallenges()[1], 1 );
            Assert.True( Challenges.AvailableCount() == 2 && Challenges.IsAvailable() );
        }

        [Fact]
        public void DailyChallenges_NextDayDrawsAFreshSet() {
            Challenges.GetTodayChallenges();
            // Every row is marked done and rewarded, so a fresh draw must reset progress and
            // reward flags.
            foreach ( DailyChallengeInfo c in Data.SelectAll<DailyChallengeInfo>() ) {
                c.progress = c.goal;
                c.is_rewarded = true;
                Data.Update( c );
            }
            NextDay( DailyChallengeManager.KEY_CHALLENGE_DATE );
            Restart();
            var next = Challenges.GetTodayChallenges();
            Assert.Equal( "1 2 3 4 5 6", Ids( next, c => c.group_id ) );
            Assert.All( next, c => Assert.True( c.progress == 0 && !c.is_rewarded ) );
            // The draw stamps today's date under the date key, replacing the backdated one.
            Assert.Equal( AbsDailyBonusEvent.GetToday(), DateTime.Parse( PlayerPrefs.GetString( DailyChallengeManager.KEY_CHALLENGE_DATE ) ) );
        }

        [Fact]
        public void DailyBonus_FirstDayIsClaimedOnceAndTheNextDayOpensDayTwo() {
            var bonus = ShooterDailyBonus.Instance;
            // A fresh player can claim day 0 (state REWARDED, with IsAvailable true) while day 1
            // is UNUNLOCKED.
            Assert.Equal( new[] { DailyState.REWARDED, DailyState.UNUNLOCKED }, new[] { bonus.GetDailyState( 0 ), bonus.GetDailyState( 1 ) } );
            Assert.True( bonus.IsAvailable() );
            bonus.Reward( 0 );
            bonus.Reward( 0 );
            // Claiming day 0 twice pays 500 item02 once.
            Assert.Equal( 1000 + 500, Count( "item02" ) );
            Assert.True( bonus.GetDailyState( 0 ) == DailyState.UNREWARDED && !bonus.IsAvailable() );
            NextDay( BonusDate );
            // After a day change, day 1 becomes the claimable day.
            Assert.True( bonus.GetDailyState( 1 ) == DailyState.REWARDED && bonus.GetAvailableDay() == 1 );
        }

        [Fact]
        public void DailyBonus_UnclaimedDaysWaitOneDayAddsOnceAndAFullWeekStartsOver() {
            var bonus = ShooterDailyBonus.Instance;
            for ( int day = 0; day < 3; day++ ) {
                NextDay( BonusDate );
                // Reading a state between backdatings lets each count as its own day. NextDay
                // writes the same value each time, so without a read in between only one change
                // would register.
                bonus.GetDailyState( 0 );
            }
            bonus.Reward( 1 );
            // After three day changes, days 0 to 2 are open. Claiming day 1 leaves days 0 and 2
            // claimable and day 3 locked.
            Assert.Equal( "REWARDED UNREWARDED REWARDED UNUNLOCKED", Ids( Enumerable.Range( 0, 4 ), d => bonus.GetDailyState( d ) ) );
            // Two days stay claimable, and the earliest of them, day 0, is offered first.
            Assert.Equal( "2 0", bonus.GetAvailableDayCount() + " " + bonus.GetAvailableDay() );
            for ( int day = 3; day < 7; day++ ) {
                NextDay( BonusDate );
                bonus.GetDailyState( 0 );
            }
            for ( int day = 0; day < 7; day++ ) {
                bonus.Reward( day );
            }
            // With all seven days claimed, no day is offered (-1).
            Assert.Equal( -1, bonus.GetAvailableDay() );
            NextDay( BonusDate );
            // The next day change starts the week over at day 0.
            Assert.Equal( "REWARDED UNUNLOCKED", Ids( Enumerable.Range( 0, 2 ), d => bonus.GetDailyState( d ) ) );
        }

        [Fact]
        public void Energy_RefillTimerRunsBelowTheLimitFillEnergyTopsUpAndTheExtraSlotDoublesTheLimit() {
            var manager = SingletonScript<EnergyManager>.Instance;
            var energy = Data.GetEnergyInfo();
            // Energy starts full, 5 of a limit of 5.
            Assert.Equal( "5/5", energy.count + "/" + energy.count_limit );
            Engine.Step( 0.1f );
            // At the limit no refill timer runs.
            Assert.Null( Timers.GetItem( "ENERGY" ) );
            // The two true flags are the same ones passed as false in the item update test, where
            // that update was not posted.
            Data.UpdateItemInfo( "Use", energy, -3, true, true );
            Engine.Step( 0.1f );
            // The refill deadline is set 600 s ahead, which allows up to 10 s of test time to have
            // passed.
            Assert.InRange( ( Timers.GetItem( "ENERGY" ).time - DateTime.UtcNow ).TotalSeconds, 590, 600 );
            manager.FillEnergy();
            Assert.Equal( 5, energy.count );
            Assert.Null( Timers.GetItem( "ENERGY" ) );
            Give( "item01", 50 );
            // item01 drops from 50 to 0, so the extra slot costs 50. Its effect lives in the
            // callback, which doubles the limit and saves it.
            Data.BuyItemInfo( Data.GetExtraSlot(), 1, slot => {
                energy.count_limit *= 2;
                Data.Update( energy );
            } );
            Restart();
            // The slot, the spent item01 and the raised limit all survive the restart: 5 of 10
            // energy.
            Assert.Equal( "1 0 5/10", Data.GetExtraSlot().count + " " + Count( "item01" ) + " " + Count( "item03" ) + "/" + Data.GetEnergyInfo().count_limit );
            manager = SingletonScript<EnergyManager>.Instance;
            Engine.Step( 0.1f );
            // Full energy at the old limit is now below the new one, so the refill timer starts
            // again.
            Assert.NotNull( Timers.GetItem( "ENERGY" ) );
        }

        [Fact]
        public void Energy_EveryIntervalMissedWhileClosedRefillsOne() {
            Data.UpdateItemInfo( "Use", "item03", -4 );
            var manager = SingletonScript<EnergyManager>.Instance;
            Engine.Step( 0.1f );
            // The 10-minute deadline moves from now + 10 to now − 25. Refills fall due at −25, −15
            // and −5, so 3 are added and the next one is due in 5 minutes.
            ShiftTimer( "ENERGY", TimeSpan.FromMinutes( -35 ) );
            Restart();
            manager = SingletonScript<EnergyManager>.Instance;
            var timers = Timers;
            Engine.Step( 0.1f );
            Assert.Equal( 1 + 3, Count( "item03" ) );
            Assert.InRange( ( timers.GetItem( "ENERGY" ).time - DateTime.UtcNow ).TotalMinutes, 4.8, 5 );
        }

        [Fact]
        public void PlayerState_ListenersHearOldAndNewAndSavedValuesSurviveARestart() {
            var heard = new List<string>();
            // The handler receives the key, old value, new value and extra arguments. Only
            // player_weapon1 is watched, so the other writes are not heard.
            Ctx.RegisterKvListener<string>( "player_weapon1", ( k, o, n, m ) => heard.Add( o + ">" + n ) );
            Ctx.player_weapon1 = "Weapon_03";
            Ctx.player_level = 4;
            Ctx.player_name = "Ann";
            Ctx.setting_controll = 0.25f;
            Ctx.tutorials_start = true;
            Ctx.SetKvPref( "tutorials_pvp", true );
            Ctx.og_win = true;
            Assert.Equal( "Weapon_01>Weapon_03", Assert.Single( heard ) );
            Restart();
            // Player, setting, tutorial and SetKvPref values survive Restart(), but og_win returns
            // to false, so that key is not saved.
            Assert.Equal( new object[] { "Weapon_03", 4, "Ann", 0.25f, true, true, false },
                new object[] { Ctx.player_weapon1, Ctx.player_level, Ctx.player_name, Ctx.setting_controll, Ctx.tutorials_start, Ctx.GetKvPref<bool>( "tutorials_pvp" ), Ctx.og_win } );
        }

        [Fact]
        public void PlayerState_SetKvFormsTellListenersUntilUnregistered() {
            var heard = new List<string>();
            Action<string, int, int, object[]> onKilled = ( k, o, n, m ) => heard.Add( k + ":" + o + ">" + n );
            Ctx.RegisterKvListener( "og_enemy_killed", onKilled );
            Ctx.RegisterKvListener<string>( "tmp_event_trigger", ( k, o, n, m ) => heard.Add( k + ":" + n + "@" + m[0] ) );
            Ctx.SetKv( "og_enemy_killed", 3 );
            // Another form of SetKv applies a function to the current value: 3 becomes 4.
            Ctx.SetKv<int>( "og_enemy_killed", v => v + 1 );
            // Values after the new one arrive in the listener's last argument; the listener reads
            // the first of them.
            Ctx.SetKv<string>( "tmp_event_trigger", "TNT", "TNT", "source" );
            Ctx.UnregisterKvListener( "og_enemy_killed", onKilled );
            // Writes after unregistering still store the value but are not heard.
            Ctx.SetKv( "og_enemy_killed", 9 );
            Assert.Equal( "og_enemy_killed:0>3 og_enemy_killed:3>4 tmp_event_trigger:TNT@source", Ids( heard, h => h ) );
            Assert.Equal( 9, Ctx.GetKv<int>( "og_enemy_killed" ) );
            Ctx.player_level = 3;
            // player_hp is derived from player_level; level 3 gives 140.
            Assert.Equal( 140, Ctx.player_hp );
        }

        [Fact]
        public void Skills_LookupsRandomDrawsAndLevelRows() {
            Assert.Equal( "Grenade Support", Data.GetSkillInfo( "Skill_01" ).name );
            var bought = new SortedSet<string>();
            var extra = new SortedSet<string>();
            // Sixty draws are expected to reach every possible result. The sorted sets drop
            // repeats and order the IDs, so the string lists which skills appeared.
            for ( int i = 0; i < 60; i++ ) {
                bought.Add( Data.RandomBuySkill().ID );
                extra.Add( Data.RandomSkill().ID );
            }
            // Bought draws come only from Skill_01 to Skill_04; the other draw comes only from
            // Skill_05 and Skill_06.
            Assert.Equal( "Skill_01 Skill_02 Skill_03 Skill_04 / Skill_05 Skill_06", Ids( bought, s => s ) + " / " + Ids( extra, s => s ) );
            Assert.Equal( "random_skill item02", Data.GetRandomSkill().ID + " " + Data.GetCostItemInfo( "Skill_01" ).ID );
            Assert.Null( Data.GetCostItemInfo( "item01" ) );
            foreach ( int level in new[] { 1, 3, 12 } ) {
                Ctx.player_level = level;
                // Substring( 6 ) drops the first six characters of the ID to leave the row number.
                // Level 3 gives current row 03 and last row 02, and level 12 stops at row 10 for
                // both.
                Assert.Equal( level == 1 ? "01 01" : level == 3 ? "03 02" : "10 10", Data.GetLevelup().ID.Substring( 6 ) + " " + Data.GetLastLevelup().ID.Substring( 6 ) );
            }
        }

        [Fact]
        public void Skills_PvpBundlesExpandAndGrantOnlyWhenAsked() {
            // A count of 2 doubles each bundle entry, giving 600 and 4. Passing false only lists
            // them, so item02 stays at 1000.
            Assert.Equal( "item02:600 Fragment3:4", Ids( Data.Reward( "PVP_BOX_01", 2, false ), r => r.ItemInfo_ID + ":" + r.rewardCount ) );
            Assert.Equal( 1000, Count( "item02" ) );
            Data.Reward( "PVP_BOX_01", 1, true );
            // Granting once adds 300 and 2. The Reward_01 row still reads 300, so scaling does not
            // change the table.
            Assert.Equal( "1300 2 300", Count( "item02" ) + " " + Count( "Fragment3" ) + " " + Data.GetDataItem<RewardInfo>( "Reward_01" ).rewardCount );
            // An unknown bundle gives an empty list and grants nothing.
            Assert.Empty( Data.Reward( "PVP_NONE", 1, true ) );
        }
    }
}
