using UnityEngine;
using Jalrinor.Excel;

namespace Jalrinor.Cs {
    /// <summary>
    /// The teammate's info panel (a copy of "enemy_info_02panel").
    /// </summary>
    public class TeammateTag : AbsUITag {
        public TeammateTag( AbsItem owner, Camera camera, Transform anchor, GameObject panel, CharacterInfo info )
            : base( owner, camera, anchor, panel, info ) {
        }
    }
}
