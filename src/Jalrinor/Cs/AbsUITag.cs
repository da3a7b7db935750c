/*
 * Keeps a combatant's panel in step with its info: the constructor finds the bars and label and
 * hides the panel, and each Update shows or hides it by IsVisible and refreshes the HP bar and
 * name. Subclasses widen or narrow visibility by overriding IsVisible.
 */
using UnityEngine;
using Jalrinor.Excel;

namespace Jalrinor.Cs {
    /// <summary>
    /// Head-up info panel of a combatant: shown while Enabled, its HP bar (the panel's first
    /// UIProgressBar not named "load") and name label (first UILabel) refreshed every Update.
    /// </summary>
    public class AbsUITag {
        public AbsItem owner;
        public Camera camera;
        public Transform anchor;
        public GameObject panel;
        protected CharacterInfo info;
        protected UIProgressBar hpBar;
        protected UILabel nameLabel;
        private bool enabled;

        public AbsUITag( AbsItem owner, Camera camera, Transform anchor, GameObject panel, CharacterInfo info ) {
            this.owner = owner;
            this.camera = camera;
            this.anchor = anchor;
            this.panel = panel;
            this.info = info;
            if ( panel != null ) {
                foreach ( var bar in panel.GetComponentsInChildren<UIProgressBar>() ) {
                    // The loop keeps going, but only the first bar without "load" in its name is
                    // taken.
                    if ( hpBar == null && !bar.name.Contains( "load" ) ) {
                        hpBar = bar;
                    }
                }
                nameLabel = panel.GetComponentInChildren<UILabel>();
                // Starts hidden, matching enabled being false.
                panel.SetActiveRecursively( false );
            }
        }

        public bool Enabled {
            get { return enabled; }
            set {
                enabled = value;
                // The setter applies visibility at once instead of waiting for the next Update.
                Show( IsVisible() );
            }
        }

        public virtual void Update() {
            Show( IsVisible() );
            // IsVisible is virtual, so a subclass decides; while hidden, the HP and name are left
            // as they were.
            if ( !IsVisible() || info == null ) {
                return;
            }
            if ( hpBar != null ) {
                // e.g. currentHp 30 of hp 120 gives 0.25; an hp of 0 or less gives 0 instead of
                // dividing by zero.
                hpBar.value = info.hp > 0 ? Mathf.Clamp01( (float)info.currentHp / info.hp ) : 0;
            }
            if ( nameLabel != null ) {
                nameLabel.text = info.name;
            }
        }

        public virtual void OnDestroy() {
            if ( panel != null ) {
                Object.Destroy( panel );
                panel = null;
            }
        }

        protected virtual bool IsVisible() {
            return enabled;
        }

        private void Show( bool show ) {
            // The panel is touched only when its state differs, so a repeated call does nothing.
            if ( panel != null && panel.activeSelf != show ) {
                panel.SetActiveRecursively( show );
            }
        }
    }
}
