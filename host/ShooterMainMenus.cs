/*
 * Lays out every menu screen except PvP. Each screen follows one pattern: make its panel or pop-in
 * dialog, wire its Back and ShowAd buttons, then add a list adapter and point its template at a
 * row whose labels, sprites and clicks are added by path. WeaponView, EnergyView, Skill and
 * VideoButton derive child names from the last path segment, and ListDialog derives its back
 * button and row paths from the panel name, so the scene's object names must follow those
 * patterns. Shop, ItemRows and WeaponRows build the special shop's four tabs, and Ready builds the
 * mission-ready screen with its gun, energy and skill views.
 */
using Jalrinor.Cs;
using Jalrinor.Tasks;
using Jalrinor.UI;
using UnityEngine;

namespace Host {
    public static partial class Scenes {
        // The menu screens: shop, cash and gold, weapon, daily reward and challenges, achievements,
        // cards, slyder, energy, ready, level select, video rewards and level-up. List adapters sit
        // on _UI (or on an object of their name); their template rows live in the panels.
        static partial void MainMenus() {
            string main = "_UI/mainmenu_01panel/";
            // These are weapon slots 1 and 2 of the main menu. Ready makes a second pair for its
            // own gun views.
            WeaponView( main + "mainmenu_01_gun01", 1 );
            WeaponView( main + "mainmenu_01_gun02", 2 );
            // The path is passed with a trailing slash. EnergyView needs it because it appends
            // EnergyAdapter directly.
            EnergyView( main + "mainmenu_01_energy01/" );
            // The daily and lottery badges follow one pattern: a counter component on a child of
            // the button, with its sprite and label below it.
            DailyRewardCount daily = Add<DailyRewardCount>( main + "mainmenu_01_daily01/DailyRewardCount" );
            daily.us = Add<UISprite>( main + "mainmenu_01_daily01/DailyRewardCount/mainmenu_01_dailybadge" );
            daily.text = Label( main + "mainmenu_01_daily01/DailyRewardCount/mainmenu_01_dailycount" );
            LotteryCount lottery = Add<LotteryCount>( main + "mainmenu_01_btn03/LotteryCount" );
            lottery.us = Add<UISprite>( main + "mainmenu_01_btn03/LotteryCount/mainmenu_01_lotterybadge" );
            lottery.text = Label( main + "mainmenu_01_btn03/LotteryCount/mainmenu_01_lotterycount" );
            // This is the video-reward button with the normal key. The shop, slyder and energy
            // screens add their own buttons with their own keys.
            VideoButton( main + "mainmenu_01_video01", ShooterVideoAds.TYPE_NORMAL );

            Shop();

            // cash holds the shop_01panel path. A single row template serves both the gold and the
            // bucks adapters.
            string cash = "_UI/shop_01panel/";
            Panel( "_UI/shop_01panel" );
            Button( cash + "shop_01_back01", UIAction.Back );
            string row = cash + "shop_01_items/shop_01_item/";
            Add<UISprite>( row + "shop_01_item01" );
            Add<UISprite>( row + "shop_01_money03" );
            Label( row + "shop_01_nub11" );
            Label( row + "shop_01_nub12" );
            Add<NGUIClick>( row + "shop_01_btn10" );
            GoldsAdapter golds = Add<GoldsAdapter>( "_UI" );
            BucksAdapter bucks = Add<BucksAdapter>( "_UI" );
            // The chained assignments give both adapters one template row and one title label.
            // bucks then takes whatever golds' views holds at this point.
            golds.template = bucks.template = Go( row.TrimEnd( '/' ) );
            golds.title = bucks.title = Label( cash + "shop_01_title" );
            bucks.views = golds.views;
            VideoButton( cash + "shop_video_btn", ShooterVideoAds.TYPE_BUCKS );

            // The weapon panel's details live on WeaponGoList, which is added at _UI rather than
            // inside the panel.
            Panel( "_UI/weapon_01panel" );
            Button( "_UI/weapon_01panel/weapon_01_back01", UIAction.Back );
            Button( "_UI/weapon_01panel/weapon_01_btn01", UIAction.Call, "ShowAd" );
            WeaponGoList goList = Add<WeaponGoList>( "_UI" );
            goList.icon = Add<UISprite>( "_UI/weapon_01panel/weapon_01_icon" );
            goList.weaponName = Label( "_UI/weapon_01panel/weapon_01_name" );
            goList.power = Label( "_UI/weapon_01panel/weapon_01_power" );
            goList.stats = Label( "_UI/weapon_01panel/weapon_01_stats" );

            string reward = Path( Dialog( "dailyreward_01panel", true ).transform ) + "/";
            Button( reward + "dailyreward_01_back01", UIAction.Back );
            row = reward + "dailyreward_01_days/dailyreward_01_day/";
            // The template is the day row itself, with its path trimmed of the trailing slash. Its
            // four sprites, four labels and its btn01 (sprite, click and anchor) are added after
            // it.
            Add<DailyRewardAdapter>( "_UI" ).template = Go( row.TrimEnd( '/' ) );
            foreach ( string s in new string[] { "dailyreward_01_item01", "dailyreward_01_item02", "dailyreward_01_item03", "dailyreward_01_btn02" } ) {
                Add<UISprite>( row + s );
            }
            foreach ( string s in new string[] { "dailyreward_01_txt102", "dailyreward_01_nub12", "dailyreward_01_txt103", "dailyreward_01_txt104" } ) {
                Label( row + s );
            }
            Go( row + "dailyreward_01_btn01", typeof( UISprite ), typeof( NGUIClick ), typeof( UIAnchor ) );

            // ListDialog strips "panel" from the name. So the back button is
            // dailychanllenge_01_back01 and the template row is dailychanllenge_01_rows/challenge,
            // with its three labels. The reward icon and claim parts are added afterwards at
            // literal paths.
            Add<DailyChallengeAdapter>( "_UI" ).template = ListDialog( "dailychanllenge_01panel", "challenge", "description", "progress", "reward_count" );
            Go( "_UI/dailychanllenge_01panel/dailychanllenge_01_rows/challenge/reward_icon", typeof( UISprite ) );
            Go( "_UI/dailychanllenge_01panel/dailychanllenge_01_rows/challenge/claim", typeof( NGUIClick ), typeof( UISprite ), typeof( BoxCollider ) );
            AchievementAdapter achievements = Add<AchievementAdapter>( "_UI" );
            // Same helper as above: the prefix is achievenment_01 and the row is achievement, with
            // name and stars labels. The total label sits outside the rows.
            achievements.template = ListDialog( "achievenment_01panel", "achievement", "name", "stars" );
            achievements.total = Label( "_UI/achievenment_01panel/achievenment_01_total" );
            Add<CollectionAdapter>( "_UI" ).template = ListDialog( "card_01panel", "card", "name", "count" );
            Go( "_UI/card_01panel/card_01_rows/card/icon", typeof( UISprite ) );
            // The reward dialog's OK button gets an anchor besides its click. image01 sits on the
            // panel itself, outside RewardDialog.
            Tips( Dialog( "reward_dialogpanel", true ), "RewardDialog", "reward_dialog" );
            Add<UIAnchor>( "_UI/reward_dialogpanel/RewardDialog/reward_dialog_btn01" );
            Go( "_UI/reward_dialogpanel/reward_dialog_image01" );
            Tips( Dialog( "skilltips_dialogpanel", true ), "SkillTipsDialog", "skilltips_dialog" );
            // Same layout as the main choice dialog, on a child named HardDialog.
            ChoiceDialog hard = Add<ChoiceDialog>( Path( Dialog( "hard_dialogpanel", true ).transform ) + "/HardDialog" );
            hard.title = Label( "_UI/hard_dialogpanel/HardDialog/hard_dialog_title" );
            hard.text = Label( "_UI/hard_dialogpanel/HardDialog/hard_dialog_text" );
            hard.yes = Add<NGUIClick>( "_UI/hard_dialogpanel/HardDialog/hard_dialog_btn01" );
            hard.no = Add<NGUIClick>( "_UI/hard_dialogpanel/HardDialog/hard_dialog_btn02" );

            string slyder = "_UI/slyder_01panel/";
            Panel( "_UI/slyder_01panel" );
            Go( slyder + "slyder_black" );
            Button( slyder + "slyder_01_back01", UIAction.Back );
            SlyderAdapter wheel = Add<SlyderAdapter>( slyder + "UISlyder" );
            wheel.freeRolls = Label( slyder + "UISlyder/slyder_01_rolls" );
            wheel.result = Label( slyder + "UISlyder/slyder_01_result" );
            // The roll button gets the ShowAd Button call, then an NGUIClick that the wheel keeps
            // as roll.
            wheel.roll = Button( slyder + "UISlyder/slyder_01_btn01", UIAction.Call, "ShowAd" ).AddComponent<NGUIClick>();
            VideoButton( slyder + "slyder_video_btn", ShooterVideoAds.TYPE_LOTTERY );

            // This is not a pop-in dialog. Here EnergyView takes its name from the panel, giving
            // labels such as EnergyAdapter/energy_01panelcount. The main menu's call gives
            // mainmenu_01_energy01count instead.
            string energy = Path( Dialog( "energy_01panel", false ).transform ) + "/";
            Button( energy + "energy_01_back01", UIAction.Back );
            EnergyView( energy );
            // Full energy and extra slot each get a click-and-sprite button, an icon under it and
            // a price label under it.
            EnergyBuyAdapter buy = Add<EnergyBuyAdapter>( energy + "EnergyBuyAdapter" );
            buy.fullEnergyBtn = Go( energy + "energy_01_full", typeof( NGUIClick ), typeof( UISprite ) ).GetComponent<NGUIClick>();
            buy.fullEnergyIcon = Add<UISprite>( energy + "energy_01_full/energy_01_fullicon" );
            buy.fullEnergyLabel = Label( energy + "energy_01_full/energy_01_fullprice" );
            buy.extraSlotBtn = Go( energy + "energy_01_slot", typeof( NGUIClick ), typeof( UISprite ) ).GetComponent<NGUIClick>();
            buy.extraSlotIcon = Add<UISprite>( energy + "energy_01_slot/energy_01_sloticon" );
            buy.extraSlotLabel = Label( energy + "energy_01_slot/energy_01_slotprice" );
            VideoButton( energy + "energy_video_btn", ShooterVideoAds.TYPE_ENERGY );

            Ready();

            string level = "_UI/level_01panel/";
            Panel( "_UI/level_01panel" );
            Button( level + "level_01_back01", UIAction.Back );
            Button( level + "level_01_btn01", UIAction.Call, "ShowAd" );
            // The mission row template itself takes the NGUIClick. name, stars and locked are its
            // children.
            row = level + "level_01_missions/level_01_mission/";
            MissionGroupAdapter groups = Add<MissionGroupAdapter>( "_UI" );
            groups.template = Go( row.TrimEnd( '/' ), typeof( NGUIClick ) );
            Label( row + "name" );
            Label( row + "stars" );
            Go( row + "locked" );
            // The group name and the prev and next clicks sit on the panel, outside the rows.
            groups.groupName = Label( level + "level_01_group" );
            groups.prev = Add<NGUIClick>( level + "level_01_prev" );
            groups.next = Add<NGUIClick>( level + "level_01_next" );

            // missiondialogpanel becomes the prefix missiondialog, which matches the
            // missiondialog_rows/part path of the icon below.
            Add<PartFragAdapter>( "_UI" ).template = ListDialog( "missiondialogpanel", "part", "name", "count" );
            Go( "_UI/missiondialogpanel/missiondialog_rows/part/icon", typeof( UISprite ) );

            string up = "_UI/levelup_01panel/";
            Panel( "_UI/levelup_01panel" );
            LevelupAdapter levelup = Add<LevelupAdapter>( "_UI" );
            levelup.level = Label( up + "levelup_01_level" );
            levelup.rewardIcon = Add<UISprite>( up + "levelup_01_money01" );
            levelup.rewardCount = Label( up + "levelup_01_money01/levelup_01_count" );
            // The level-up banner gets both a scale tween and an alpha tween.
            Go( up + "levelup_01_levelup01", typeof( TweenScale ), typeof( TweenAlpha ) );
            foreach ( string s in new string[] { "levelup_01_txt03", "levelup_01_txt102", "levelup_01_txt103", "levelup_01_txt104", "levelup_01_txt105" } ) {
                Label( up + s );
            }
            // The back button also gets a sprite.
            Button( up + "levelup_01_btn01", UIAction.Back ).AddComponent<UISprite>();
        }

        static void Shop() {
            string shop = "_UI/special_01panel/";
            Panel( "_UI/special_01panel" );
            Button( shop + "special_01_back01", UIAction.Back );
            Button( shop + "special_01_btn01", UIAction.Call, "ShowAd" );
            // tabs and tabOf are parallel arrays. Index i pairs a tab name with its ShopTab and
            // with scroll i + 1; for example, i = 2 pairs assualt, Assaults and
            // special_01_scroll03.
            string[] tabs = { "shop", "chest", "assualt", "sniper" };
            ShopState.ShopTab[] tabOf = { ShopState.ShopTab.Packages, ShopState.ShopTab.Chests, ShopState.ShopTab.Assaults, ShopState.ShopTab.Snipers };
            for ( int i = 0; i < tabs.Length; i++ ) {
                // The tab is copied into a variable declared inside the loop so that each click
                // handler captures its own tab. A handler capturing i would see 4 after the loop
                // and index past the end of tabOf.
                ShopState.ShopTab tab = tabOf[i];
                Go( shop + "special_01_btn" + tabs[i], typeof( UIImageButton ), typeof( UISprite ) ).AddComponent<NGUIClick>().onClick += ( go, obj ) => ShopState.ShowChest( tab );
                Label( shop + "special_01_btn" + tabs[i] + "/special_01_label" + tabs[i] );
                Go( shop + "special_01_scroll0" + ( i + 1 ) );
            }
            // In the tab order above, scrolls 01 and 02 hold item lists and scrolls 03 and 04 hold
            // weapon tables.
            ItemRows<ShopAdapter>( shop + "special_01_scroll01/ShopAdapter", "package" );
            ItemRows<ChestAdapter>( shop + "special_01_scroll02/ChestAdapter", "chest" );
            WeaponRows( shop + "special_01_scroll03/ShopAssualtAdapter", "assault" );
            WeaponRows( shop + "special_01_scroll04/ShopSniperAdapter", "sniper" );

            string sale = Path( Dialog( "specialsale_01panel", true ).transform ) + "/";
            Button( sale + "specialsale_01_back01", UIAction.Back );
            // The sale adapter has its own object under _UI, while its views are inside the sale
            // dialog; TryAdapter below is laid out the same way.
            SpecialSaleAdapter adapter = Add<SpecialSaleAdapter>( "_UI/SpecialSaleAdapter" );
            adapter.icon = Add<UISprite>( sale + "specialsale_01_icon" );
            adapter.weaponName = Label( sale + "specialsale_01_name" );
            adapter.price = Label( sale + "specialsale_01_price" );
            adapter.newPrice = Label( sale + "specialsale_01_newprice" );
            adapter.time = Label( sale + "specialsale_01_time" );
            adapter.buy = Add<NGUIClick>( sale + "specialsale_01_buy" );

            string tryPanel = Path( Dialog( "try_01panel", true ).transform ) + "/";
            Button( tryPanel + "try_01_back01", UIAction.Back );
            TryAdapter tryAdapter = Add<TryAdapter>( "_UI/TryAdapter" );
            tryAdapter.icon = Add<UISprite>( tryPanel + "try_01_icon" );
            tryAdapter.weaponName = Label( tryPanel + "try_01_name" );
            tryAdapter.power = Label( tryPanel + "try_01_power" );
        }

        // A shop tab of items: icon, name, count held and a buy button with its price.
        static void ItemRows<T>( string path, string name ) where T : Jalrinor.UI.AbsListAdapter<Jalrinor.Excel.ItemInfo> {
            // The row sits under the adapter's object, e.g.
            // special_01_scroll01/ShopAdapter/package. The constraint lets template be set through
            // AbsListAdapter<ItemInfo>.
            string row = path + "/" + name;
            Add<T>( path ).template = Go( row );
            Add<UISprite>( row + "/icon" );
            Label( row + "/name" );
            Label( row + "/count" );
            Add<NGUIClick>( row + "/buy" );
            Add<UISprite>( row + "/buy/price_icon" );
            Label( row + "/buy/price" );
        }

        // A weapon tab: a table of rows, each with the special, buy, unlock and upgrade parts.
        static void WeaponRows( string path, string name ) {
            string row = path + "/" + name + "/";
            // The adapter and its UITable are added at the same path.
            ShopWeaponAdapter adapter = Add<ShopWeaponAdapter>( path );
            adapter.uiTable = Add<UITable>( path );
            adapter.template = Go( row.TrimEnd( '/' ) );
            Add<UISprite>( row + "weapon_item_gun_icon" );
            Label( row + "weapon_item_gun_name" );
            Label( row + "weapon_item_gun_power" );
            // The special, buy and unlock parts each hold a buy button with a price icon and a
            // price label. btn trimmed of its slash is the button itself.
            foreach ( string part in new string[] { "special", "buy", "unlock" } ) {
                string btn = row + part + "/weapon_item_buy_btn/";
                Add<NGUIClick>( btn.TrimEnd( '/' ) );
                Add<UISprite>( btn + "weapon_item_price_icon" );
                Label( btn + "weapon_item_price_label" );
            }
            // Only the special part adds a second, new price and a time label.
            Add<UISprite>( row + "special/weapon_item_buy_btn/weapon_item_new_price_icon" );
            Label( row + "special/weapon_item_buy_btn/weapon_item_new_price_label" );
            Label( row + "special/mainmenu_01_shoptime01/mainmenu_01_time01" );
            Label( row + "unlock/weapon_item_gun_unlock_label" );
            // upgrade holds the equip and upgrade clicks. The equiped object gets no component.
            Add<NGUIClick>( row + "upgrade/weapon_item_equip_btn" );
            Go( row + "upgrade/weapon_item_equiped_btn" );
            Add<NGUIClick>( row + "upgrade/weapon_item_upgrade_btn" );
        }

        static void Ready() {
            string ready = "_UI/ready_01panel/";
            Panel( "_UI/ready_01panel" );
            Button( ready + "ready_01_back01", UIAction.Back );
            Button( ready + "ready_01_btn01", UIAction.Call, "ShowAd" );
            Button( ready + "missioninfo_01_btn201", UIAction.Call, "ShowAd" );
            // The start button gets the ShowAd call and also an NGUIClick that submits a
            // UIStartMission task to TaskManager.Instance.
            Button( ready + "ready_01_start01", UIAction.Call, "ShowAd" ).AddComponent<NGUIClick>().onClick += ( go, obj ) => TaskManager.Instance.Submit( new UIStartMission() );
            // The time label and the second warning sprite start disabled.
            Label( ready + "ready_01_time01" ).enabled = false;
            Add<UISprite>( ready + "ready_01_warning02" ).enabled = false;
            CollectionCount count = Add<CollectionCount>( ready + "CollectionCountReady" );
            count.us = Add<UISprite>( ready + "CollectionCountReady/ready_01_collection01" );
            count.text = Label( ready + "CollectionCountReady/ready_01_collection02" );
            ReadyAdapter adapter = Add<ReadyAdapter>( "_UI" );
            adapter.missionName = Label( ready + "ready_01_mission" );
            adapter.energyCost = Label( ready + "ready_01_energy" );
            WeaponView( ready + "ready_01_gun01", 1 );
            WeaponView( ready + "ready_01_gun02", 2 );
            EnergyView( ready + "ready_01_energy01/" );
            // This label belongs to the lose-guide dialog made in ShooterMain. It sits directly
            // under that panel rather than under LoseGuideDialog.
            Label( "_UI/loseguide_dialogpanel/loseguide_dialog_txt03" );

            SkillAdapter skills = Add<SkillAdapter>( ready + "SkillAdapter" );
            // skill0 is the random skill, and its description label sits inside its view.
            skills.randomSkill = Skill( ready + "ready_01_skill0" );
            skills.skill1 = Skill( ready + "ready_01_skill1" );
            skills.skill2 = Skill( ready + "ready_01_skill2" );
            skills.skill3 = Skill( ready + "ready_01_skill3" );
            skills.randomSkillDescription = Label( ready + "ready_01_skill0/ready_01_skill0description" );
        }

        static SkillAdapter.SkillView Skill( string path ) {
            // The last segment prefixes every child. For ready_01_skill1, the icon is
            // ready_01_skill1/ready_01_skill1icon and the price is
            // ready_01_skill1/ready_01_skill1buy/ready_01_skill1price.
            string name = path.Substring( path.LastIndexOf( '/' ) + 1 );
            SkillAdapter.SkillView view = new SkillAdapter.SkillView();
            view.icon = Add<UISprite>( path + "/" + name + "icon" );
            view.name = Label( path + "/" + name + "name" );
            view.count = Label( path + "/" + name + "count" );
            view.priceIcon = Add<UISprite>( path + "/" + name + "buy/" + name + "priceicon" );
            view.price = Label( path + "/" + name + "buy/" + name + "price" );
            // The buy object carries both a click and an anchor; view.buy keeps its NGUIClick.
            view.buy = Go( path + "/" + name + "buy", typeof( NGUIClick ), typeof( UIAnchor ) ).GetComponent<NGUIClick>();
            view.tips = Add<NGUIClick>( path + "/" + name + "tips" );
            return view;
        }

        // A dialog with a back button and a list whose template row holds the given labels.
        static GameObject ListDialog( string panel, string row, params string[] labels ) {
            string path = Path( Dialog( panel, true ).transform ) + "/";
            // Replace removes every occurrence of "panel", not only the suffix. For example,
            // card_01panel gives card_01, so the back button is card_01_back01 and the rows sit
            // under card_01_rows.
            string prefix = panel.Replace( "panel", "" );
            Button( path + prefix + "_back01", UIAction.Back );
            string rowPath = path + prefix + "_rows/" + row;
            foreach ( string label in labels ) {
                Label( rowPath + "/" + label );
            }
            // Returns the row object itself, for callers to use as a list template.
            return Go( rowPath );
        }

        static void WeaponView( string path, int slot ) {
            WeaponAdapter adapter = Go( "_UI" ).AddComponent<WeaponAdapter>();
            adapter.slot = slot;
            // The last path segment prefixes each child: mainmenu_01_gun01 gives
            // mainmenu_01_gun01icon, mainmenu_01_gun01name and mainmenu_01_gun01power under it. If
            // the path has no slash, LastIndexOf returns -1 and the whole path is used.
            adapter.icon = Add<UISprite>( path + "/" + path.Substring( path.LastIndexOf( '/' ) + 1 ) + "icon" );
            adapter.weaponName = Label( path + "/" + path.Substring( path.LastIndexOf( '/' ) + 1 ) + "name" );
            adapter.power = Label( path + "/" + path.Substring( path.LastIndexOf( '/' ) + 1 ) + "power" );
        }

        static void EnergyView( string path ) {
            // path must end with a slash. The name comes from the trimmed path:
            // _UI/mainmenu_01panel/mainmenu_01_energy01/ gives mainmenu_01_energy01, and the three
            // labels sit under path + EnergyAdapter.
            string name = path.TrimEnd( '/' ).Substring( path.TrimEnd( '/' ).LastIndexOf( '/' ) + 1 );
            EnergyAdapter adapter = Add<EnergyAdapter>( path + "EnergyAdapter" );
            adapter.count = Label( path + "EnergyAdapter/" + name + "count" );
            adapter.countWithTime = Label( path + "EnergyAdapter/" + name + "counttime" );
            adapter.time = Label( path + "EnergyAdapter/" + name + "time" );
        }

        static void VideoButton( string path, string key ) {
            UIVideoAdapter video = Go( path, typeof( NGUIClick ), typeof( UISprite ) ).AddComponent<UIVideoAdapter>();
            video.key = key;
            // The count label is named after the button with _count appended, e.g.
            // shop_video_btn/shop_video_btn_count.
            video.count = Label( path + "/" + path.Substring( path.LastIndexOf( '/' ) + 1 ) + "_count" );
        }
    }
}
