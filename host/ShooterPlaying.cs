namespace Host {
    public static partial class Scenes {
        static void ShooterPlaying() {
            throw new System.NotImplementedException( "issue 6" );
        }
    }
}
