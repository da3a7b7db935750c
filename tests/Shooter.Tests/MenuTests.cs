/*
 * Tests that drive the ShooterMain menu screens the way a player would and check the results: UI
 * state names, label texts, item counts and GameContext fields. Each test opens the main scene, or
 * its shop or ready state, and then sends scene commands ("tap name", "wait seconds") or direct
 * taps. It waits after each one so that transitions and timers settle before the asserts. The
 * constructor puts shared static state back to a known start, because the scene params, context
 * and platform call log are static and would otherwise carry over from one test to the next.
 * Helpers resolve objects by a "root/child" path, read their labels and visibility, and read or
 * change item counts.
 */
using System;
using System.Linq;
using Host;
using Jalrinor.Cs;
using Jalrinor.Excel;
using Jalrinor.UI;
using UnityEngine;
using Xunit;

namespace Shooter.Tests {
    // The menu screens of ShooterMain.
    public class MenuTests : EngineTest {
        /// <summary>
        /// xUnit builds a new instance for every test, so these resets run before each one. A test
        /// that sets the low system level, a ready state or a mission does not leak into the next
        /// test. Clearing Platform.calls lets the Contains checks see only the billing calls made
        /// by the current test.
        /// </summary>
        public MenuTests() {
            SysInfoManager.IsSysLevelHigh = true;
            UIGuider.isGuide = 0;
            Platform.calls.Clear();
            // OpenReady changes this param's uiStateName to STATE_READY, so it is put back to
            // STATE_MAIN here. Empty messages means the main scene opens with nothing queued.
            MainSceneParam main = ShooterSceneParam.GetSceneParam<MainSceneParam>( "ShooterMain" );
            main.uiStateName = "STATE_MAIN";
            main.messages = new object[0];
            Playing.missionInfo = null;
        }

        /// <summary>
        /// These are re-read on every access rather than cached, so each one reflects the instance
        /// that is live after a scene reopen or a Restart.
        /// </summary>
        static ShooterUIManager UI { get { return ShooterUIManager.Instance; } }
        static GameContext Context { get { return GameContext.Instance; } }
        static PlayingSceneParam Playing { get { return ShooterSceneParam.GetSceneParam<PlayingSceneParam>( "ShooterPlaying" ); } }

        /// <summary>
        /// Runs each line as one scene command, in order. A "wait" between a tap and an assert
        /// gives the screen change time to finish.
        /// </summary>
        static void Do( params string[] lines ) {
            foreach ( string line in lines ) {
                Scenes.Command( line );
            }
        }

        /// <summary>
        /// Opens the scene with a null param, so it takes its state from MainSceneParam. Calling it
        /// again reopens the scene, which is how tests check behaviour on a fresh entry.
        /// </summary>
        static void OpenMain() {
            Scenes.Open( "ShooterMain", null );
            Do( "wait 1" );
        }

        // A tap on an object named by its path under a named object (rows repeat their children's names).
        static void TapAt( string path ) {
            // Taps the resolved object directly rather than with a "tap" command, so the path can
            // pick one of several objects that share a name. The half-second wait matches the
            // waits used after command taps.
            UIActionHandler.Instance.Tap( At( path ) );
            Do( "wait 0.5" );
        }

        /// <summary>
        /// Splits at the first slash only. The head is looked up by name in the pool, and the tail,
        /// which may hold more slashes, goes to transform.Find. For example,
        /// "ShopAssualtAdapter/assault3/special/weapon_item_buy_btn" finds "ShopAssualtAdapter" and
        /// then the child path "assault3/special/weapon_item_buy_btn". A path with no slash returns
        /// the pooled object itself.
        /// </summary>
        static GameObject At( string path ) {
            int slash = path.IndexOf( '/' );
            GameObject root = GameObjectPool.Instance.Find( slash < 0 ? path : path.Substring( 0, slash ) );
            return slash < 0 ? root : root.transform.Find( path.Substring( slash + 1 ) ).gameObject;
        }

        /// <summary>
        /// The object must carry a UILabel. Comparisons are made on the raw text, including any
        /// colour markup.
        /// </summary>
        static string Text( string path ) {
            return At( path ).GetComponent<UILabel>().text;
        }

        /// <summary>
        /// Uses activeInHierarchy, so a part counts as shown only if it and all of its parents are
        /// active.
        /// </summary>
        static bool Shown( string path ) {
            return At( path ).activeInHierarchy;
        }

        static int Count( string id ) {
            return ShooterData.Instance.GetItemInfo( id ).count;
        }

        /// <summary>
        /// Adds delta to the item under the "Reward" source. A negative delta takes items away,
        /// which the energy tests use to start below the limit.
        /// </summary>
        static void Give( string id, int delta ) {
            ShooterData.Instance.UpdateItemInfo( "Reward", id, delta );
        }

        /// <summary>
        /// Single throws unless exactly one of the four parts is shown. Every call therefore also
        /// asserts that a shop row never shows two parts at once, or none.
        /// </summary>
        static string RowPart( string row ) {
            return new[] { "special", "unlock", "buy", "upgrade" }.Single( p => Shown( row + "/" + p ) );
        }

        static void OpenShop() {
            OpenMain();
            // mainmenu_01_btn02 is the main-menu button that leads to STATE_SHOP, as the first
            // shop test asserts.
            Do( "tap mainmenu_01_btn02", "wait 0.5" );
        }

        [Fact]
        public void Shop_ListsEvenIndexedFirstAndEachRowShowsOnePart() {
            OpenShop();
            Assert.Equal( "STATE_SHOP", UI.currentStateName );
            // Rows repeat the same child names and differ only by a numeric suffix, so each row is
            // addressed through its adapter by path.
            string[] rows = { "assault", "assault1", "assault2", "assault3" };
            Assert.Equal( new[] { "MP5", "M4A1", "AK47", "SCAR" }, rows.Select( r => Text( "ShopAssualtAdapter/" + r + "/weapon_item_gun_name" ) ) );
            Assert.Equal( new[] { "upgrade", "unlock", "buy", "unlock" }, rows.Select( r => RowPart( "ShopAssualtAdapter/" + r ) ) );
            Assert.True( Shown( "special_01_scroll03" ) );
            // Switching tabs hides scroll03, and the chest tab shows scroll02. This is the same
            // panel the low-system-level test expects the shop to open on.
            Do( "tap special_01_btnsniper", "wait 0.5" );
            Assert.Equal( new[] { "M24", "AWP" }, new[] { "sniper", "sniper1" }.Select( r => Text( "ShopSniperAdapter/" + r + "/weapon_item_gun_name" ) ) );
            Assert.False( Shown( "special_01_scroll03" ) );
            Do( "tap special_01_btnchest" );
            Assert.True( Shown( "special_01_scroll02" ) );
            Assert.Equal( "Part Fragment 1", Text( "ChestAdapter/chest/name" ) );
            Do( "tap special_01_btnshop" );
            Assert.Equal( "60", Text( "ShopAdapter/package/buy/price" ) );
        }

        [Fact]
        public void Shop_RowPriority_SpecialThenUnlockThenBuyThenUpgrade() {
            OpenShop();
            WeaponInfo scar = ShooterData.Instance.GetWeaponInfo( "Weapon_06" );
            // Puts SCAR on special sale by handing the adapter the item made by AddSpecialSale.
            // After the wait, its row must show the special part in place of the unlock part it
            // showed in the first test.
            GameObjectPool.Instance.FindComponent<SpecialSaleAdapter>( "SpecialSaleAdapter" ).item = SingletonScript<WeaponAssembler>.Instance.AddSpecialSale( scar );
            Do( "wait 0.5" );
            Assert.Equal( "special", RowPart( "ShopAssualtAdapter/assault3" ) );
            // Only the hour and minute are checked, because the seconds have already ticked down
            // from the sale's start by the time the label is read.
            Assert.StartsWith( "11:59:", Text( "ShopAssualtAdapter/assault3/special/mainmenu_01_shoptime01/mainmenu_01_time01" ) );
            Assert.Equal( "60", Text( "ShopAssualtAdapter/assault3/special/weapon_item_buy_btn/weapon_item_new_price_label" ) );

            // Raising the level and calling Reset turns assault1 from unlock into buy. This shows
            // a row's part is recomputed from the player's level when the adapter resets.
            Context.player_level = 5;
            GameObjectPool.Instance.FindComponent<ShopWeaponAdapter>( "ShopAssualtAdapter" ).Reset();
            Assert.Equal( "buy", RowPart( "ShopAssualtAdapter/assault1" ) );

            // The expected 60 is the balance after the 60 sale price is paid out of the starting
            // balance plus the 100 given. Buying also equips SCAR, clears the sale and removes its
            // background timer, and the row drops to upgrade with its equipped button showing.
            Give( "item01", 100 );
            TapAt( "ShopAssualtAdapter/assault3/special/weapon_item_buy_btn" );
            Assert.Equal( 60, Count( "item01" ) );
            Assert.True( scar.isOwned );
            Assert.False( scar.isSpecialSale );
            Assert.Equal( "Weapon_06", Context.player_weapon1 );
            Assert.Null( SingletonScript<BgTimer>.Instance.GetItem( "WEAPON_SPECIAL" ) );
            Assert.Equal( "upgrade", RowPart( "ShopAssualtAdapter/assault3" ) );
            Assert.True( Shown( "ShopAssualtAdapter/assault3/upgrade/weapon_item_equiped_btn" ) );
        }

        [Fact]
        public void Shop_BuyChargesAndEquipsIntoTheSlotOfItsType_EquipMovesTheMark() {
            OpenShop();
            // A balance of 4000 after giving 5000 means the purchase cost 1000 over the starting
            // coins. After it, AK47 (Weapon_03) is in slot 1 and Weapon_02 is in slot 2.
            Give( "item02", 5000 );
            TapAt( "ShopAssualtAdapter/assault2/buy/weapon_item_buy_btn" );
            Assert.Equal( 4000, Count( "item02" ) );
            Assert.Equal( "Weapon_03", Context.player_weapon1 );
            Assert.Equal( "Weapon_02", Context.player_weapon2 );
            Assert.Equal( "upgrade", RowPart( "ShopAssualtAdapter/assault2" ) );
            Assert.True( Shown( "ShopAssualtAdapter/assault2/upgrade/weapon_item_equiped_btn" ) );
            Assert.True( Shown( "ShopAssualtAdapter/assault/upgrade/weapon_item_equip_btn" ) );

            // Equipping MP5 replaces slot 1 and moves the equipped mark to its row.
            TapAt( "ShopAssualtAdapter/assault/upgrade/weapon_item_equip_btn" );
            Assert.Equal( "Weapon_01", Context.player_weapon1 );
            Assert.True( Shown( "ShopAssualtAdapter/assault/upgrade/weapon_item_equiped_btn" ) );

            Do( "tap special_01_btnsniper", "wait 0.5" );
            // The coins cannot cover AWP here, so the tap opens STATE_CASH and Weapon_05 stays
            // unowned.
            TapAt( "ShopSniperAdapter/sniper1/buy/weapon_item_buy_btn" );
            Assert.Equal( "STATE_CASH", UI.currentStateName );
            Assert.False( ShooterData.Instance.GetWeaponInfo( "Weapon_05" ).isOwned );
        }

        [Fact]
        public void Shop_EarlyUnlockOpensItsDialogAndUnlocksForItsPrice() {
            OpenShop();
            Give( "item01", 20 );
            // The unlock row opens a confirm dialog instead of buying at once. Confirming returns
            // to the shop, takes the unlock price out of the 20 given, owns Weapon_04 and equips
            // it to slot 1.
            TapAt( "ShopAssualtAdapter/assault1/unlock/weapon_item_buy_btn" );
            Assert.Equal( "STATE_UNLOCK", UI.currentStateName );
            Assert.Equal( "EARLY UNLOCK", Text( "unlock_dialog_title" ) );
            TapAt( "unlock_dialog_btn01" );
            Assert.Equal( "STATE_SHOP", UI.currentStateName );
            Assert.Equal( 10, Count( "item01" ) );
            Assert.True( ShooterData.Instance.GetWeaponInfo( "Weapon_04" ).isOwned );
            Assert.Equal( "Weapon_04", Context.player_weapon1 );
        }

        [Fact]
        public void Shop_UpgradeOpensTheWeaponScreenWhichKeepsItsWeaponOnReturn() {
            OpenShop();
            TapAt( "ShopAssualtAdapter/assault/upgrade/weapon_item_upgrade_btn" );
            Assert.Equal( "STATE_WEAPON", UI.currentStateName );
            Assert.Equal( "MP5", Text( "weapon_01_name" ) );
            // The label reads in the form "current->next", shown here for MP5's power.
            Assert.Equal( "100->260", Text( "weapon_01_power" ) );
            // Jumping to STATE_GOLD and then pressing its back button must come back to the weapon
            // screen with the same weapon still selected, not back to the shop.
            UI.Next( "STATE_GOLD" );
            Do( "wait 0.5" );
            Do( "tap shop_01_back01", "wait 0.5" );
            Assert.Equal( "STATE_WEAPON", UI.currentStateName );
            Assert.Equal( "MP5", Text( "weapon_01_name" ) );
            Do( "tap weapon_01_back01", "wait 0.5" );
            Assert.Equal( "STATE_SHOP", UI.currentStateName );
        }

        [Fact]
        public void Shop_LowSystemLevelOpensOnChestsAndLeavesWeaponTabsUnfilled() {
            // IsSysLevelHigh is static, and the constructor only sets it at the start of a test.
            // The finally block restores it even if an assert fails, so no later code runs with
            // the low level.
            SysInfoManager.IsSysLevelHigh = false;
            try {
                OpenShop();
                Assert.True( Shown( "special_01_scroll02" ) );
                Assert.False( Shown( "special_01_scroll01" ) );
                // At the low level the assault adapter has no items at all, so its rows are left
                // unfilled.
                Assert.Equal( 0, GameObjectPool.Instance.FindComponent<ShopWeaponAdapter>( "ShopAssualtAdapter" ).GetItemCount() );
            } finally {
                SysInfoManager.IsSysLevelHigh = true;
            }
        }

        [Fact]
        public void CashAndGold_ListPacksAskBillingAndKeyTheVideoButton() {
            OpenMain();
            Do( "tap mainmenu_01_gold01", "wait 0.5" );
            Assert.Equal( "STATE_GOLD", UI.currentStateName );
            Assert.Equal( "Golds", Text( "shop_01_title" ) );
            // shop_01_item1's labels hold the price string and the pack amount.
            Assert.Equal( "$ 4.99", Text( "shop_01_item1/shop_01_nub11" ) );
            Assert.Equal( "5500", Text( "shop_01_item1/shop_01_nub12" ) );
            // The shared video button takes its key from the open screen: "coins" on the gold
            // screen and "bucks" on the cash screen.
            Assert.Equal( "coins", GameObjectPool.Instance.FindComponent<UIVideoAdapter>( "shop_video_btn" ).key );
            // The tap asks billing, which shows up as a "purchase:7" entry in Platform.calls. The
            // coin count must still read 1000, the same figure the support-offer test starts from.
            TapAt( "shop_01_item1/shop_01_btn10" );
            Assert.Contains( "purchase:7", Platform.calls );
            Assert.Equal( 1000, Count( "item02" ) );

            Do( "tap shop_01_back01", "wait 0.5", "tap mainmenu_01_cash01", "wait 0.5" );
            Assert.Equal( "Bucks", Text( "shop_01_title" ) );
            Assert.Equal( "1500", Text( "shop_01_item5/shop_01_nub12" ) );
            Assert.Equal( "bucks", GameObjectPool.Instance.FindComponent<UIVideoAdapter>( "shop_video_btn" ).key );
            TapAt( "shop_01_item/shop_01_btn10" );
            Assert.Contains( "purchase:0", Platform.calls );
        }

        [Fact]
        public void DailyReward_BadgeRowsAndClaim() {
            OpenMain();
            // Reopened the same day no new day is posted: the badge counts when it wakes on the main menu.
            Restart();
            OpenMain();
            Assert.Equal( "1", Text( "mainmenu_01_dailycount" ) );
            Assert.True( At( "mainmenu_01_dailybadge" ).GetComponent<UISprite>().enabled );
            Do( "tap mainmenu_01_daily01", "wait 0.5" );
            Assert.True( At( "dailyreward_01_day/dailyreward_01_txt103" ).GetComponent<UILabel>().enabled );
            Assert.True( At( "dailyreward_01_day1/dailyreward_01_txt104" ).GetComponent<UILabel>().enabled );
            TapAt( "dailyreward_01_day/dailyreward_01_btn01" );
            Assert.Equal( 1500, Count( "item02" ) );
            Assert.True( At( "dailyreward_01_day/dailyreward_01_txt102" ).GetComponent<UILabel>().enabled );
            Assert.False( At( "dailyreward_01_day/dailyreward_01_btn01" ).GetComponent<UISprite>().enabled );
            Assert.False( At( "mainmenu_01_dailycount" ).GetComponent<UILabel>().enabled );
        }

        [Fact]
        public void Dialogs_ResetTheirListsAndTheSlyderHoldsWhileItsWheelRuns() {
            OpenMain();
            // Each dialog rebuilds its list on open: challenge progress starts at 0/20, the
            // achievement total at 0/18, and the card and achievement rows carry their data names.
            Do( "tap mainmenu_01_quest01", "wait 0.5" );
            Assert.Equal( "STATE_DAILYCHALLENGE", UI.currentStateName );
            Assert.Equal( "0/20", Text( "challenge/progress" ) );
            Do( "tap dailychanllenge_01_back01", "wait 0.5", "tap mainmenu_01_btn04", "wait 0.5" );
            Assert.Equal( "0/18", Text( "achievenment_01_total" ) );
            Assert.Equal( "Harbor", Text( "achievement1/name" ) );
            Do( "tap achievenment_01_back01", "wait 0.5", "tap mainmenu_01_btn06", "wait 0.5" );
            Assert.Equal( "Fragment 6", Text( "card5/name" ) );
            Do( "tap card_01_back01", "wait 0.5" );

            Assert.Equal( "1", Text( "mainmenu_01_lotterycount" ) );
            // The back tap right after the roll is ignored while the wheel is still turning, so
            // the state stays STATE_SLYDER. Starting the roll has already cleared the lottery
            // badge.
            Do( "tap mainmenu_01_btn03", "wait 0.5", "tap slyder_01_btn01", "tap slyder_01_back01" );
            Assert.Equal( "STATE_SLYDER", UI.currentStateName );
            Assert.False( At( "mainmenu_01_lotterycount" ).GetComponent<UILabel>().enabled );
            // After 2.5 seconds the wheel has stopped and back works. Exactly one fragment of the
            // two was won, and the collection count on the main menu shows it.
            Do( "wait 2.5", "tap slyder_01_back01" );
            Assert.Equal( "STATE_MAIN", UI.currentStateName );
            Assert.Equal( 1, Count( "Fragment1" ) + Count( "Fragment2" ) );
            Assert.Equal( "1", Text( "mainmenu_01_collection02" ) );
        }

        [Fact]
        public void DailyChallenges_OnlyADoneUnclaimedRowOffersItsClaim_WhichPaysOnce() {
            OpenMain();
            DailyChallengeInfo done = DailyChallengeManager.Instance.GetTodayChallenges()[1];
            // Adds the challenge's goal to its stored counter, so only the second of today's
            // challenges is complete before the dialog opens.
            Context.SetKv<int>( done.key, v => v + done.goal );
            int reward = Count( done.reward_item );
            Do( "tap mainmenu_01_quest01", "wait 0.5" );
            // The claim collider is enabled only on the done, unclaimed row. The first row, which
            // is not done, keeps it off.
            Assert.Equal( new[] { false, true }, new[] { At( "challenge/claim" ).GetComponent<Collider>().enabled, At( "challenge1/claim" ).GetComponent<Collider>().enabled } );
            TapAt( "challenge1/claim" );
            // The reward is paid once, as reward_count of reward_item. The claim sprite then turns
            // off, so the row cannot be claimed again.
            Assert.Equal( reward + done.reward_count, Count( done.reward_item ) );
            Assert.False( At( "challenge1/claim" ).GetComponent<UISprite>().enabled );
        }

        [Fact]
        public void Energy_CountdownBelowLimitFullBuyAndExtraSlotOnce() {
            // Taking 3 energy puts the count below its limit (2/5), which starts the refill
            // countdown. The label shows less than ten minutes left, so "00:09:" is expected.
            Give( "item03", -3 );
            Give( "item01", 80 );
            OpenMain();
            Do( "tap mainmenu_01_energy01", "wait 0.5" );
            EnergyAdapter energy = At( "energy_01panel/EnergyAdapter" ).GetComponent<EnergyAdapter>();
            Assert.Equal( "2/5", energy.countWithTime.text );
            Assert.True( energy.time.enabled );
            Assert.StartsWith( "00:09:", energy.time.text );

            // Filling to 5/5 takes 10 of the 100 bucks (the starting bucks plus the 80 given),
            // leaving 90. It returns to the main menu and hides the countdown.
            Do( "tap energy_01_full", "wait 0.5" );
            Assert.Equal( 5, Count( "item03" ) );
            Assert.Equal( 90, Count( "item01" ) );
            Assert.Equal( "STATE_MAIN", UI.currentStateName );
            Assert.Equal( "5/5", Text( "mainmenu_01_energy01count" ) );
            Assert.False( energy.time.enabled );
            // A second full-buy while already at 5/5 still takes 10 bucks (90 to 80), and the
            // count stays at 5.
            Do( "tap mainmenu_01_energy01", "wait 0.5", "tap energy_01_full", "wait 0.5" );
            Assert.Equal( 5, Count( "item03" ) );
            Assert.Equal( 80, Count( "item01" ) );

            // The extra-slot button is tapped twice, but only one 50-buck charge is taken (80 to
            // 30). The limit goes to 10 and the button turns gray.
            Do( "tap mainmenu_01_energy01", "wait 0.5", "tap energy_01_slot", "tap energy_01_slot", "wait 0.5" );
            Assert.Equal( 30, Count( "item01" ) );
            Assert.Equal( 10, ShooterData.Instance.GetEnergyInfo().count_limit );
            Assert.Equal( Color.gray, At( "energy_01_slot" ).GetComponent<UISprite>().color );
            Assert.Equal( "5/10", Text( "mainmenu_01_energy01count" ) );
        }

        /// <summary>
        /// The mission must be set on the Playing param before the main scene opens in STATE_READY.
        /// The ready screen reads it on entry. The constructor clears both settings for the next
        /// test.
        /// </summary>
        static void OpenReady( string missionId ) {
            Playing.missionInfo = ShooterData.Instance.GetDataItem<MissionInfo>( missionId );
            ShooterSceneParam.GetSceneParam<MainSceneParam>( "ShooterMain" ).uiStateName = "STATE_READY";
            OpenMain();
        }

        [Fact]
        public void Ready_SkillPacksRandomSkillAndShortRoutes() {
            OpenMain();
            Do( "tap mainmenu_01_mission01", "wait 0.5", "tap level_01_mission", "wait 0.5" );
            Assert.Equal( "STATE_READY", UI.currentStateName );
            Assert.Equal( "Training", Text( "ready_01_mission" ) );
            // One skill pack costs 60 coins (1000 to 940). It adds three to st_support_purchased
            // and to the progress of the sixth daily challenge.
            Do( "tap ready_01_skill1buy" );
            Assert.Equal( 6, Count( "Skill_01" ) );
            Assert.Equal( 940, Count( "item02" ) );
            Assert.Equal( 3, Context.st_support_purchased );
            Assert.Equal( 3, DailyChallengeManager.Instance.GetTodayChallenges()[5].progress );

            bool free = false;
            // The random skill is drawn again on each tap, with at most three tries. Whenever the
            // draw is Skill_05, the energy cost turns free and its label shows "FREE". Any other
            // draw shows "X1".
            for ( int i = 0; i < 3 && !free; i++ ) {
                Do( "tap ready_01_skill0buy" );
                free = Context.player_skill_extra == "Skill_05";
                Assert.Equal( free, Context.tmp_energy_free );
                Assert.Equal( free ? "FREE" : "X1", Text( "ready_01_energy" ) );
            }
            Assert.True( free );
            Assert.True( Count( "item02" ) < 940 );

            // Setting the count directly, with no Give, leaves 100 coins. That is too few for
            // another random skill, so the tap sends the player to the gold screen.
            ShooterData.Instance.GetItemInfo( "item02" ).count = 100;
            Do( "tap ready_01_skill0buy", "wait 0.5" );
            Assert.Equal( "STATE_GOLD", UI.currentStateName );
        }

        [Fact]
        public void Ready_TriedWeaponOpensTheSaleWhichClosesBackToReady_ANewUnlockIsAnnouncedOnce() {
            // MissionInfo_02 leads to the SCAR special sale before the ready screen. Closing the
            // sale must land on STATE_READY.
            OpenReady( "MissionInfo_02" );
            Assert.Equal( "STATE_SPECIALSALE", UI.currentStateName );
            Assert.Equal( "SCAR", Text( "specialsale_01_name" ) );
            Assert.NotNull( GameObjectPool.Instance.FindComponent<SpecialSaleAdapter>( "SpecialSaleAdapter" ).item );
            Do( "tap specialsale_01_back01", "wait 0.5" );
            Assert.Equal( "STATE_READY", UI.currentStateName );

            Context.player_level = 5;
            OpenReady( "MissionInfo_04" );
            Assert.Equal( "STATE_TIPS", UI.currentStateName );
            Assert.Equal( "UNLOCK NEW WEAPON", Text( "tips_dialog_title" ) );
            // After Restart, the same mission opens straight on the ready screen. This shows the
            // new-weapon tip is recorded once shown, and not announced again.
            Restart();
            OpenReady( "MissionInfo_04" );
            Assert.Equal( "STATE_READY", UI.currentStateName );
        }

        [Fact]
        public void Ready_StartArrowShowsOnceAfterTheMissionTutorial() {
            // With the mission tutorial already done, entering the ready screen must set
            // tutorials_start.
            Context.tutorials_mission = true;
            OpenReady( "MissionInfo_04" );
            Assert.True( Context.tutorials_start );
        }

        [Fact]
        public void Ready_StartChargesEnergyAndPlaysTheMission_FreeOnceAfterEnergyExtra_EnergyScreenWhenShort() {
            OpenMain();
            Do( "tap mainmenu_01_mission01", "wait 0.5", "tap level_01_mission", "wait 0.5", "tap ready_01_start01" );
            Assert.Equal( "ShooterPlaying", Application.loadedLevelName );
            Assert.Equal( "MissionInfo_01", Playing.missionInfo.ID );
            // Starting the mission loads ShooterPlaying and takes one energy, so the count goes
            // from 5 to 4.
            Assert.Equal( 4, Count( "item03" ) );

            // A free start takes no energy and clears tmp_energy_free, so only one start is free.
            Context.tmp_energy_free = true;
            OpenReady( "MissionInfo_01" );
            Do( "tap ready_01_start01" );
            Assert.Equal( 4, Count( "item03" ) );
            Assert.False( Context.tmp_energy_free );

            // With 0 energy, start opens the energy screen and the scene stays ShooterMain.
            Give( "item03", -4 );
            OpenReady( "MissionInfo_01" );
            Do( "tap ready_01_start01" );
            Assert.Equal( "STATE_ENERGY", UI.currentStateName );
            Assert.Equal( "ShooterMain", Application.loadedLevelName );
        }

        [Fact]
        public void Ready_SecondUpgradeOfferClosesItsDialogBeforeTheWeaponScreen() {
            // Every weapon is owned and slot 1 is upgraded to level 4. With one recorded failure,
            // the upgrade offer that appears on entry is the second kind.
            foreach ( WeaponInfo w in ShooterData.Instance.SelectAll<WeaponInfo>() ) {
                w.isOwned = true;
                ShooterData.Instance.Update( w );
            }
            WeaponInfo w1 = ShooterData.Instance.Weapon1();
            w1.dmg_level = w1.cri_level = w1.rld_level = w1.acc_level = 4;
            ShooterData.Instance.Update( w1 );
            Context.tmp_failed = 1;
            // Which offer appears depends on UnityEngine.Random, so seeds 1 to 19 are tried until
            // this dialog shows. tmp_failed_showed is cleared on each try, because once set it
            // keeps any offer from showing.
            for ( int seed = 1; seed < 20; seed++ ) {
                Context.tmp_failed_showed = false;
                UnityEngine.Random.seed = seed;
                OpenReady( "MissionInfo_04" );
                if ( UI.currentStateName == "STATE_LOSE_GUIDE1" ) {
                    break;
                }
            }
            Assert.Equal( "STATE_LOSE_GUIDE1", UI.currentStateName );
            Assert.Equal( "Immediately Upgrade", Text( "loseguide1_dialog_title" ) );
            TapAt( "loseguide1_dialog_btn01" );
            Assert.Equal( "STATE_WEAPON", UI.currentStateName );
            // The offer's weapon is M24, and its dialog panel is already hidden when the weapon
            // screen opens. Backing out returns to the ready screen.
            Assert.Equal( "M24", Text( "weapon_01_name" ) );
            Assert.False( Shown( "loseguide1_dialogpanel" ) );
            Do( "tap weapon_01_back01", "wait 0.5" );
            Assert.Equal( "STATE_READY", UI.currentStateName );
        }

        [Fact]
        public void Ready_SupportOfferSellsItsCountAtTheUnitPrice() {
            Context.tmp_failed = 3;
            // The same seed search as above. Three failures make the support offer one of the
            // possible dialogs.
            for ( int seed = 1; seed < 20; seed++ ) {
                Context.tmp_failed_showed = false;
                UnityEngine.Random.seed = seed;
                OpenReady( "MissionInfo_04" );
                if ( UI.currentStateName == "STATE_LOSE_GUIDE" ) {
                    break;
                }
            }
            Assert.Equal( "STATE_LOSE_GUIDE", UI.currentStateName );
            // The count label is read from its second character on, so a one-character prefix is
            // dropped before parsing. The button must read 20 times that count, for example 60 for
            // a count of 3.
            int count = int.Parse( Text( "loseguide_dialog_txt03" ).Substring( 1 ) );
            Assert.Equal( ( 20 * count ).ToString(), Text( "loseguide_dialog_btn01text" ) );
            int supports = Context.st_support_purchased;
            TapAt( "loseguide_dialog_btn01" );
            Assert.Equal( "STATE_READY", UI.currentStateName );
            // Buying takes 20 times the count from the starting 1000 coins and adds the count to
            // st_support_purchased.
            Assert.Equal( 1000 - 20 * count, Count( "item02" ) );
            Assert.Equal( supports + count, Context.st_support_purchased );
        }

        [Fact]
        public void LevelSelect_OpensOnReadysGroupAMissionPassedOrTheLatestGroup() {
            OpenReady( "MissionInfo_05" );
            // Going back from the ready screen opens level select on the ready mission's group,
            // here Desert.
            Do( "tap ready_01_back01", "wait 0.5" );
            Assert.Equal( "STATE_LEVEL", UI.currentStateName );
            Assert.Equal( "Desert", Text( "level_01_group" ) );
            Do( "tap level_01_back01", "wait 0.5" );
            Assert.Equal( "STATE_MAIN", UI.currentStateName );

            // A mission passed to Next picks its group, so MissionInfo_06 opens on Mountains.
            UI.Next( "STATE_LEVEL", ShooterData.Instance.GetDataItem<MissionInfo>( "MissionInfo_06" ) );
            Do( "wait 0.5" );
            Assert.Equal( "Mountains", Text( "level_01_group" ) );
            Do( "tap level_01_back01", "wait 0.5" );

            MissionInfo fourth = ShooterData.Instance.GetDataItem<MissionInfo>( "MissionInfo_04" );
            // With no mission passed, the screen opens on the latest unlocked group. Unlocking the
            // fourth mission makes that Desert. Tapping a mission that stays locked keeps the
            // screen on STATE_LEVEL, and two taps on prev reach Harbor City.
            fourth.is_locked = false;
            UI.Next( "STATE_LEVEL" );
            Do( "wait 0.5" );
            Assert.Equal( "Desert", Text( "level_01_group" ) );
            Do( "tap level_01_mission1" );
            Assert.Equal( "STATE_LEVEL", UI.currentStateName );
            Do( "tap level_01_prev", "tap level_01_prev" );
            Assert.Equal( "Harbor City", Text( "level_01_group" ) );
        }

        [Fact]
        public void VideoRewards_NormalGivesCoinsThriceThenBucks() {
            OpenMain();
            // Four normal video rewards are watched in a row. The first three give 1 coin each
            // (1000 to 1003), and the fourth gives 200 bucks, shown as "+200", for 220. The
            // counter reads 4.
            for ( int i = 0; i < 4; i++ ) {
                Do( "tap mainmenu_01_video01", "wait 0.5" );
                Assert.Equal( "STATE_REWARD", UI.currentStateName );
                Do( "tap reward_dialog_btn01", "wait 0.5" );
            }
            Assert.Equal( 1003, Count( "item02" ) );
            Assert.Equal( 220, Count( "item01" ) );
            Assert.Equal( "Video Reward", Text( "reward_dialog_title" ) );
            Assert.Equal( "+200", Text( "reward_dialog_text" ) );
            Assert.Equal( "4", Text( "mainmenu_01_video01_count" ) );
        }

        [Fact]
        public void VideoRewards_EnergyAndLotteryKeepTheirLimits() {
            Give( "item03", -4 );
            OpenMain();
            // From 1 energy, the video adds 5 for 6. Its limit is one a day, so the counter shows
            // 1/1 and a second tap leaves energy at 6.
            Do( "tap mainmenu_01_energy01", "wait 0.5", "tap energy_video_btn", "wait 0.5" );
            Assert.Equal( 6, Count( "item03" ) );
            Do( "tap reward_dialog_btn01", "wait 0.5" );
            Assert.Equal( "STATE_MAIN", UI.currentStateName );
            Do( "tap mainmenu_01_energy01", "wait 0.5" );
            Assert.Equal( "1/1", Text( "energy_video_btn_count" ) );
            Do( "tap energy_video_btn", "wait 0.5" );
            Assert.Equal( "STATE_ENERGY", UI.currentStateName );
            Assert.Equal( 6, Count( "item03" ) );

            Do( "tap energy_01_back01", "wait 0.5", "tap mainmenu_01_btn03", "wait 0.5", "tap slyder_video_btn", "wait 0.5" );
            // The lottery video gives one free roll, for 2. A second video is refused, and both
            // the state and the count stay as they were.
            Assert.Equal( 2, Count( "free_roll" ) );
            Assert.Equal( "Free rolls: 2", Text( "slyder_01_rolls" ) );
            Do( "tap reward_dialog_btn01", "wait 0.5", "tap slyder_video_btn", "wait 0.5" );
            Assert.Equal( "STATE_SLYDER", UI.currentStateName );
            Assert.Equal( 2, Count( "free_roll" ) );
        }

        [Fact]
        public void VideoRewards_LimitsStartAgainWhenTheDayChanges() {
            OpenMain();
            Do( "tap mainmenu_01_energy01", "wait 0.5", "tap energy_video_btn", "wait 0.5", "tap reward_dialog_btn01", "wait 0.5" );
            // Moving the stored video date to yesterday makes the next main-scene entry reset the
            // limits to 0/1. Another 5 energy is added on top of the first video's 5, for 15,
            // which is over the normal limit of 5.
            PlayerPrefs.SetString( ShooterVideoAds.KEY_VIDEO_DATE, DateTime.Now.Date.AddDays( -1 ).ToString() );
            OpenMain();
            Do( "tap mainmenu_01_energy01", "wait 0.5" );
            Assert.Equal( "0/1", Text( "energy_video_btn_count" ) );
            Do( "tap energy_video_btn", "wait 0.5" );
            Assert.Equal( 15, Count( "item03" ) );
        }

        [Fact]
        public void Levelup_GrantsOnEntryThenShowsStatsOnItsTimeline() {
            Context.player_level = 2;
            ShooterSceneParam.GetSceneParam<MainSceneParam>( "ShooterMain" ).uiStateName = "STATE_LEVELUP";
            // No wait is issued here: the level-up grant has already been made on entry, giving 10
            // bucks (30 in all), before the timeline starts.
            Scenes.Open( "ShooterMain", null );
            Assert.Equal( "STATE_LEVELUP", UI.currentStateName );
            Assert.Equal( 30, Count( "item01" ) );
            Assert.Equal( "Level 2", Text( "levelup_01_level" ) );
            Assert.False( At( "levelup_01_money01" ).GetComponent<UIWidget>().enabled );
            // The money widget is switched on only after two seconds of the timeline. The stat
            // lines compare the old and new values, with the new value in green markup.
            Do( "wait 2" );
            Assert.True( At( "levelup_01_money01" ).GetComponent<UIWidget>().enabled );
            Assert.Equal( "HP: 100 -> [00ff00]120[-]", Text( "levelup_01_txt103" ) );
            Assert.Equal( "Energy: 5 -> [00ff00]5[-]", Text( "levelup_01_txt104" ) );
        }
    }
}
