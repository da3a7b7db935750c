/*
 * Adds a countdown bar and scan rules to AbsUITag: Load starts or stops a countdown that also
 * keeps the panel shown, and IsVisible hides scannable tags on scan missions unless the sniper
 * view is active.
 */
using UnityEngine;
using Jalrinor.Excel;

namespace Jalrinor.Cs {
    /// <summary>
    /// Enemy info panel. On a scan (type-3) mission a scannable tag shows only in the sniper view.
    /// Load shows a countdown bar (the panel's UIProgressBar named with "load").
    /// </summary>
    public class EnemyTag : AbsUITag {
        public AIInfo aiInfo;
        public bool isScanMission;
        private UIProgressBar loadBar;
        private float loadEnd;
        private float loadSeconds;

        public EnemyTag( AbsItem owner, Camera camera, Transform anchor, GameObject ui, CharacterInfo info, AIInfo aiInfo, bool isScannable, bool isScanMission )
            : base( owner, camera, anchor, ui, info ) {
            this.aiInfo = aiInfo;
            this.isScannable = isScannable;
            this.isScanMission = isScanMission;
            if ( ui != null ) {
                foreach ( var bar in ui.GetComponentsInChildren<UIProgressBar>() ) {
                    if ( bar.name.Contains( "load" ) ) {
                        // Unlike the HP bar, the last bar with "load" in its name is kept.
                        loadBar = bar;
                    }
                }
            }
        }

        public bool isScannable { get; set; }

        public CharacterInfo characterInfo {
            set { info = value; }
        }

        public void Reset() {
            loadEnd = 0;
            Update();
        }

        public void Load( bool show, float seconds ) {
            loadSeconds = seconds;
            // Hiding sets loadEnd to 0, which ends the countdown at once.
            loadEnd = show ? Time.time + seconds : 0;
            Update();
        }

        public override void Update() {
            base.Update();
            if ( loadBar != null ) {
                bool loading = loadEnd > Time.time && panel.activeSelf;
                loadBar.gameObject.SetActiveRecursively( loading );
                // e.g. Load(true, 4) gives 3 / 4 = 0.75 after 1 second, falling to 0; with 0
                // seconds, loading is already false, so no division by zero happens.
                loadBar.value = loading ? ( loadEnd - Time.time ) / loadSeconds : 0;
            }
        }

        protected override bool IsVisible() {
            // This check comes first, so a running countdown does not show a hidden scannable tag.
            if ( isScanMission && isScannable && !SingletonScript<CameraAction>.Instance.IsCameraAction( typeof( SniperAction ) ) ) {
                return false;
            }
            return base.IsVisible() || loadEnd > Time.time;
        }
    }
}
