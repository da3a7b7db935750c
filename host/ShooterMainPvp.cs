/*
 * Lays out the PvP screen: the main menu's entry button, the player card, the enemy list, the
 * medal shop, the weekly prize table, the connecting panel and the two reward dialogs. Each list
 * takes the same steps: an adapter on its own object under _UI, its template set to a row inside a
 * panel, and that row's labels, sprites and clicks added by path.
 */
using Jalrinor.UI;

namespace Host {
    public static partial class Scenes {
        // The PvP screen and its dialogs. The adapters sit on always-active objects under _UI, so
        // they hear every server reply; their rows live in the panels.
        static partial void MainPvp() {
            // btn05 is one of MainAdButtons, so it also has ShooterMain's ShowAd call. Here it
            // gets OnLogin.
            Button( "_UI/mainmenu_01panel/mainmenu_01_btn05", UIAction.Call, "OnLogin" );

            string pvp = "_UI/pvppanel/";
            Panel( "_UI/pvppanel" );
            // btn01 gets two Button calls: one moving to the PvP shop state and one calling
            // ShowAd.
            Button( pvp + "pvp_01_btn01", UIAction.Next, "STATE_PVP_SHOP" );
            Button( pvp + "pvp_01_btn01", UIAction.Call, "ShowAd" );
            Button( pvp + "pvp_01_btn02", UIAction.Next, "STATE_PVP_PRIZE" );
            Button( pvp + "pvp_01_btn03", UIAction.Next, "STATE_NAME_INPUT" );
            Button( pvp + "pvp_01_btn04", UIAction.Call, "OnRefresh" );
            Button( pvp + "pvp_01_back01", UIAction.Back );
            PvpPlayerAdapter player = Add<PvpPlayerAdapter>( "_UI/PvpPlayerAdapter" );
            player.playerName = Label( pvp + "pvp_player/pvp_name" );
            player.playerLvl = Label( pvp + "pvp_player/pvp_lv" );
            player.playerRank = Label( pvp + "pvp_player/pvp_rank" );
            player.playerPower = Label( pvp + "pvp_player/pvp_power" );
            player.playerHornor = Label( pvp + "pvp_player/pvp_honor" );
            player.playerMedal = Label( pvp + "pvp_player/pvp_medal" );
            // playerMedal2 is a label in the PvP shop panel, whose own Panel call comes later in
            // this method.
            player.playerMedal2 = Label( "_UI/pvpshop_01panel/pvpshop_01_medal" );
            player.playerMilitary = Add<UISprite>( pvp + "pvp_player/pvp_military" );

            string row = pvp + "pvp_enemies/pvp_enemy1/";
            // The first enemy row, pvp_enemy1, is the template.
            Add<PvpEnemiesAdapter>( "_UI/PvpEnemiesAdapter" ).template = Go( row.TrimEnd( '/' ) );
            foreach ( string label in new string[] { "pvp_enemyname1", "pvp_enemylv1", "pvp_enemyrank1", "pvp_enemypower1", "pvp_enemyreward1/pvp_enemyreward1Text", "pvp_enemyreward1/pvp_Revenge01" } ) {
                Label( row + label );
            }
            // Only the revenge label gets fixed text here, after Label has already been called on
            // the same path.
            Add<UILabel>( row + "pvp_enemyreward1/pvp_Revenge01" ).text = "Revenge";
            Add<UISprite>( row + "pvp_enemyicon1" );
            // The fire button gets both an NGUIClick and a ShowAd Button call.
            Add<NGUIClick>( row + "pvp_enemyfire1/pvp_enemyfire1Button" );
            Button( row + "pvp_enemyfire1/pvp_enemyfire1Button", UIAction.Call, "ShowAd" );

            string shop = "_UI/pvpshop_01panel/";
            Panel( "_UI/pvpshop_01panel" );
            Button( shop + "pvpshop_01_back01", UIAction.Back );
            row = shop + "pvpshop_01_items/pvpshop_01_item/";
            Add<PvpShopAdapter>( "_UI/PvpShopAdapter" ).template = Go( row.TrimEnd( '/' ) );
            foreach ( string label in new string[] { "pvpshop_01_gunname01", "pvpshop_01_gunname02", "pvpshop_01_nub11" } ) {
                Label( row + label );
            }
            Add<UISprite>( row + "pvpshop_01_gunimage01" );
            Add<NGUIClick>( row + "pvpshop_01_btn10" );

            string prize = "_UI/weeklyprize_01panel/";
            Panel( "_UI/weeklyprize_01panel" );
            Button( prize + "weeklyprize_01_back01", UIAction.Back );
            row = prize + "weeklyprize_01_table/weeklyprize_01_row/";
            PvpRewardAdapter rewards = Add<PvpRewardAdapter>( "_UI/PvpRewardAdapter" );
            rewards.template = Go( row.TrimEnd( '/' ) );
            // The adapter's UITable sits on the table object that holds the template row.
            rewards.uiTable = Add<UITable>( prize + "weeklyprize_01_table" );
            // The time-left label lives on the PvP panel, not in the prize panel.
            rewards.timeLeft = Label( pvp + "pvp_prize_time" );
            Label( row + "weeklyprize_01_label01/weeklyprize_01_txt02" );
            Label( row + "weeklyprize_01_prizetxt01" );
            Add<UISprite>( row + "weeklyprize_01_enemyicon1" );
            // Three prize slots, panelprizeinof01 to 03, each with an icon and a count label.
            for ( int i = 1; i <= 3; i++ ) {
                Add<UISprite>( row + "weeklyprize_01_panelprizeinof0" + i + "/weeklyprize_01_prize01" );
                Label( row + "weeklyprize_01_panelprizeinof0" + i + "/weeklyprize_01_prizenub01" );
            }

            // This is a plain panel, not a Dialog, so it gets no anchor or scale tween. Its label
            // text is fixed.
            Panel( "_UI/net_dialogpanel" );
            Label( "_UI/net_dialogpanel/net_dialog_text", "Connecting..." );

            Tips( Dialog( "pvprewarded_dialogpanel", true ), "PvpRewardedDialog", "pvprewarded_dialog" );
            row = "_UI/pvprewarded_dialogpanel/pvprewarded_rewards/pvprewarded_reward/";
            // The rewarded row template carries a UIAnchor.
            Add<PvpRewardedAdapter>( "_UI/PvpRewardedAdapter" ).template = Go( row.TrimEnd( '/' ), typeof( UIAnchor ) );
            Add<UISprite>( row + "chestreward1_dialog_reward_icon" );
            Label( row + "chestreward1_dialog_reward_count" );

            // The chest reward dialog's panel object is not kept. Its adapter object is named
            // ChestRewardAdapter1.
            Dialog( "chestreward1_dialogpanel", true );
            Button( "_UI/chestreward1_dialogpanel/chestreward1_dialog_btn01", UIAction.Back );
            row = "_UI/chestreward1_dialogpanel/chestreward1_items/chestreward1_item/";
            Add<ChestRewardAdapter>( "_UI/ChestRewardAdapter1" ).template = Go( row.TrimEnd( '/' ) );
            Add<UISprite>( row + "icon" );
            Label( row + "name" );
            Label( row + "count" );
        }
    }
}
