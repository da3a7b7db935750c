// Stand-in for NGUI's UISprite: a widget showing the atlas sprite named spriteName.
public class UISprite : UIWidget {
    string mSpriteName = "";

    public string spriteName {
        get {
            return mSpriteName;
        }
        set {
            mSpriteName = value;
        }
    }
}
