using Jalrinor.Excel;

namespace Jalrinor.Tasks {
    // Shows one mission task's description on a label (and a second one when named) and its
    // completion on a star.
    public class UITaskInfoBinder : AbsTask {
        private readonly string labelName;
        private readonly string label2Name;
        private readonly string starName;
        private readonly TaskInfo task;

        public UITaskInfoBinder( string labelName, string label2Name, string starName, TaskInfo task ) {
            this.labelName = labelName;
            this.label2Name = label2Name;
            this.starName = starName;
            this.task = task;
        }

        public override void Execute() {
            GameObjectPool.Instance.FindComponent<UILabel>( labelName ).text = task.description;
            if ( label2Name != null ) {
                GameObjectPool.Instance.FindComponent<UILabel>( label2Name ).text = task.description;
            }
            GameObjectPool.Instance.FindComponent<UIWidget>( starName ).enabled = task.isFinished;
        }
    }
}
