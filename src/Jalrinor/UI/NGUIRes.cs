namespace Jalrinor.UI {
    // Sets label texts, sprite icons ("UI/All0.gold_01": atlas path and sprite) and widget states.
    public static class NGUIRes {
        public static void SetText( UILabel label, string text ) {
            label.text = text;
        }

        public static void SetIcon( UISprite sprite, string icon ) {
            SetIcon( sprite, icon, false );
        }

        // show also makes the sprite visible.
        public static void SetIcon( UISprite sprite, string icon, bool show ) {
            sprite.spriteName = icon;
            if ( show ) {
                sprite.enabled = true;
            }
        }

        public static void SetIcon( string goName, string icon ) {
            SetIcon( GameObjectPool.Instance.FindComponent<UISprite>( goName ), icon );
        }

        public static void SetEnabled( string goName, bool enabled ) {
            GameObjectPool.Instance.FindComponent<UIWidget>( goName ).enabled = enabled;
        }
    }
}
