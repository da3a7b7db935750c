/*
 * Lays out the main-menu scene by path: the UI framework components on _UI, the gun prefabs and
 * the menu player's weapon loader, the main menu's buttons, then the quit, settings, credit, tips,
 * choice and name dialogs, and finally MainMenus and MainPvp for every other screen. Every path is
 * rooted at _UI. Buttons pair a UIAction with either a state name to move to or a handler method
 * name to call. Dialog and Tips are the shared helpers: Dialog makes a panel and gives a pop-in
 * one its UIAnchor and TweenScale, and Tips hangs a TipsDialog and its seven parts below a panel.
 */
using Jalrinor.Cs;
using Jalrinor.Excel;
using Jalrinor.UI;

namespace Host {
    public static partial class Scenes {
        // Main-menu buttons that also ask MainUIHandler.ShowAd for their full-screen ad slot.
        static readonly string[] MainAdButtons = { "mainmenu_01_mission01", "mainmenu_01_btn02", "mainmenu_01_btn03", "mainmenu_01_btn05", "mainmenu_01_btn06" };

        // The menus: the framework objects and main menu, then each group of screens.
        static void ShooterMain() {
            // All eight framework types are given the one _UI path, the root under which every
            // panel, dialog and list adapter below is placed.
            Go( "_UI", typeof( ShooterUIManager ), typeof( UIActionHandler ), typeof( MainUIHandler ), typeof( MainUIStateChanger ),
                typeof( EnergyManager ), typeof( WeaponAssembler ), typeof( BgTimer ), typeof( UIGuider ) );
            Add<UIToaster>( "_UI/toast" ).label = Label( "_UI/toast/toast_label" );
            // These are the same gun prefabs that ShooterPlaying's Prefabs registers. This builder
            // calls WeaponPrefabs itself because it never calls Prefabs.
            WeaponPrefabs();
            PlayerWeaponLoader loader = Add<PlayerWeaponLoader>( "player" );
            // hand is the right-hand bone under SPINE1 and back is weapon_back, the same two paths
            // that Soldier and ShooterPlaying use for the player in a mission.
            loader.hand = Go( "player/" + SPINE1 + "/Bip001 R Hand" ).transform;
            loader.back = Go( "player/Bip001/weapon_back" ).transform;

            string main = "_UI/mainmenu_01panel/";
            Panel( "_UI/mainmenu_01panel" );
            Add<SpecialSaleTime>( main + "SpecialSaleTime" ).label = Label( main + "SpecialSaleTime/mainmenu_01_saletime" );
            CollectionCount count = Add<CollectionCount>( main + "CollectionCount" );
            count.us = Add<UISprite>( main + "CollectionCount/mainmenu_01_collection01" );
            count.text = Label( main + "CollectionCount/mainmenu_01_collection02" );
            Button( main + "mainmenu_01_mission01", UIAction.Next, "STATE_LEVEL" );
            Button( main + "mainmenu_01_btn01", UIAction.Next, "STATE_SETTING" );
            Button( main + "mainmenu_01_btn02", UIAction.Next, "STATE_SHOP" );
            Button( main + "mainmenu_01_btn03", UIAction.Next, "STATE_SLYDER" );
            Button( main + "mainmenu_01_btn04", UIAction.Next, "STATE_ACHIEVEMENT" );
            Button( main + "mainmenu_01_btn06", UIAction.Next, "STATE_CARD" );
            Button( main + "mainmenu_01_quest01", UIAction.Next, "STATE_DAILYCHALLENGE" );
            Button( main + "mainmenu_01_cash01", UIAction.Next, "STATE_CASH" );
            Button( main + "mainmenu_01_gold01", UIAction.Next, "STATE_GOLD" );
            Button( main + "mainmenu_01_energy01", UIAction.Next, "STATE_ENERGY" );
            Button( main + "mainmenu_01_daily01", UIAction.Next, "STATE_DAILYREWARD" );
            Button( main + "mainmenu_01_back01", UIAction.Back );
            // This runs after the Next buttons, so mission01, btn02, btn03 and btn06 each get a
            // second Button call that adds ShowAd. btn05's other call, OnLogin, is made in
            // MainPvp.
            foreach ( string ad in MainAdButtons ) {
                Button( main + ad, UIAction.Call, "ShowAd" );
            }

            // The two quit panels are built alike. For i = 1 the panel is _UI/quitgame_01panel,
            // its btn01 calls OnQuit and its btn02 goes back.
            for ( int i = 1; i <= 2; i++ ) {
                string quit = "_UI/quitgame_0" + i + "panel";
                Panel( quit );
                Button( quit + "/quitgame_0" + i + "_btn01", UIAction.Call, "OnQuit" );
                Button( quit + "/quitgame_0" + i + "_btn02", UIAction.Back );
            }

            Dialog( "setting_01panel", true );
            Button( "_UI/setting_01panel/setting_01_btn01", UIAction.Next, "STATE_CREDIT" );
            Button( "_UI/setting_01panel/setting_01_btn02", UIAction.Back );
            Dialog( "credit_dialogpanel", true );
            Label( "_UI/credit_dialogpanel/credit_dialog_text", "Credits" );
            Button( "_UI/credit_dialogpanel/credit_dialog_btn01", UIAction.Back );

            // Of these six tips-style dialogs, only needupgrade_dialogpanel is passed false, so it
            // alone gets no UIAnchor or TweenScale.
            Tips( Dialog( "tips_dialogpanel", true ), "TipsDialog", "tips_dialog" );
            Tips( Dialog( "unlock_dialogpanel", true ), "UnlockDialog", "unlock_dialog" );
            Tips( Dialog( "needupgrade_dialogpanel", false ), "NeedUpgradeDialog", "needupgrade_dialog" );
            Tips( Dialog( "rate_dialogpanel", true ), "RateDialog", "rate_dialog" );
            Tips( Dialog( "loseguide_dialogpanel", true ), "LoseGuideDialog", "loseguide_dialog" );
            Tips( Dialog( "loseguide1_dialogpanel", true ), "LoseGuide1Dialog", "loseguide1_dialog" );

            // The ChoiceDialog sits on a child object named ChoiceDialog. The literal paths for
            // its parts below take the panel's path to be _UI/choice_dialogpanel, the name Dialog
            // gave it.
            ChoiceDialog choice = Add<ChoiceDialog>( Path( Dialog( "choice_dialogpanel", true ).transform ) + "/ChoiceDialog" );
            choice.title = Label( "_UI/choice_dialogpanel/ChoiceDialog/choice_dialog_title" );
            choice.text = Label( "_UI/choice_dialogpanel/ChoiceDialog/choice_dialog_text" );
            choice.yes = Add<NGUIClick>( "_UI/choice_dialogpanel/ChoiceDialog/choice_dialog_btn01" );
            choice.no = Add<NGUIClick>( "_UI/choice_dialogpanel/ChoiceDialog/choice_dialog_btn02" );

            // The name dialog's TipsDialog parts sit under NameInputDialog with the
            // pvp_name_dialog prefix. Its two labels and its OnChange and OnCloseName buttons sit
            // straight under the panel.
            string name = "_UI/pvp_name_pvpname01/";
            Tips( Dialog( "pvp_name_pvpname01", false ), "NameInputDialog", "pvp_name_dialog" );
            Label( name + "pvp_name_txt104" );
            Label( name + "pvp_name_txt105" );
            Button( name + "pvp_name_btn01", UIAction.Call, "OnChange" );
            Button( name + "pvp_name_btn02", UIAction.Call, "OnCloseName" );

            // MainMenus runs first, and the Ready screen inside it adds a label to the lose-guide
            // dialog made above.
            MainMenus();
            MainPvp();
        }

        // A dialog panel under _UI; one that pops in (ShowType.Scale) is centred and scaled.
        static UnityEngine.GameObject Dialog( string name, bool scale ) {
            // name comes without the _UI/ prefix, e.g. "setting_01panel". The panel object is
            // returned so that callers can hand it to Tips or take its path.
            UnityEngine.GameObject go = Panel( "_UI/" + name );
            if ( scale ) {
                Add<UIAnchor>( "_UI/" + name );
                Add<TweenScale>( "_UI/" + name );
            }
            return go;
        }

        // A TipsDialog under the panel: icons, title, text, OK button with its caption, cancel button.
        static TipsDialog Tips( UnityEngine.GameObject panel, string component, string prefix ) {
            // For example, Tips on the rate dialog with "RateDialog" and "rate_dialog" puts the
            // component at <panel>/RateDialog, its title at <panel>/RateDialog/rate_dialog_title,
            // and its OK caption at rate_dialog_btn01/rate_dialog_btn01text.
            string path = Path( panel.transform ) + "/" + component + "/" + prefix;
            TipsDialog dialog = Add<TipsDialog>( Path( panel.transform ) + "/" + component );
            dialog.icon = Add<UISprite>( path + "_icon01" );
            dialog.icon2 = Add<UISprite>( path + "_icon02" );
            dialog.title = Label( path + "_title" );
            dialog.text = Label( path + "_text" );
            dialog.ok = Add<NGUIClick>( path + "_btn01" );
            dialog.button = Label( path + "_btn01/" + prefix + "_btn01text" );
            dialog.cancel = Add<NGUIClick>( path + "_btn02" );
            return dialog;
        }

        /// <summary>
        /// The bodies are in ShooterMainMenus.cs and ShooterMainPvp.cs. Partial methods with no
        /// access modifier are private and return void.
        /// </summary>
        static partial void MainMenus();

        static partial void MainPvp();
    }
}
