/*
 * Plays missions of the ShooterPlaying scene until they reach the pause, win, lose, level-up and
 * PvP result states, then checks panels, labels, ad requests, logged events and saved progress.
 * The constructor clears the recorded ad requests, the logged events, the feature-view flag and
 * the local server save, and fixes the server clock. Open waits past the first 2 s so the result
 * buttons respond. KillAll and TimeOut end a match through the game's own paths, and OpenPvp sets
 * up a PvP match the same way the PvP screen does.
 */
using System;
using GameServer;
using Host;
using Jalrinor.Cs;
using Jalrinor.Excel;
using Jalrinor.UI;
using UnityEngine;
using Xunit;
using R = com.veltevia.gameserver.shooter.ShooterResponse.Types;

namespace Shooter.Tests {
    // The in-match buttons and the result screens of the ShooterPlaying scene.
    public class ResultTests : EngineTest {
        public ResultTests() {
            Adunion4Unity.Instance.requests.Clear();
            FlurryLogger.events.Clear();
            Platform.featureViewShown = false;
            System.IO.File.Delete( System.IO.Path.Combine( Application.persistentDataPath, "gameserver.json" ) );
            // The same fixed period start as the PvP tests, advanced by engine time in
            // milliseconds.
            ShooterServer.clock = () => 2800 * ShooterServer.WEEK + (long)( Time.realtimeSinceStartup * 1000 );
        }

        static string State {
            get { return ShooterUIManager.Instance.currentStateName; }
        }

        static PlayingSceneParam Param {
            get { return ShooterSceneParam.GetSceneParam<PlayingSceneParam>( "ShooterPlaying" ); }
        }

        static string Text( string name ) {
            return GameObjectPool.Instance.FindComponent<UILabel>( name ).text;
        }

        /// <summary>
        /// Visibility is read from the widget's enabled flag, not from whether the game object is
        /// active.
        /// </summary>
        static bool Shown( string name ) {
            return GameObjectPool.Instance.FindComponent<UIWidget>( name ).enabled;
        }

        static MissionInfo Mission( string id ) {
            return ShooterData.Instance.GetDataItem<MissionInfo>( id );
        }

        // Opens the mission and plays past the first 2 s, inside which the result buttons wait.
        static void Open( string mission ) {
            Scenes.Open( "ShooterPlaying", mission );
            Scenes.Command( "wait 2.5" );
        }

        // The result state is up, or the level-up dialog over it.
        static bool Posted( string result ) {
            AbsUIState state = ShooterUIManager.Instance.currentState;
            // The level-up state also counts when its LastState is the result, because it opens on
            // top of the result screen.
            return state != null && ( state.Key() == result || state is LevelupState && state.LastState.Key() == result );
        }

        // Kills every enemy as it shows through the game's damage path: its CURRENT_HP set to 0 by a
        // value operator from the player, until the result state is posted.
        static void KillAll( string result ) {
            // Checks every 0.2 s for up to 60 s of loop time, so enemies that appear later are
            // caught on later passes.
            for ( float t = 0; t < 60 && !Posted( result ); t += 0.2f ) {
                foreach ( AISoldierController enemy in Resources.FindObjectsOfTypeAll<AISoldierController>() ) {
                    // Inactive, dead and dying enemies are skipped so each one is hit only once.
                    // FindObjectsOfTypeAll also returns inactive objects.
                    if ( enemy.gameObject.activeInHierarchy && enemy.characterInfo != null && enemy.characterInfo.currentHp > 0 && enemy.CurrentEnum != CombatantStateType.Die ) {
                        // Subtracting the enemy's whole current HP brings it to exactly zero. The
                        // player's input controller is the source, so the kill goes through the
                        // same operator path as the game's damage.
                        new IntOperator( ValueDict.CURRENT_HP, -enemy.characterInfo.currentHp, global::ValueType.Value, new object[] { GameManager.Instance.inputController } ).Operate( enemy );
                    }
                }
                Scenes.Command( "wait 0.2" );
            }
            // Fails if the result never came. The extra half second lets the result screen finish
            // opening.
            Assert.True( Posted( result ) );
            Scenes.Command( "wait 0.5" );
        }

        // The mission clock runs out.
        static void TimeOut( string result ) {
            // A small amount of time is left rather than zero, so the clock runs out by itself
            // during the wait.
            GameManager.Instance.gameTimer.CurrentTime = 0.05f;
            Scenes.Command( "wait 0.3" );
            Assert.Equal( result, State );
        }

        static void Stars( int perMission, params string[] ids ) {
            foreach ( string id in ids ) {
                MissionInfo mission = Mission( id );
                // Sets each mission's finished task count and saves it. The win tests use these
                // counts as the stars that the next group needs.
                mission.finished_task_count = perMission;
                ShooterData.Instance.Update( mission );
            }
        }

        // A PvP match against the first enemy, set up as the PvP screen's fight button does.
        static void OpenPvp() {
            Scenes.Open( "ShooterMain", null );
            Scenes.Command( "tap mainmenu_01_btn05" );
            Scenes.Command( "wait 1" );
            Scenes.Command( "tap pvp_enemyfire1Button" );
            Assert.Equal( "STATE_READY", State );
            // No mission id is passed, so the match runs on the PvP scene parameter that the fire
            // button left.
            Scenes.Open( "ShooterPlaying", null );
            Scenes.Command( "wait 2.5" );
        }

        [Fact]
        public void Buttons_PauseOpensWhileTimeRemainsResumeReturnsAndAdsAreAsked() {
            Open( "MissionInfo_01" );
            Assert.Equal( "STATE_PLAYING", State );
            Scenes.Command( "tap war_01_pause_01" );
            Assert.Equal( "STATE_PAUSE", State );
            Scenes.Command( "tap pause_01_btn01" );
            Assert.Equal( "STATE_PLAYING", State );
            // With no time left, the pause button no longer opens the pause. Each tap still asks
            // for a fullscreen ad.
            GameManager.Instance.gameTimer.CurrentTime = 0;
            Scenes.Command( "tap war_01_pause_01" );
            Assert.Equal( "STATE_PLAYING", State );
            Assert.Equal( new[] { "fullscreen:27", "fullscreen:27" }, Adunion4Unity.Instance.requests );
        }

        [Fact]
        public void Buttons_QuitAsksForAVideoWhoseWatchGrants200Bucks() {
            Open( "MissionInfo_01" );
            int bucks = ShooterData.Instance.GetItemInfo( "item01" ).count;
            Scenes.Command( "tap war_01_pause_01" );
            Scenes.Command( "tap pause_01_btn03" );
            // Quitting returns to the main scene at Ready, and watching the requested video
            // credits 200 bucks.
            Assert.Equal( "ShooterMain", Application.loadedLevelName );
            Assert.Equal( "STATE_READY", State );
            Assert.Equal( new[] { "fullscreen:27", "video:42" }, Adunion4Unity.Instance.requests );
            Assert.Equal( bucks + 200, ShooterData.Instance.GetItemInfo( "item01" ).count );
        }

        [Fact]
        public void Buttons_ResultTapsWithinTwoSecondsOfAnActedOneAreDropped() {
            Scenes.Open( "ShooterPlaying", "MissionInfo_01" );
            TimeOut( "STATE_LOSE" );
            // The scene was opened without the 2.5 s wait, so this quit falls inside the first 2 s
            // and is dropped, leaving the scene loaded.
            Scenes.Command( "tap lose_01_btn02" );
            Assert.Equal( "ShooterPlaying", Application.loadedLevelName );
            Scenes.Command( "wait 2" );
            // Retry, then quit in the same frame: only the retry acts, though both ask for their ads.
            SingletonScript<Handler>.Instance.HandleDelay( _ => {
                UIActionHandler.Instance.Tap( Scenes.Find( "lose_01_btn01" ) );
                UIActionHandler.Instance.Tap( Scenes.Find( "lose_01_btn02" ) );
            }, 0.01f );
            Scenes.Command( "wait 0.2" );
            Assert.Equal( "ShooterPlaying", Application.loadedLevelName );
            Assert.Equal( "STATE_PLAYING", State );
            // The first, dropped quit had already asked for its video. After it come the retry's
            // fullscreen ad and the same-frame quit's video.
            Assert.Equal( new[] { "video:44", "fullscreen:33", "video:44" }, Adunion4Unity.Instance.requests );
        }

        [Fact]
        public void Buttons_SensitivityStepsByATenthWithinZeroAndOneOnItsBar() {
            Open( "MissionInfo_01" );
            Scenes.Command( "tap war_01_pause_01" );
            UIProgressBar bar = GameObjectPool.Instance.FindComponent<UIProgressBar>( "pause_01_progress01" );
            // One tap adds a tenth to the starting 0.5.
            Scenes.Command( "tap pause_01_add01" );
            Assert.Equal( 0.6f, GameContext.Instance.setting_controll, 4 );
            Assert.Equal( 0.6f, bar.value, 4 );
            // Six more additions would pass 1, so the value stops there. The twelve removals that
            // follow stop at 0.
            for ( int i = 0; i < 6; i++ ) {
                Scenes.Command( "tap pause_01_add01" );
            }
            Assert.Equal( 1f, bar.value );
            for ( int i = 0; i < 12; i++ ) {
                Scenes.Command( "tap pause_01_add02" );
            }
            Assert.Equal( 0f, GameContext.Instance.setting_controll );
            Assert.Equal( 0f, bar.value );
        }

        [Fact]
        public void Pause_StopsTheTickerBindsTheTasksAndStopsSoundsResumeRestores() {
            Open( "MissionInfo_01" );
            ShooterSoundManager sound = ShooterSoundManager.Instance;
            sound.PlayEffect( "fx_heart", true );
            sound.PlayEffect( "fx_uav", true );
            sound.PlayMusic( "m_startmenu2" );
            Scenes.Command( "tap war_01_pause_01" );
            // Pausing sets the ticker's time scale to zero, so the game timer must not move during
            // the one-second wait.
            Assert.Equal( 0f, ShooterGameTricker.Instance.timeScale );
            Assert.True( Scenes.Find( "pause_01panel" ).activeSelf );
            Assert.Equal( "Win the mission", Text( "pause_01_txt01" ) );
            Assert.Equal( "Fire at most 100 shots", Text( "pause_01_txt03" ) );
            Assert.False( Shown( "pause_01_star01" ) );
            // Pause stops every looping effect and the music. Resuming brings back only the music.
            Assert.Empty( sound.loopingEffects );
            Assert.Null( sound.currentMusic );
            float left = GameManager.Instance.gameTimer.CurrentTime;
            Scenes.Command( "wait 1" );
            Assert.Equal( left, GameManager.Instance.gameTimer.CurrentTime );
            Scenes.Command( "tap pause_01_close01" );
            Assert.Equal( 1f, ShooterGameTricker.Instance.timeScale );
            Assert.False( Scenes.Find( "pause_01panel" ).activeSelf );
            Assert.Equal( "m_startmenu2", sound.currentMusic );
        }

        [Fact]
        public void Pause_StopsTheFightAndTheDragTillResume() {
            Open( "MissionInfo_01" );
            Scenes.Command( "press war_01_fire_01" );
            Scenes.Command( "wait 2" );
            Scenes.Command( "tap war_01_pause_01" );
            int shots = GameContext.Instance.og_shot_count;
            Vector3 view = CameraAction.Instance.euler;
            // While paused, neither the held fire button nor a camera drag may change the shot
            // count or the view.
            Scenes.Command( "drag 100 0" );
            Scenes.Command( "wait 2" );
            Assert.Equal( shots, GameContext.Instance.og_shot_count );
            Assert.Equal( view, CameraAction.Instance.euler );
            Scenes.Command( "tap pause_01_btn01" );
            Scenes.Command( "wait 1" );
            Assert.True( GameContext.Instance.og_shot_count > shots );
        }

        [Fact]
        public void Buttons_RetryCountsTheGameAndItsGainsFromZero() {
            Open( "MissionInfo_01" );
            GameContext context = GameContext.Instance;
            // Counters that a retry must reset are set by hand before the retry button is tapped.
            context.SetKv( "og_enemy_killed", 2 );
            context.og_shot_count = 28;
            context.player_exp_tmp = 100;
            context.player_money_tmp = 200;
            Scenes.Command( "tap war_01_pause_01" );
            Scenes.Command( "tap pause_01_btn02" );
            Assert.Equal( "STATE_PLAYING", State );
            Assert.Equal( 0, context.GetKv<int>( "og_enemy_killed" ) );
            Assert.Equal( 0, context.og_shot_count );
            Assert.Equal( 0, context.player_exp_tmp );
            Assert.Equal( 0, context.player_money_tmp );
        }

        [Fact]
        public void Pause_OnALowSystemLevelTheMusicStaysOffAfterResume() {
            Open( "MissionInfo_01" );
            ShooterSoundManager.Instance.PlayMusic( "m_startmenu2" );
            // The flag is static, so it is restored in finally to keep it from carrying into later
            // tests.
            SysInfoManager.IsSysLevelHigh = false;
            try {
                Scenes.Command( "tap war_01_pause_01" );
                Scenes.Command( "tap pause_01_btn01" );
            } finally {
                SysInfoManager.IsSysLevelHigh = true;
            }
            Assert.Equal( "STATE_PLAYING", State );
            Assert.Null( ShooterSoundManager.Instance.currentMusic );
        }

        [Fact]
        public void Win_BindsTasksShowsDropsUnlocksSavesAndLogs() {
            Open( "MissionInfo_01" );
            // Marking two items as dropped makes their cards appear on the win panel.
            Param.missionInfo.item1droped = true;
            Param.missionInfo.item3droped = true;
            KillAll( "STATE_WIN" );
            Assert.True( Scenes.Find( "win_01panel" ).activeSelf );
            Assert.Equal( "Win the mission", Text( "win_01_txt01" ) );
            Assert.True( Shown( "win_01_star01" ) );
            Assert.False( Shown( "win_01_star02" ) );
            Assert.Equal( ShooterData.Instance.GetItemInfo( "item02" ).icon, GameObjectPool.Instance.FindComponent<UISprite>( "win_01_card03" ).spriteName );
            Assert.Equal( ShooterData.Instance.GetItemInfo( "Fragment1" ).icon, GameObjectPool.Instance.FindComponent<UISprite>( "win_01_card02" ).spriteName );
            Assert.Equal( "Lv.1", Text( "win_01_lv01" ) );
            Assert.True( Platform.featureViewShown );
            Assert.Equal( 2, GameContext.Instance.st_star_count );
            Assert.Single( FlurryLogger.events, e => e.name == "Level_Complete_First" );
            Restart();
            Assert.False( Mission( "MissionInfo_02" ).is_locked );
            Assert.True( Mission( "MissionInfo_01" ).isTried );
        }

        [Fact]
        public void Win_TheFirstWinIsLoggedOncePerMission() {
            Open( "MissionInfo_01" );
            KillAll( "STATE_WIN" );
            // This button asks for a fullscreen ad. Replaying the mission and winning again must
            // not log a second first completion.
            Scenes.Command( "tap win_01_btn03" );
            Assert.Equal( new[] { "fullscreen:30" }, Adunion4Unity.Instance.requests );
            Scenes.Command( "wait 2.5" );
            KillAll( "STATE_WIN" );
            Assert.Single( FlurryLogger.events, e => e.name == "Level_Complete_First" );
        }

        [Fact]
        public void Win_OnlyTheButtonsUnlockTheNextMissionDuringTheTutorial() {
            // With the tutorial flag set, the win alone leaves the next mission locked; only the
            // result button unlocks it.
            GameContext.Instance.tutorials_all = true;
            Open( "MissionInfo_01" );
            KillAll( "STATE_WIN" );
            Assert.True( Mission( "MissionInfo_02" ).is_locked );
            Scenes.Command( "tap win_01_btn02" );
            Assert.Equal( new[] { "video:43" }, Adunion4Unity.Instance.requests );
            Assert.Equal( "STATE_READY", State );
            Restart();
            Assert.False( Mission( "MissionInfo_02" ).is_locked );
        }

        [Fact]
        public void Win_ANewGroupNeedsItsStarLimitAndItsDownloadThoughQuitSkipsTheDownload() {
            // One finished task on each of the first two missions is below the next group's star
            // limit, so winning mission 3 leaves mission 4 locked.
            Stars( 1, "MissionInfo_01", "MissionInfo_02" );
            Open( "MissionInfo_03" );
            KillAll( "STATE_WIN" );
            Assert.True( Mission( "MissionInfo_04" ).is_locked );

            Stars( 3, "MissionInfo_01", "MissionInfo_02" );
            MissionGroup desert = ShooterData.Instance.GetDataItem<MissionGroup>( "2" );
            // With three each the limit is met, but the group now lists a download. The win alone
            // keeps mission 4 locked, and tapping quit unlocks it without the download.
            desert.download_urls = "http://cdn.example.com/ShooterMission04.unity3d";
            ShooterData.Instance.Update( desert );
            Open( "MissionInfo_03" );
            KillAll( "STATE_WIN" );
            Assert.True( Mission( "MissionInfo_04" ).is_locked );
            Scenes.Command( "tap win_01_btn02" );
            Assert.False( Mission( "MissionInfo_04" ).is_locked );

        }

        [Fact]
        public void Lose_TurnsStarsOffCountsAndLogsTheFailure() {
            Open( "MissionInfo_01" );
            TimeOut( "STATE_LOSE" );
            Assert.True( Scenes.Find( "lose_01panel" ).activeSelf );
            Assert.Equal( "Fire at most 100 shots", Text( "lose_01_txt03" ) );
            Assert.False( Shown( "lose_01_star01" ) || Shown( "lose_01_star02" ) || Shown( "lose_01_star03" ) );
            // A loss counts one failure and logs one Level_Failed event, and the lose panel's
            // entry tween runs.
            Assert.Equal( 1, GameContext.Instance.tmp_failed );
            Assert.Single( FlurryLogger.events, e => e.name == "Level_Failed" );
            Assert.Equal( "Lv.1", Text( "lose_01_lv01" ) );
            Assert.True( GameObjectPool.Instance.FindComponent<TweenAnchor>( "lose_01panel" ).enabled );
        }

        [Fact]
        public void Levelup_OpensOverTheResultWhichStaysAndTimeResumesClosingAsksForARating() {
            Open( "MissionInfo_01" );
            // 150 gained exp reaches level 2. The time scale is set to zero to check that the
            // level-up restores it.
            GameContext.Instance.player_exp_tmp = 150;
            ShooterGameTricker.Instance.timeScale = 0;
            GameManager.Instance.gameTimer.CurrentTime = 0;
            // With no time left, the posted game-over opens the lose result with the level-up
            // dialog over it.
            GameManager.Post( GameEvent.GameEventType.GameOver, "STATE_LOSE" );
            Scenes.Command( "wait 1" );
            Assert.Equal( "STATE_LEVELUP", State );
            Assert.True( Scenes.Find( "levelup_01panel" ).activeSelf );
            Assert.True( Scenes.Find( "lose_01panel" ).activeSelf );
            Assert.Equal( "Level 2", Text( "levelup_01_level" ) );
            Assert.Equal( 1f, ShooterGameTricker.Instance.timeScale );
            Scenes.Command( "tap levelup_01_btn01" );
            Assert.Equal( "STATE_RATE", State );
            Assert.False( Scenes.Find( "levelup_01panel" ).activeSelf );
            // The rating dialog's LastState is the lose state, so the chain leads back to the
            // result rather than to the level-up.
            Assert.Same( ShooterUIManager.Instance.Get( "STATE_LOSE" ), ShooterUIManager.Instance.currentState.LastState );
        }

        [Fact]
        public void PvpWin_ShowsTheEnemysRewardsExpandingBundlesToTheirFirstItem() {
            OpenPvp();
            // The enemy is captured before the match so its first reward can be compared.
            R.ShooterUser enemy = Param.enemyInfo;
            int gold = ShooterData.Instance.GetItemInfo( "item02" ).count;
            KillAll( "STATE_PVP_WIN" );
            Assert.Equal( "You Win!", Text( "pvpwin_01_rank" ) );
            // The first slot shows the medal sprite with the count of the enemy's first reward,
            // and the second shows 20. The third shows item02's icon with 300, and that gold is
            // granted along with two Fragment3.
            Assert.Equal( "UI/All0.medal", GameObjectPool.Instance.FindComponent<UISprite>( "pvpwin_01_star01" ).spriteName );
            Assert.Equal( enemy.Rewards.GetReward( 0 ).ItemCount.ToString(), Text( "pvpwin_01_txt01" ) );
            Assert.Equal( "20", Text( "pvpwin_01_txt02" ) );
            Assert.Equal( ShooterData.Instance.GetItemInfo( "item02" ).icon, GameObjectPool.Instance.FindComponent<UISprite>( "pvpwin_01_star03" ).spriteName );
            Assert.Equal( "300", Text( "pvpwin_01_txt03" ) );
            Assert.Equal( gold + 300, ShooterData.Instance.GetItemInfo( "item02" ).count );
            Assert.Equal( 2, ShooterData.Instance.GetItemInfo( "Fragment3" ).count );
        }

        [Fact]
        public void PvpLose_ShowsAndGrantsPlainItemsAtHalfHidingTheRest() {
            OpenPvp();
            // Replaces the enemy's second reward with a plain 5-bucks item. A loss grants half,
            // which integer division makes 2, and hides the other slots.
            Param.enemyInfo.Rewards.RewardList[1] = new R.Reward { ItemId = "item01", ItemCount = 5, ItemIcon = "UI/All0.item01" };
            int bucks = ShooterData.Instance.GetItemInfo( "item01" ).count;
            TimeOut( "STATE_PVP_LOSE" );
            Scenes.Command( "wait 0.5" );
            Assert.Equal( "You Lose!", Text( "pvplose_01_rank" ) );
            Assert.False( Shown( "pvplose_01_star01" ) || Shown( "pvplose_01_txt01" ) );
            Assert.False( Shown( "pvplose_01_star03" ) || Shown( "pvplose_01_txt03" ) );
            Assert.True( Shown( "pvplose_01_star02" ) );
            Assert.Equal( "2", Text( "pvplose_01_txt02" ) );
            Assert.Equal( bucks + 2, ShooterData.Instance.GetItemInfo( "item01" ).count );
            Assert.Equal( 0, ShooterData.Instance.GetItemInfo( "Fragment3" ).count );
        }

        [Fact]
        public void PvpLose_PlaysTheEntryTweensOfItsOwnPanel() {
            OpenPvp();
            TimeOut( "STATE_PVP_LOSE" );
            Assert.True( GameObjectPool.Instance.FindComponent<TweenAnchor>( "pvplose_01panel" ).enabled );
            Assert.True( GameObjectPool.Instance.FindComponent<TweenAlpha>( "pvplose_01panel" ).enabled );
            // Only the PvP lose panel plays its entry tweens; the plain lose panel's anchor tween
            // stays off.
            Assert.False( GameObjectPool.Instance.FindComponent<TweenAnchor>( "lose_01panel" ).enabled );
        }
    }
}
