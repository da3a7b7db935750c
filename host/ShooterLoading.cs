namespace Host {
    public static partial class Scenes {
        // The loading screen between the menus and a mission: a tip that changes now and then.
        static void ShooterLoading() {
            Add<LoadingTips>( "_UI/loading/tips" ).tipsLabel = Label( "_UI/loading/tips/label" );
        }
    }
}
