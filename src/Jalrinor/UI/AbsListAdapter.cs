using System.Collections.Generic;
using UnityEngine;

namespace Jalrinor.UI {
    /// <summary>
    /// A list of rows, one view per item. The first view is the template row set in the scene;
    /// more are cloned from it beside it. Reset fills a view per item with ResetView and hides the
    /// views beyond the item count.
    /// </summary>
    public abstract class AbsListAdapter<T> : MonoBehaviour where T : class {
        public GameObject template;
        public List<T> Items { get; set; }
        public List<GameObject> views = new List<GameObject>();

        public abstract void ResetView( int index, GameObject view );

        public virtual void Reset() {
            for ( int i = 0; i < GetItemCount(); i++ ) {
                ResetView( i, GetOrNewView( i ) );
            }
            for ( int i = GetItemCount(); i < views.Count; i++ ) {
                views[i].SetActiveRecursively( false );
            }
        }

        public int GetItemCount() {
            return Items == null ? 0 : Items.Count;
        }

        public T GetItem( int index ) {
            return index >= 0 && index < GetItemCount() ? Items[index] : null;
        }

        // The live view of a row, cloned from the template when the list has fewer.
        public GameObject GetOrNewView( int index ) {
            while ( views.Count <= index ) {
                GameObject view = template;
                if ( views.Count > 0 ) {
                    view = (GameObject)Object.Instantiate( template );
                    view.name = template.name + views.Count;
                    view.transform.parent = template.transform.parent;
                    view.transform.localPosition = template.transform.localPosition;
                }
                views.Add( view );
            }
            views[index].SetActiveRecursively( true );
            return views[index];
        }

        public int GetViewCount() {
            return views.Count;
        }

        // Takes a row out of the list (hidden, kept for reuse).
        public void RemoveView( int index ) {
            views[index].SetActiveRecursively( false );
        }

        public TC GetViewComponent<TC>( GameObject view, string childPath ) where TC : Component {
            return view.transform.Find( childPath ).GetComponent<TC>();
        }
    }
}
