using UnityEngine;

namespace Jalrinor.Tasks {
    /// <summary>
    /// Colours the crosshair "war_01_aim01": yellow when the aimed item answers so, else white.
    /// </summary>
    public class PlayerAimedTask : AbsTask {
        public static readonly Color YELLOW = new Color( 1f, 0.92f, 0.016f, 1f );
        private bool isYellow;

        public PlayerAimedTask( bool isYellow ) {
            this.isYellow = isYellow;
        }

        public override void Execute() {
            GameObjectPool.Instance.FindComponent<UIWidget>( "war_01_aim01" ).color = isYellow ? YELLOW : Color.white;
        }
    }
}
