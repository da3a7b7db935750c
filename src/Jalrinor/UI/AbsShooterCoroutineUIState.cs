using Jalrinor.Tasks;

namespace Jalrinor.UI {
    /// <summary>
    /// A state whose hooks run as coroutines on ShooterUIManager and that runs UI tasks.
    /// </summary>
    public abstract class AbsShooterCoroutineUIState : AbsUIState {
        protected void Submit( AbsTask task ) {
            TaskManager.Instance.Submit( task );
        }
    }
}
