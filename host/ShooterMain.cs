namespace Host {
    public static partial class Scenes {
        // The menus: the framework objects and main menu, then each group of screens.
        static void ShooterMain() {
            throw new System.NotImplementedException( "issue 4" );
            MainMenus();
            MainPvp();
        }

        static partial void MainMenus();

        static partial void MainPvp();
    }
}
