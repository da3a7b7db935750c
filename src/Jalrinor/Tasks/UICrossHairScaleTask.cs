namespace Jalrinor.Tasks {
    /// <summary>
    /// Widens the crosshair: replays the tweens of "war_01_aim01".
    /// </summary>
    public class UICrossHairScaleTask : AbsTask {
        public override void Execute() {
            UICrossHairHittedTask.Play( "war_01_aim01" );
        }
    }
}
