using System.Collections.Generic;
using UnityEngine;

namespace Jalrinor.Cs {
    /// <summary>
    /// Pool of copies of origGo. WarmUp makes up to max inactive copies; Retain hands out a free
    /// one (a new copy while under max, else an item with no go); Release deactivates it and takes
    /// it back.
    /// </summary>
    public class GameObjectRecycle : MonoBehaviour {
        public class GoRecycleItem {
            public GameObject go;
            internal GameObjectRecycle owner;
            internal bool retained;

            public void Release() {
                if ( !retained ) {
                    return;
                }
                retained = false;
                if ( go != null ) {
                    go.SetActiveRecursively( false );
                    go.transform.parent = owner.transform;
                }
            }
        }

        public GameObject origGo;
        public int max = 5;
        private readonly List<GoRecycleItem> items = new List<GoRecycleItem>();

        public void WarmUp() {
            origGo.SetActiveRecursively( false );
            while ( items.Count < max ) {
                NewItem();
            }
        }

        public GoRecycleItem Retain() {
            GoRecycleItem item = items.Find( ( i ) => !i.retained && i.go != null );
            if ( item == null ) {
                item = items.Count < max && origGo != null ? NewItem() : new GoRecycleItem { owner = this };
            }
            item.retained = true;
            return item;
        }

        private GoRecycleItem NewItem() {
            GameObject go = Instantiate( origGo ) as GameObject;
            go.SetActiveRecursively( false );
            go.transform.parent = transform;
            GoRecycleItem item = new GoRecycleItem { go = go, owner = this };
            items.Add( item );
            return item;
        }
    }
}
