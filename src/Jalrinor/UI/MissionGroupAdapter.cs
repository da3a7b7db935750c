/*
 * Pages through mission groups. page indexes the MissionGroup table, and Reset lists the missions
 * whose mission_group matches that group's ID. The prev and next buttons call Goto, which clamps
 * the page and rebuilds. Tapping an unlocked mission stores it in the ShooterPlaying scene
 * parameters and asks the UI manager for STATE_READY; locked missions ignore taps.
 */
using Jalrinor.Cs;
using Jalrinor.Excel;
using UnityEngine;

namespace Jalrinor.UI {
    // The level select pager: the missions of one group a page; an unlocked mission opens Ready.
    public class MissionGroupAdapter : AbsListAdapter<MissionInfo> {
        public UILabel groupName;
        public NGUIClick prev;
        public NGUIClick next;
        /// <summary>
        /// Index into the MissionGroup table, starting at 0; only Goto changes it and clamps it.
        /// </summary>
        private int page;

        void Start() {
            prev.onClick += ( go, obj ) => Goto( page - 1 );
            next.onClick += ( go, obj ) => Goto( page + 1 );
        }

        public override void Reset() {
            MissionGroup group = ShooterData.Instance.SelectAll<MissionGroup>()[page];
            NGUIRes.SetText( groupName, group.name );
            Items = ShooterData.Instance.SelectAll<MissionInfo>().FindAll( m => m.mission_group == group.ID );
            base.Reset();
        }

        public void Goto( int groupIndex ) {
            // With 4 groups, Goto(5) lands on 3 and Goto(-1) on 0, so the buttons stop at the
            // first and last pages.
            page = Mathf.Clamp( groupIndex, 0, ShooterData.Instance.SelectAll<MissionGroup>().Count - 1 );
            Reset();
        }

        public override void ResetView( int index, GameObject view ) {
            MissionInfo mission = GetItem( index );
            NGUIRes.SetText( GetViewComponent<UILabel>( view, "name" ), mission.name );
            NGUIRes.SetText( GetViewComponent<UILabel>( view, "stars" ), mission.finished_task_count + "/3" );
            // Set on every reset because views are reused between pages and must not keep another
            // mission's lock overlay.
            view.transform.Find( "locked" ).gameObject.SetActiveRecursively( mission.is_locked );
            NGUIClick click = view.GetComponent<NGUIClick>();
            click.ClearListener();
            click.obj = mission;
            click.onClick += OnMission;
        }

        private void OnMission( GameObject go, object obj ) {
            MissionInfo mission = (MissionInfo)obj;
            if ( !mission.is_locked ) {
                // Stored before the state change is requested.
                ShooterSceneParam.GetSceneParam<PlayingSceneParam>( "ShooterPlaying" ).missionInfo = mission;
                SingletonScript<ShooterUIManager>.Instance.Next( "STATE_READY" );
            }
        }
    }
}
