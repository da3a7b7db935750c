/*
 * Builds the playing scene's pause, win, lose, PvP result and level-up widgets by calling
 * path-based helpers, then moves the UI manager into STATE_PLAYING. Result, Tweens and Rows are
 * shared builders: Result puts together a mission panel's rows, labels and progress bar and then
 * the panel itself, Tweens attaches the slide-in, and Rows expands two prefixes into three
 * numbered pairs. The state switch comes last, after every panel has been set up.
 */
using Jalrinor.Cs;
using Jalrinor.UI;
using UnityEngine;

namespace Host {
    public static partial class Scenes {
        // The pause, win, lose, PvP result and level-up panels with the widgets their states and
        // PlayingUIHandler look up; the scene starts in STATE_PLAYING.
        static partial void PlayingPanels() {
            Button( "_UI/war_01panel/war_01_bgpuase01" );
            string pause = "_UI/pause_01panel/";
            Panel( "_UI/pause_01panel" );
            // Rows appends 1 to 3, so this covers pause_01_txt01 to pause_01_txt03 and
            // pause_01_star01 to pause_01_star03.
            Rows( pause + "pause_01_txt0", pause + "pause_01_star0" );
            Add<UIProgressBar>( pause + "pause_01_progress01" );
            foreach ( string name in new string[] { "pause_01_close01", "pause_01_btn01", "pause_01_btn02", "pause_01_btn03", "pause_01_add01", "pause_01_add02" } ) {
                Button( pause + name );
            }

            Result( "win_01", false );
            // With i from 1 to 3 the paths become win_01_card01 to win_01_card03 and win_01_btn01
            // to win_01_btn03.
            for ( int i = 1; i <= 3; i++ ) {
                Add<UISprite>( "_UI/win_01panel/win_01_card0" + i );
                Button( "_UI/win_01panel/win_01_btn0" + i );
            }
            Result( "lose_01", true );
            Button( "_UI/lose_01panel/lose_01_btn01" );
            Button( "_UI/lose_01panel/lose_01_btn02" );
            foreach ( string pvp in new string[] { "pvpwin_01", "pvplose_01" } ) {
                // For "pvpwin_01" the path is "_UI/pvpwin_01panel/pvpwin_01", so the name label
                // below is "_UI/pvpwin_01panel/pvpwin_01_name".
                string path = "_UI/" + pvp + "panel/" + pvp;
                // Only the PvP loss panel gets the slide-in, matching Result( "lose_01", true )
                // for the mission loss.
                if ( pvp == "pvplose_01" ) {
                    Tweens( "_UI/" + pvp + "panel" );
                }
                Label( path + "_name" );
                Label( path + "_rank" );
                Add<UISprite>( path + "_icon" );
                Rows( path + "_txt0", path + "_star0" );
                Button( path + "_btn01" );
                // As in Result, Panel is called on the panel only after its children are set up.
                Panel( "_UI/" + pvp + "panel" );
            }

            string up = "_UI/levelup_01panel/";
            Dialog( "levelup_01panel", true );
            // The adapter sits on the _UI root, and its fields are filled from the level-up
            // panel's widgets below.
            LevelupAdapter levelup = Add<LevelupAdapter>( "_UI" );
            levelup.level = Label( up + "levelup_01_level" );
            levelup.rewardIcon = Add<UISprite>( up + "levelup_01_money01" );
            levelup.rewardCount = Label( up + "levelup_01_money01/levelup_01_count" );
            Go( up + "levelup_01_levelup01", typeof( TweenScale ), typeof( TweenAlpha ) );
            foreach ( string name in new string[] { "levelup_01_txt03", "levelup_01_txt102", "levelup_01_txt103", "levelup_01_txt104", "levelup_01_txt105" } ) {
                Label( up + name );
            }
            // Button returns an object that takes AddComponent, and the button gets a UISprite
            // this way.
            Button( up + "levelup_01_btn01" ).AddComponent<UISprite>();
            Tips( Dialog( "rate_dialogpanel", true ), "RateDialog", "rate_dialog" );

            // Called last, so STATE_PLAYING begins only after every panel above exists.
            ShooterUIManager.Instance.Next( "STATE_PLAYING" );
        }

        // A mission result panel: three task rows with stars, the level, the bar and both gains.
        static void Result( string prefix, bool tweens ) {
            string panel = "_UI/" + prefix + "panel";
            if ( tweens ) {
                Tweens( panel );
            }
            Rows( panel + "/" + prefix + "_txt0", panel + "/" + prefix + "_star0" );
            // For prefix "win_01" these are win_01_lv01, win_01_nub01 and win_01_nub02.
            foreach ( string name in new string[] { "_lv01", "_nub01", "_nub02" } ) {
                Label( panel + "/" + prefix + name );
            }
            Add<UIProgressBar>( panel + "/" + prefix + "_progress01" );
            Panel( panel );
        }

        // The entry slide-in of a loss panel, played by its state.
        static void Tweens( string panel ) {
            Add<UIAnchor>( panel );
            // Both tweens start disabled, so they stay idle until something enables them.
            Add<TweenAnchor>( panel ).enabled = false;
            Add<TweenAlpha>( panel ).enabled = false;
        }

        /// <summary>
        /// Label "x_txt0" and star "x_star0" give x_txt01 to x_txt03, each paired with x_star01 to
        /// x_star03.
        /// </summary>
        static void Rows( string label, string star ) {
            for ( int i = 1; i <= 3; i++ ) {
                Label( label + i );
                Add<UISprite>( star + i );
            }
        }
    }
}
