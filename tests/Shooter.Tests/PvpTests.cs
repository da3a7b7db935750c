/*
 * Runs the PvP screen of the main scene from end to end: entering it, the enemy list and rank
 * text, fights, the medal shop, weekly prizes and renaming. Each test starts with the local
 * server's save deleted and with ShooterServer.clock pinned to a fixed period start plus engine
 * time, so prize periods and countdowns repeat exactly. The static helpers drive the UI through
 * Scenes commands and read labels, adapters and item counts back from the object pool and
 * ShooterData. A test moves the static offset before calling Enter when it needs a different point
 * in the period.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using com.veltevia.gameserver.shooter;
using GameServer;
using Host;
using Jalrinor.Cs;
using Jalrinor.Excel;
using Jalrinor.UI;
using UnityEngine;
using Xunit;
using R = com.veltevia.gameserver.shooter.ShooterResponse.Types;

namespace Shooter.Tests {
    public class PvpTests : EngineTest {
        // A period start of the server's weekly prizes; the server's clock follows the engine's.
        const long START = 2800 * ShooterServer.WEEK;
        /// <summary>
        /// The clock lambda reads this static on every call, so changing it after construction
        /// shifts the server's time for the rest of the test.
        /// </summary>
        static long offset;

        public PvpTests() {
            // Deleting the server's save file gives each test fresh ranks, medals and enemies.
            File.Delete( Path.Combine( Application.persistentDataPath, "gameserver.json" ) );
            offset = START;
            // Engine seconds are turned into milliseconds and added to the offset.
            ShooterServer.clock = () => offset + (long)( Time.realtimeSinceStartup * 1000 );
        }

        static void Enter() {
            // Opens the main scene, taps the menu button that leads to PvP, and waits a second for
            // the screen to fill.
            Scenes.Open( "ShooterMain", null );
            Scenes.Command( "tap mainmenu_01_btn05" );
            Scenes.Command( "wait 1" );
        }

        static string State {
            get { return ShooterUIManager.Instance.currentStateName; }
        }

        static string Text( string name ) {
            return GameObjectPool.Instance.FindComponent<UILabel>( name ).text;
        }

        /// <summary>
        /// The lookup name defaults to the component's type name. The chest reward adapter has to
        /// be passed its numbered name instead.
        /// </summary>
        static T Adapter<T>( string name = null ) where T : Component {
            return GameObjectPool.Instance.FindComponent<T>( name ?? typeof( T ).Name );
        }

        /// <summary>
        /// Rows share child names, so a label is looked up by its path under one particular row.
        /// </summary>
        static string Row( GameObject view, string path ) {
            return view.transform.Find( path ).GetComponent<UILabel>().text;
        }

        /// <summary>
        /// The button sits under a specific row, so it is tapped through UIActionHandler instead of
        /// a scene command, followed by a one-second wait.
        /// </summary>
        static void Tap( GameObject view, string path ) {
            UIActionHandler.Instance.Tap( view.transform.Find( path ).gameObject );
            Scenes.Command( "wait 1" );
        }

        static int Count( string item ) {
            return ShooterData.Instance.GetItemInfo( item ).count;
        }

        [Fact]
        public void EnterPvp_ShowsPlayerAndEnemiesNearRank() {
            Enter();
            Assert.Equal( "STATE_PVP", State );
            Assert.Equal( GameContext.Instance.player_name, Text( "pvp_name" ) );
            Assert.Equal( "Lv.1", Text( "pvp_lv" ) );
            // A fresh player is unranked, and the rank text shows that as the capped #999999+.
            Assert.Equal( "#999999+", Text( "pvp_rank" ) );
            Assert.Equal( ( ShooterData.Instance.Weapon1().power + ShooterData.Instance.Weapon2().power ).ToString(), Text( "pvp_power" ) );
            Assert.Equal( "0", Text( "pvp_honor" ) );
            Assert.Equal( "100", Text( "pvp_medal" ) );
            Assert.Equal( "military_01", GameObjectPool.Instance.FindComponent<UISprite>( "pvp_military" ).spriteName );
            PvpEnemiesAdapter enemies = Adapter<PvpEnemiesAdapter>();
            Assert.Equal( 5, enemies.GetItemCount() );
            // The unranked enemy comes first, followed by enemies ranked 4 to 7, and no row
            // carries the revenge mark.
            string[] ranks = { "#999999+", "#4", "#5", "#6", "#7" };
            for ( int i = 0; i < ranks.Length; i++ ) {
                Assert.Equal( ranks[i], Row( enemies.views[i], "pvp_enemylv1" ) );
                Assert.False( enemies.views[i].transform.Find( "pvp_enemyreward1/pvp_Revenge01" ).GetComponent<UILabel>().enabled );
            }
            Assert.Equal( "Name:Moss", Row( enemies.views[0], "pvp_enemyname1" ) );
            Assert.Equal( "+30", Row( enemies.views[1], "pvp_enemyreward1/pvp_enemyreward1Text" ) );
        }

        [Fact]
        public void Fight_TapEnemy_BuildsPvpMissionAndOpensReady() {
            Enter();
            // The first fire button fights the first enemy. The playing scene's parameter must
            // then hold the PvP mission values and that enemy's info.
            Scenes.Command( "tap pvp_enemyfire1Button" );
            Assert.Equal( "STATE_READY", State );
            PlayingSceneParam param = ShooterSceneParam.GetSceneParam<PlayingSceneParam>( "ShooterPlaying" );
            Assert.Equal( 240, param.missionInfo.time );
            Assert.Equal( 3, param.missionInfo.energy_cost );
            Assert.Equal( "TaskInfo_28,TaskInfo_29,TaskInfo_30", param.missionInfo.tasks );
            Assert.StartsWith( "Terrain_", param.missionInfo.mission_scene );
            Assert.Equal( "Moss", param.enemyInfo.Name );
            Assert.Equal( "2,2,1,1", param.enemyInfo.Weapon2Levels );
            Assert.Equal( "MissionInfo_Pvp", GameContext.Instance.tmp_current_mission );
        }

        [Fact]
        public void Fight_NoPvpSceneDownloaded_StaysOnPvp_FightsOnceItsGroupIs() {
            // A downloadable group lists every PvP scene, and none of its files is here yet.
            const BindingFlags statics = BindingFlags.NonPublic | BindingFlags.Static;
            // Reads the adapter's private scene list by reflection and appends the download file
            // extension to each name.
            string[] files = Array.ConvertAll( (string[])typeof( PvpEnemiesAdapter ).GetField( "sScenes", statics ).GetValue( null ), s => s + ".unity3d" );
            ShooterData.Instance.GetDataItem<MissionGroup>( "3" ).download_urls = "http://cdn.example.com/" + string.Join( ",http://cdn.example.com/", files );
            // The adapter keeps the groups it first read for the whole process.
            FieldInfo cache = typeof( PvpEnemiesAdapter ).GetField( "missionGroups", statics );
            // Clearing the cached groups makes the adapter read the edited group on the next fire.
            cache.SetValue( null, null );
            Enter();
            // The tap runs aside, so a fire that never returns fails the test instead of hanging it.
            Task tap = Task.Run( () => Scenes.Command( "tap pvp_enemyfire1Button" ) );
            // Waits at most five seconds. ended records whether the fire returned in time, and the
            // state read right after should still be PvP.
            bool ended = tap.Wait( 5000 );
            string state = State;
            // The group downloaded: the fire opens Ready.
            foreach ( string file in files ) {
                // Writing each listed file into the persistent data path makes the group's files
                // present.
                File.WriteAllText( Path.Combine( Application.persistentDataPath, file ), "" );
            }
            // This wait has no limit, so the first tap is finished before the second one.
            tap.Wait();
            Scenes.Command( "tap pvp_enemyfire1Button" );
            string fought = State;
            // The files and the cache are restored before any check runs, so a failing assertion
            // cannot leave them behind for later tests.
            foreach ( string file in files ) {
                File.Delete( Path.Combine( Application.persistentDataPath, file ) );
            }
            cache.SetValue( null, null );
            Assert.True( ended );
            Assert.Equal( "STATE_PVP", state );
            Assert.Equal( "STATE_READY", fought );
        }

        [Fact]
        public void MedalShop_BuyWithMedals_ShowsItemAndGrantsIt() {
            Enter();
            // Opens the medal shop. Row 0 sells a fragment for 60 medals, and row 3 shows a stack
            // of three.
            Scenes.Command( "tap pvp_01_btn01" );
            Assert.Equal( "STATE_PVP_SHOP", State );
            PvpShopAdapter shop = Adapter<PvpShopAdapter>();
            Assert.Equal( "Fragment 3", Row( shop.views[0], "pvpshop_01_gunname01" ) );
            Assert.Equal( "x3", Row( shop.views[3], "pvpshop_01_gunname02" ) );
            Assert.Equal( "60", Row( shop.views[0], "pvpshop_01_nub11" ) );
            int before = Count( "Fragment3" );
            // Buying spends 60 of the starting 100 medals, leaving 40. It adds one fragment and
            // shows it on the chest reward dialog.
            Tap( shop.views[0], "pvpshop_01_btn10" );
            Assert.Equal( "STATE_CHEST_REWARD1", State );
            Assert.Equal( "Fragment 3", Row( Adapter<ChestRewardAdapter>( "ChestRewardAdapter1" ).views[0], "name" ) );
            Assert.Equal( before + 1, Count( "Fragment3" ) );
            Assert.Equal( "40", Text( "pvpshop_01_medal" ) );
            // Closing the reward dialog returns to the shop.
            Scenes.Command( "tap chestreward1_dialog_btn01" );
            Assert.Equal( "STATE_PVP_SHOP", State );
        }

        [Fact]
        public void WeeklyPrizes_CountDownThenWinnerCollects() {
            // Starts 4 seconds before the period ends. After entering, the countdown shows 1 or 2
            // seconds left, and the period closes during the later 4 s wait.
            offset = START + ShooterServer.WEEK - 4000;
            Enter();
            // A won fight reported for the player ranks them for the period.
            ShooterClientPool.server( new ShooterRequest { Type = ShooterRequest.Types.Type.PlayerContest, PublicId = GameContext.Instance.GetKvPref<string>( "pvp_public_id" ), ItemId = "p7" } );
            Scenes.Command( "tap pvp_01_btn02" );
            Assert.Equal( "STATE_PVP_PRIZE", State );
            PvpRewardAdapter prizes = Adapter<PvpRewardAdapter>();
            // Each prize tier is identified by its upper rank bound.
            Assert.Equal( new int[] { 1, 10, 100, 1000 }, prizes.Items.ConvertAll( i => i.RankMax ) );
            Assert.Equal( "Top 10", Row( prizes.views[1], "weeklyprize_01_label01/weeklyprize_01_txt02" ) );
            Assert.Equal( "30", Row( prizes.views[1], "weeklyprize_01_panelprizeinof02/weeklyprize_01_prizenub01" ) );
            Assert.Matches( "ENDS IN: .*00:00:0[12]", Text( "pvp_prize_time" ) );
            // The countdown follows the server's clock to the millisecond, not in whole seconds.
            Scenes.Command( "wait 0.8" );
            // The expected text is rebuilt from the adapter's end time and the live clock, so a
            // countdown rounded to whole seconds would not match.
            Assert.Equal( "ENDS IN: " + StringUtils.ToCountDown( prizes.endTime, ShooterServer.clock() ), Text( "pvp_prize_time" ) );
            int bucks = Count( "item01" );
            int frags = Count( "Fragment3" );
            // Waiting past the period end brings up the rewarded dialog, with the player at rank
            // 8.
            Scenes.Command( "wait 4" );
            Assert.Equal( "STATE_PVP_REWARDED", State );
            Assert.Equal( "Weekly Prize Winner\n[00ff00]Rank:  #8[-]", Text( "pvprewarded_dialog_title" ) );
            Assert.Equal( "x200", Row( Adapter<PvpRewardedAdapter>().views[0], "chestreward1_dialog_reward_count" ) );
            Scenes.Command( "tap pvprewarded_dialog_btn01" );
            Scenes.Command( "wait 1" );
            Assert.Equal( "STATE_PVP", State );
            // Collecting grants the Top 10 tier's 30 bucks and 3 fragments. The medal total of 310
            // is the starting 100 plus 10 and the 200 shown on the dialog.
            Assert.Equal( bucks + 30, Count( "item01" ) );
            Assert.Equal( frags + 3, Count( "Fragment3" ) );
            Assert.Equal( ( 100 + 10 + 200 ).ToString(), Text( "pvp_medal" ) );
            Assert.False( GameObjectPool.Instance.Find( "pvprewarded_dialogpanel" ).active );
        }

        [Fact]
        public void Rename_ChargesBucksSavesNameAndTellsServer() {
            // Gives more than the 500 bucks the rename costs.
            ShooterData.Instance.UpdateItemInfo( "Reward", "item01", 1000 );
            int bucks = Count( "item01" );
            Enter();
            Scenes.Command( "tap pvp_01_btn03" );
            Assert.Equal( "STATE_NAME_INPUT", State );
            // The read-only label is prefilled with Player and four digits and copied into the
            // editable label, while the stored name is still Player.
            Assert.Matches( "^Player[0-9]{4}$", Text( "pvp_name_txt104" ) );
            Assert.Equal( Text( "pvp_name_txt104" ), Text( "pvp_name_txt105" ) );
            Assert.Equal( "Player", GameContext.Instance.player_name );
            // Typing is done by setting the editable label's text, which the confirm button reads.
            GameObjectPool.Instance.FindComponent<UILabel>( "pvp_name_txt105" ).text = "Neo";
            Scenes.Command( "tap pvp_name_btn01" );
            Scenes.Command( "wait 1" );
            Assert.Equal( "STATE_PVP", State );
            Assert.Equal( "Neo", GameContext.Instance.player_name );
            Assert.Equal( bucks - 500, Count( "item01" ) );
            Assert.Equal( "Neo", Text( "pvp_name" ) );
        }

        [Fact]
        public void RankText_IsOneBasedAndCapped_UnrankedEnemiesFirst() {
            Enter();
            // A hand-built GetEnemies response goes straight into the client's receive handler,
            // with no server involved. The player's rank of 0 shows as #1, so ranks are displayed
            // one-based.
            ShooterResponse response = new ShooterResponse { Code = (uint)ShooterRequest.Types.Type.GetEnemies, Player = User( "me", 0, "" ), ShopItems = new R.ShopItems() };
            response.RewardInfos = new R.RewardInfos();
            // Rows come out sorted by rank, with the unranked -1 first. b at 3 shows #4, d at
            // 999999 shows #1000000, and a at 1000000 passes the cap and shows #999999+.
            response.Enemies = new R.Enemies { EnemiesList = new List<R.ShooterUser> { User( "a", 1000000, "" ), User( "b", 3, "" ), User( "c", -1, "" ), User( "d", 999999, "" ) } };
            // The player's challenger list names b, so b's row shows the revenge mark. x matches
            // no enemy.
            response.Player.Challengers = "b,x";
            ShooterClientPool.Instance.onRecv( response );
            Assert.Equal( "#1", Text( "pvp_rank" ) );
            PvpEnemiesAdapter enemies = Adapter<PvpEnemiesAdapter>();
            string[] expected = { "#999999+", "#4", "#1000000", "#999999+" };
            for ( int i = 0; i < expected.Length; i++ ) {
                Assert.Equal( expected[i], Row( enemies.views[i], "pvp_enemylv1" ) );
            }
            Assert.Equal( "Name:c", Row( enemies.views[0], "pvp_enemyname1" ) );
            Assert.True( enemies.views[1].transform.Find( "pvp_enemyreward1/pvp_Revenge01" ).GetComponent<UILabel>().enabled );
            Assert.False( enemies.views[2].transform.Find( "pvp_enemyreward1/pvp_Revenge01" ).GetComponent<UILabel>().enabled );
        }

        static R.ShooterUser User( string id, long rank, string challengers ) {
            // Every user carries the same two weapons; only the id, name, rank and challengers
            // vary.
            return new R.ShooterUser { PublicId = id, Name = id, Rank = rank, Weapon1 = "Weapon_01", Weapon2 = "Weapon_02", Challengers = challengers };
        }

        [Fact]
        public void Consume_WithoutEnoughMedals_IsRefused() {
            Enter();
            Scenes.Command( "tap pvp_01_btn01" );
            PvpShopAdapter shop = Adapter<PvpShopAdapter>();
            // Row 4 costs more than the 100 medals held. The buy is refused with a toast, and
            // neither the item nor the medals change.
            Tap( shop.views[4], "pvpshop_01_btn10" );
            Assert.Equal( "STATE_PVP_SHOP", State );
            Assert.Equal( "Medal not enough", Text( "toast_label" ) );
            Assert.Equal( 0, Count( "Weapon_05" ) );
            Assert.Equal( "100", Text( "pvpshop_01_medal" ) );
        }

        [Theory]
        [InlineData( "", "Name can not be null!" )]
        [InlineData( "ABCDEFGHIJKLMNOPQRSTU", "Limited 20 characters(only A-Z,0-9)" )]
        public void Rename_EmptyOrTooLong_IsRefusedWithToast( string name, string toast ) {
            ShooterData.Instance.UpdateItemInfo( "Reward", "item01", 1000 );
            int bucks = Count( "item01" );
            Enter();
            Scenes.Command( "tap pvp_01_btn03" );
            string before = GameContext.Instance.player_name;
            GameObjectPool.Instance.FindComponent<UILabel>( "pvp_name_txt105" ).text = name;
            Scenes.Command( "tap pvp_name_btn01" );
            Assert.Equal( toast, Text( "toast_label" ) );
            Assert.Equal( "STATE_NAME_INPUT", State );
            Assert.Equal( before, GameContext.Instance.player_name );
            Assert.Equal( bucks, Count( "item01" ) );
        }

        [Fact]
        public void Rename_WithoutBucks_OpensCash() {
            Enter();
            // No bucks are given first, so the rename cannot be paid and confirming opens the cash
            // screen instead.
            Scenes.Command( "tap pvp_01_btn03" );
            string before = GameContext.Instance.player_name;
            GameObjectPool.Instance.FindComponent<UILabel>( "pvp_name_txt105" ).text = "Neo";
            Scenes.Command( "tap pvp_name_btn01" );
            Assert.Equal( "STATE_CASH", State );
            Assert.Equal( before, GameContext.Instance.player_name );
        }

        // Fights the first enemy (Moss), ends the match with the given result and takes the result
        // screen's way back to the PvP screen.
        static void Fight( string result, string button ) {
            Enter();
            Scenes.Command( "tap pvp_enemyfire1Button" );
            Scenes.Command( "tap ready_01_start01" );
            Scenes.Command( "wait 2.5" );
            // After the 2.5 s in which the result buttons wait, the match is ended by posting the
            // game-over event directly instead of being played out.
            GameManager.Post( GameEvent.GameEventType.GameOver, result );
            Scenes.Command( "wait 1" );
            Scenes.Command( "tap " + button );
            Scenes.Command( "wait 1" );
            Assert.Equal( "STATE_PVP", State );
        }

        [Fact]
        public void QuitFight_ReadyComesBackWhole_StartAsksForEnergy() {
            Enter();
            Scenes.Command( "tap pvp_enemyfire1Button" );
            Scenes.Command( "tap ready_01_start01" );
            Scenes.Command( "wait 2.5" );
            // Quitting from pause returns to Ready. The next start then opens the energy screen.
            Scenes.Command( "tap war_01_pause_01" );
            Scenes.Command( "tap pause_01_btn03" );
            Scenes.Command( "wait 1" );
            Assert.Equal( "STATE_READY", State );
            Scenes.Command( "tap ready_01_start01" );
            Assert.Equal( "STATE_ENERGY", State );
        }

        [Fact]
        public void WonFight_ServerCreditsThePlayerAndThePanelShowsIt() {
            // A win raises honor to 20 and medals to 110, and moves the player to rank 8.
            Fight( "STATE_PVP_WIN", "pvpwin_01_btn01" );
            Assert.Equal( "20", Text( "pvp_honor" ) );
            Assert.Equal( "110", Text( "pvp_medal" ) );
            Assert.Equal( "#8", Text( "pvp_rank" ) );
        }

        [Fact]
        public void LostFight_ServerCreditsTheEnemyAndItsRowShowsIt() {
            // A loss leaves the player's honor and medals unchanged. The first enemy is credited
            // instead: its row moves to the end with a score of 20 and rank #8.
            Fight( "STATE_PVP_LOSE", "pvplose_01_btn01" );
            Assert.Equal( "0", Text( "pvp_honor" ) );
            Assert.Equal( "100", Text( "pvp_medal" ) );
            GameObject moss = Adapter<PvpEnemiesAdapter>().views[4];
            Assert.Equal( "Name:Moss", Row( moss, "pvp_enemyname1" ) );
            Assert.Equal( "Score:20", Row( moss, "pvp_enemyrank1" ) );
            Assert.Equal( "#8", Row( moss, "pvp_enemylv1" ) );
        }
    }
}
