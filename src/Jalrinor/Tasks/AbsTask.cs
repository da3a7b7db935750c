namespace Jalrinor.Tasks {
    /// <summary>
    /// One unit of work handed to TaskManager: a UI update, sound, effect or damage.
    /// </summary>
    public abstract class AbsTask {
        public abstract void Execute();
    }
}
