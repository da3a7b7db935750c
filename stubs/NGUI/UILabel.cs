// Stand-in for NGUI's UILabel: a text widget; NGUI [rrggbb]..[-] colour markup is kept as given.
public class UILabel : UIWidget {
    string mText = "";

    public string text {
        get {
            return mText;
        }
        set {
            mText = value ?? "";
        }
    }
}
