// Stand-in for NGUI's TweenAlpha: fades the alpha of the widget on its object from `from` to `to`.
public class TweenAlpha : UITweener {
    public float from = 1f;
    public float to = 1f;

    UIWidget mWidget;

    protected override void OnUpdate( float factor, bool isFinished ) {
        if ( mWidget == null ) {
            mWidget = GetComponent<UIWidget>();
        }
        if ( mWidget != null ) {
            mWidget.alpha = from * ( 1f - factor ) + to * factor;
        }
    }
}
