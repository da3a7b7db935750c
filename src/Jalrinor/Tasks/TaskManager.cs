using Jalrinor.Cs;

namespace Jalrinor.Tasks {
    /// <summary>
    /// Runs submitted tasks in the order given.
    /// </summary>
    public class TaskManager : Singleton<TaskManager> {
        public void Submit( params AbsTask[] tasks ) {
            for ( int i = 0; i < tasks.Length; i++ ) {
                tasks[i].Execute();
            }
        }
    }
}
