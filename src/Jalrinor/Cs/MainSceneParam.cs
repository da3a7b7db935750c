namespace Jalrinor.Cs {
    // Which UI state ShooterMain opens on, with its messages; the main menu by default.
    public class MainSceneParam : ShooterSceneParam {
        public string uiStateName = "STATE_MAIN";
        public object[] messages = new object[0];
    }
}
