using Jalrinor.Cs;
using UnityEngine;

namespace Jalrinor.UI {
    /// <summary>
    /// Tutorial guide: arrows pointing at named UI objects. isGuide is non-zero while a guide
    /// runs (no ads are shown then).
    /// </summary>
    public class UIGuider : SingletonScript<UIGuider> {
        public enum ArrowDirection {
            TopLeft,
        }

        public static int isGuide;

        // Adds an arrow object "<goName>_arrow" under the target, placed on the given side of it.
        public void ShowArrowDuplicate( string goName, ArrowDirection dir ) {
            GameObject target = GameObjectPool.Instance.Find( goName );
            GameObject arrow = new GameObject( goName + "_arrow" );
            arrow.transform.parent = target.transform;
            switch ( dir ) {
            case ArrowDirection.TopLeft:
                arrow.transform.localPosition = new Vector3( -60, 60, 0 );
                break;
            }
            arrow.SetActiveRecursively( target.activeInHierarchy );
        }
    }
}
