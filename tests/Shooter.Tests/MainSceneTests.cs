/*
 * Drives the menu UI and host scenes through Scenes.Open and text commands ("wait seconds", "tap
 * name", "back", "type ..."), then checks the state machine's current state name, which panels are
 * active, and flags and call lists on Platform and Adunion4Unity. The constructor clears those
 * flags, the ad request list and the guide mode before each test, since they are reached through
 * types rather than per-test objects. Timing matters: the back key works only after the first
 * second, and a state ignores commands until its show finishes, which is why many steps wait 0.3
 * or 0.5 s.
 */
using System.Linq;
using Host;
using Jalrinor.Cs;
using Jalrinor.Events;
using Jalrinor.Excel;
using Jalrinor.UI;
using UnityEngine;
using Xunit;
using ItemInfoEvent = Jalrinor.Excel.ShooterData.ItemInfoEvent;

namespace Shooter.Tests {
    // The UI framework, the start of the menus and the host's ShooterMain and ShooterLoading scenes.
    public class MainSceneTests : EngineTest {
        /// <summary>
        /// xUnit builds a new instance for each test, so this reset runs before every test.
        /// </summary>
        public MainSceneTests() {
            Platform.fullScreenSmallReady = false;
            Platform.exitAdsShown = false;
            Platform.featureViewShown = false;
            UIGuider.isGuide = 0;
            Adunion4Unity.Instance.requests.Clear();
        }

        static ShooterUIManager UI { get { return ShooterUIManager.Instance; } }

        static void Do( params string[] lines ) {
            // Commands run in the given order, each finishing before the next one starts.
            foreach ( string line in lines ) {
                Scenes.Command( line );
            }
        }

        // The main menu, with the back key on (it turns on after the first second).
        static void OpenMain() {
            Scenes.Open( "ShooterMain", null );
            Do( "wait 1" );
        }

        static bool Shown( string name ) {
            // activeInHierarchy is false when the object or any parent is inactive, so a panel
            // under a hidden parent counts as hidden.
            return GameObjectPool.Instance.Find( name ).activeInHierarchy;
        }

        static string Text( string name ) {
            return GameObjectPool.Instance.FindComponent<UILabel>( name ).text;
        }

        static void NotEnough( ItemInfo item ) {
            // Posts the NotEnough event directly, then waits half a second for the resulting
            // transition to finish.
            EventManager.Instance.Post( new ItemInfoEvent( item, ItemInfoEvent.Type.NotEnough ) );
            Do( "wait 0.5" );
        }

        /// <summary>
        /// Only ID and price are set. The price names the item that would be paid, and that item
        /// alone decides where the NotEnough handling goes.
        /// </summary>
        static ItemInfo Priced( string price ) {
            ItemInfo item = new ItemInfo();
            item.ID = "Weapon_05";
            item.price = price;
            return item;
        }

        [Fact]
        public void Start_OpensMainIgnoresEarlyBackAndQuitsFromTheQuitDialog() {
            Scenes.Open( "ShooterMain", null );
            Assert.Equal( "STATE_MAIN", UI.currentStateName );
            Assert.True( Shown( "mainmenu_01panel" ) );
            // Back within the first second is ignored.
            Do( "back" );
            Assert.Equal( "STATE_MAIN", UI.currentStateName );
            Do( "wait 1", "back" );
            Assert.Equal( "STATE_QUIT", UI.currentStateName );
            Assert.True( Shown( "quitgame_02panel" ) );
            Assert.False( Shown( "quitgame_01panel" ) );
            // With no small ad ready, the plain quit panel opens and no exit ad is shown.
            Assert.False( Platform.exitAdsShown );
            Do( "tap quitgame_02_btn01" );
            Assert.True( Engine.quit );
        }

        [Fact]
        public void Navigation_DialogsOpenOverTheMenuAndGoBackInTurn() {
            OpenMain();
            Do( "tap mainmenu_01_btn01", "wait 0.3" );
            Assert.Equal( "STATE_SETTING", UI.currentStateName );
            // Settings open as a dialog, so the main menu stays visible beneath it.
            Assert.True( Shown( "mainmenu_01panel" ) );
            Do( "tap setting_01_btn01", "wait 0.3" );
            Assert.Equal( "STATE_CREDIT", UI.currentStateName );
            // The credit dialog replaces the settings panel, and back restores it.
            Assert.False( Shown( "setting_01panel" ) );
            Do( "back" );
            Assert.Equal( "STATE_SETTING", UI.currentStateName );
            Assert.True( Shown( "setting_01panel" ) );
            Assert.False( Shown( "credit_dialogpanel" ) );
            Do( "tap setting_01_btn02" );
            Assert.Equal( "STATE_MAIN", UI.currentStateName );
            Assert.False( Shown( "setting_01panel" ) );
            Assert.True( Shown( "mainmenu_01panel" ) );
            Do( "tap mainmenu_01_btn02" );
            Assert.Equal( "STATE_SHOP", UI.currentStateName );
            // The shop replaces the main menu instead of opening over it.
            Assert.False( Shown( "mainmenu_01panel" ) );
            Do( "back" );
            Assert.Equal( "STATE_MAIN", UI.currentStateName );
            Assert.True( Shown( "mainmenu_01panel" ) );
            Assert.False( Shown( "special_01panel" ) );
        }

        [Fact]
        public void Taps_ReachRenameCloseNameQuitAndShowAd() {
            OpenMain();
            // The item01 top-up goes through the "Test" source, as the data tests do.
            ShooterData.Instance.UpdateItemInfo( "Test", "item01", 500 );
            UI.Next( "STATE_NAME_INPUT" );
            Do( "type pvp_name_txt105", "tap pvp_name_btn01" );
            // Confirming with no name shows a toast and keeps the dialog open; the second button
            // leaves without renaming.
            Assert.Equal( "Name can not be null!", Text( "toast_label" ) );
            Do( "tap pvp_name_btn02" );
            Assert.Equal( "STATE_MAIN", UI.currentStateName );
            Do( "tap mainmenu_01_btn02" );
            Assert.Equal( "STATE_SHOP", UI.currentStateName );
            // Opening the shop requests fullscreen ad slot 12.
            Assert.Equal( new[] { "fullscreen:12" }, Adunion4Unity.Instance.requests );
            Do( "back", "tap mainmenu_01_back01" );
            Assert.Equal( "STATE_QUIT", UI.currentStateName );
            Do( "tap quitgame_02_btn01" );
            Assert.True( Engine.quit );
        }

        [Fact]
        public void NotEnough_ItemPricedInBucksOpensCash() {
            OpenMain();
            NotEnough( Priced( "item01" ) );
            // A missing item01 leads to STATE_CASH, whose view uses the shop panel.
            Assert.Equal( "STATE_CASH", UI.currentStateName );
            Assert.True( Shown( "shop_01panel" ) );
        }

        [Fact]
        public void LoadingTips_ShowsATipAndChangesItAfterFiveToTenSeconds() {
            Scenes.Open( "ShooterLoading", null );
            string[] tips = GameObjectPool.Instance.FindComponent<LoadingTips>( "tips" ).tips;
            string first = Text( "label" );
            Assert.Contains( first, tips );
            // At 4.8 s the tip has not changed yet, so no change happens before five seconds.
            Do( "wait 4.8" );
            Assert.Equal( first, Text( "label" ) );
            int changes = 0;
            string last = first;
            for ( int i = 0; i < 60; i++ ) {
                Do( "wait 1" );
                if ( Text( "label" ) != last ) {
                    changes++;
                    last = Text( "label" );
                    Assert.Contains( last, tips );
                }
            }
            // Over the next 60 s, changes every 10 s give about 6 and every 5 s about 12. Each new
            // label must again be one of the tips.
            Assert.InRange( changes, 5, 12 );
        }

        [Fact]
        public void Start_OpensOnTheStateTheSceneParamNames() {
            // The parameter is read when the scene opens, so it must be set before OpenMain.
            ShooterSceneParam.GetSceneParam<MainSceneParam>( "ShooterMain" ).uiStateName = "STATE_LEVEL";
            OpenMain();
            Assert.Equal( "STATE_LEVEL", UI.currentStateName );
            Assert.False( Shown( "mainmenu_01panel" ) );
            Do( "back" );
            // Back from the state the scene opened on still leads to the main menu.
            Assert.Equal( "STATE_MAIN", UI.currentStateName );
        }

        [Fact]
        public void Quit_ShowsTheAdPanelAndExitAdWhenTheSmallAdIsReady_AndHidesItOnBack() {
            Platform.fullScreenSmallReady = true;
            OpenMain();
            Do( "back" );
            Assert.True( Shown( "quitgame_01panel" ) );
            Assert.False( Shown( "quitgame_02panel" ) );
            // A ready small ad switches to the ad quit panel and shows the exit ad. Cancelling
            // hides both and does not quit.
            Assert.True( Platform.exitAdsShown );
            Do( "tap quitgame_01_btn02" );
            Assert.Equal( "STATE_MAIN", UI.currentStateName );
            Assert.False( Shown( "quitgame_01panel" ) );
            Assert.False( Platform.exitAdsShown );
            Assert.False( Engine.quit );
        }

        [Fact]
        public void LastState_ShopPvpReadyFallBack_PlayingAndPausePair_LoseHasNone() {
            OpenMain();
            foreach ( string key in new[] { "STATE_SHOP", "STATE_PVP", "STATE_READY" } ) {
                // Clearing LastState shows each state's default: main for shop and PVP, the level
                // screen for ready.
                UI.Get( key ).LastState = null;
            }
            Assert.Same( UI.Get( "STATE_MAIN" ), UI.Get( "STATE_SHOP" ).LastState );
            Assert.Same( UI.Get( "STATE_MAIN" ), UI.Get( "STATE_PVP" ).LastState );
            Assert.Same( UI.Get( "STATE_LEVEL" ), UI.Get( "STATE_READY" ).LastState );
            UI.Get( "STATE_SHOP" ).LastState = UI.Get( "STATE_WEAPON" );
            // An explicit value replaces the default.
            Assert.Same( UI.Get( "STATE_WEAPON" ), UI.Get( "STATE_SHOP" ).LastState );
            Assert.Same( UI.Get( "STATE_PAUSE" ), UI.Get( "STATE_PLAYING" ).LastState );
            // Playing and pause point to each other, and the lose state has no back target.
            Assert.Same( UI.Get( "STATE_PLAYING" ), UI.Get( "STATE_PAUSE" ).LastState );
            Assert.Null( UI.Get( "STATE_LOSE" ).LastState );
        }

        [Fact]
        public void UnavailableState_TakesNoTransitionUntilItsShowEnds() {
            OpenMain();
            Do( "tap mainmenu_01_btn01" );
            // Without waiting, back and the credit tap arrive while settings are still showing and
            // are both dropped.
            Do( "back", "tap setting_01_btn01" );
            Assert.Equal( "STATE_SETTING", UI.currentStateName );
            // After 0.3 s the show has ended and back closes the settings.
            Do( "wait 0.3", "back" );
            Assert.Equal( "STATE_MAIN", UI.currentStateName );
        }

        [Fact]
        public void FeatureView_ShownOverAScreenNotOverADialog_HiddenWhenBackOnTheScreen() {
            OpenMain();
            Do( "tap mainmenu_01_btn01", "wait 0.3" );
            // Opening settings over the main menu shows the feature view.
            Assert.True( Platform.featureViewShown );
            Platform.calls.Clear();
            Do( "tap setting_01_btn01", "wait 0.3", "back" );
            // The credit dialog, and going back from it, do not show the feature view again.
            Assert.DoesNotContain( "featureview:show:1", Platform.calls );
            Assert.True( Platform.featureViewShown );
            Do( "back" );
            // Back to the main menu hides it.
            Assert.False( Platform.featureViewShown );
        }

        [Theory]
        [InlineData( "STATE_TIPS", "TipsDialog", "tips_dialogpanel" )]
        [InlineData( "STATE_UNLOCK", "UnlockDialog", "unlock_dialogpanel" )]
        [InlineData( "STATE_NEEDUPGRADE", "NeedUpgradeDialog", "needupgrade_dialogpanel" )]
        [InlineData( "STATE_LOSE_GUIDE", "LoseGuideDialog", "loseguide_dialogpanel" )]
        [InlineData( "STATE_LOSE_GUIDE1", "LoseGuide1Dialog", "loseguide1_dialogpanel" )]
        public void StoredMessage_ShownAgainWhenTheDialogComesBack( string key, string dialog, string panel ) {
            OpenMain();
            int oks = 0;
            // The message holds a title, text, button label and a callback that counts OK presses.
            UI.Next( key, new TipsDialog.Message( "", "Stored", "the stored text", "OK", () => oks++ ) );
            Do( "wait 0.5" );
            // Rate's OK returns to the previous state. Here the rate dialog is closed with back
            // instead, which also returns to the dialog under test.
            UI.Next( "STATE_RATE", new TipsDialog.Message( "", "Rate", "", "OK", () => UI.Last() ) );
            Do( "wait 0.5" );
            // While the rate dialog is open, the stored dialog's panel is hidden.
            Assert.False( Shown( panel ) );
            Do( "back" );
            Assert.Equal( key, UI.currentStateName );
            Assert.True( Shown( panel ) );
            TipsDialog tips = GameObjectPool.Instance.FindComponent<TipsDialog>( dialog );
            Assert.Equal( "Stored", tips.title.text );
            Assert.Equal( "the stored text", tips.text.text );
            Do( "tap " + tips.ok.name );
            // The callback stored with the message runs once when OK is tapped.
            Assert.Equal( 1, oks );
        }

        [Fact]
        public void ShowAd_AsksTheSlotOfListedButtonsOnly_AndNoneDuringAGuide() {
            OpenMain();
            UIGuider.isGuide = 1;
            Do( "tap mainmenu_01_btn02", "back" );
            // While a guide runs, opening the shop requests no ad.
            Assert.Empty( Adunion4Unity.Instance.requests );
            UIGuider.isGuide = 0;
            Do( "tap mainmenu_01_btn01", "wait 0.3", "back", "tap mainmenu_01_btn03" );
            // Opening settings requests nothing, so the only request, slot 14, comes from tapping
            // mainmenu_01_btn03.
            Assert.Equal( new[] { "fullscreen:14" }, Adunion4Unity.Instance.requests );
        }

        [Fact]
        public void NotEnough_GoldSlyderToastAndPartFragmentByPrice() {
            OpenMain();
            // Each price item leads somewhere different: item02 to STATE_GOLD, Fragment2 to
            // STATE_SLYDER, Fragment5 to a toast with no state change.
            NotEnough( Priced( "item02" ) );
            Assert.Equal( "STATE_GOLD", UI.currentStateName );
            Do( "back" );
            NotEnough( Priced( "Fragment2" ) );
            Assert.Equal( "STATE_SLYDER", UI.currentStateName );
            Do( "back" );
            NotEnough( Priced( "Fragment5" ) );
            Assert.Equal( "STATE_MAIN", UI.currentStateName );
            Assert.Equal( "More details in PVP Shop", Text( "toast_label" ) );
            // The real part_frag01 row opens STATE_PARTFRAG, and back from it lands on STATE_GOLD
            // rather than the main menu.
            NotEnough( ShooterData.Instance.GetItemInfo( "part_frag01" ) );
            Assert.Equal( "STATE_PARTFRAG", UI.currentStateName );
            Do( "back" );
            Assert.Equal( "STATE_GOLD", UI.currentStateName );
        }

        // A cloned row gets no click listener from the template row.
        [Fact]
        public void DailyReward_ALockedDayRowClaimsNothing() {
            OpenMain();
            int coins = ShooterData.Instance.GetItemInfo( "item02" ).count;
            // The path dailyreward_01_day2/dailyreward_01_btn01 names the button inside the day 2
            // row.
            Do( "tap mainmenu_01_daily01", "wait 0.5", "tap dailyreward_01_day2/dailyreward_01_btn01" );
            // The item02 balance is unchanged, so the tap paid nothing.
            Assert.Equal( coins, ShooterData.Instance.GetItemInfo( "item02" ).count );
        }

        // The scene's teammate has no pool to go back to; the error is logged and the mission runs on.
        [Fact]
        public void ExceptionInACoroutine_IsLoggedAndTheFramesGoOn() {
            // A very large player hp keeps the mission running for the six seconds checked.
            GameContext.Instance.player_hp = 100000;
            Scenes.Open( "ShooterPlaying", "MissionInfo_02" );
            TeammateSoldierController mate = Scenes.Find( "teammate" ).GetComponent<TeammateSoldierController>();
            // Lowers the teammate's CURRENT_HP by its full value, bringing it to zero.
            new IntOperator( ValueDict.CURRENT_HP, -mate.characterInfo.currentHp, global::ValueType.Value, new object[0] ).Operate( mate );
            float clock = GameManager.Instance.gameTimer.CurrentTime;
            Do( "wait 6" );
            // The game timer counts down. Dropping by 5.5 to 6.5 s over a 6 s wait shows frames
            // kept running after the error.
            Assert.InRange( GameManager.Instance.gameTimer.CurrentTime, clock - 6.5f, clock - 5.5f );
        }

        // NGUI sends nothing to a hidden button.
        [Fact]
        public void Tap_OnAHiddenButtonIsRefused() {
            OpenMain();
            // energy_01_back01 is not shown on the main menu, so the tap is ignored and the state
            // stays STATE_MAIN.
            Do( "tap energy_01_back01" );
            Assert.Equal( "STATE_MAIN", UI.currentStateName );
        }

        // The mission loads after every handler of the tap ran.
        [Fact]
        public void ReadyStart_AsksItsAdSlotThenLoadsTheMission() {
            OpenMain();
            Do( "tap mainmenu_01_mission01", "wait 0.5", "tap level_01_mission", "wait 0.5" );
            // Requests from the taps on the way to the ready screen are cleared, so only the start
            // button's request is left.
            Adunion4Unity.Instance.requests.Clear();
            Do( "tap ready_01_start01" );
            Assert.Equal( "ShooterPlaying", Application.loadedLevelName );
            // The loaded level is already ShooterPlaying when the tap returns, and slot 26 was
            // requested on the way.
            Assert.Equal( new[] { "fullscreen:26" }, Adunion4Unity.Instance.requests );
        }
    }
}
