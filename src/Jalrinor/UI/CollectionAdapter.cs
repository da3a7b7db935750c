using Jalrinor.Excel;
using UnityEngine;

namespace Jalrinor.UI {
    // The card collection: one row per fragment with the count held.
    public class CollectionAdapter : AbsListAdapter<ItemInfo> {
        public override void Reset() {
            Items = ShooterData.Instance.SelectAll<ItemInfo>().FindAll( i => i.ID.StartsWith( "Fragment" ) );
            base.Reset();
        }

        public override void ResetView( int index, GameObject view ) {
            ItemInfo item = GetItem( index );
            NGUIRes.SetIcon( GetViewComponent<UISprite>( view, "icon" ), item.icon );
            NGUIRes.SetText( GetViewComponent<UILabel>( view, "name" ), item.name );
            NGUIRes.SetText( GetViewComponent<UILabel>( view, "count" ), "X" + item.count );
        }
    }
}
