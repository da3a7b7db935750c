using UnityEngine;
using Jalrinor.Excel;

namespace Jalrinor.Cs {
    /// <summary>
    /// The player's HP panel "player_info_01panel" and its combo counter: hits less than
    /// Combo.WINDOW seconds apart add up, shown on the label "war_01_combo_01".
    /// </summary>
    public class PlayerTag : AbsUITag {
        public class Combo {
            public const float WINDOW = 3f;
            public int count;
            public float lastTime = -WINDOW;

            public void ComboTrigger() {
                if ( Time.time - lastTime > WINDOW ) {
                    count = 0;
                }
                count++;
                lastTime = Time.time;
                var label = GameObjectPool.Instance.FindComponent<UILabel>( "war_01_combo_01" );
                if ( label != null ) {
                    label.text = "x" + count;
                }
            }
        }

        public Combo combo = new Combo();

        public PlayerTag( AbsItem owner, CharacterInfo characterInfo )
            : base( owner, Camera.main, owner.transform, GameObjectPool.Instance.Find( "player_info_01panel" ), characterInfo ) {
        }
    }
}
