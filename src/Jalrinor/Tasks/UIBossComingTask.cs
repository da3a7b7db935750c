namespace Jalrinor.Tasks {
    /// <summary>
    /// Shows the "boss coming" banner "war_01_boss01" for SECONDS.
    /// </summary>
    public class UIBossComingTask : AbsTask {
        public const float SECONDS = 3f;

        public override void Execute() {
            new UIWarningTask( "war_01_boss01", SECONDS ).Execute();
        }
    }
}
