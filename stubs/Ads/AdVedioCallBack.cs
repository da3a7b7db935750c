// Stand-in for the ad SDK's AdVedioCallBack bridge: keeps the game's reward callback and calls it when a video completes.
public class AdVedioCallBack {
    public static AdVedioCallBack Instance { get; } = new AdVedioCallBack();

    System.Action callback;

    public void SetCallback( System.Action callback ) {
        this.callback = callback;
    }

    public void OnVideoCompleted() {
        System.Action current = callback;
        callback = null;
        if ( current != null ) {
            current();
        }
    }
}
