using Jalrinor.Excel;
using UnityEngine;

namespace Jalrinor.UI {
    // Rows of the items whose ID starts with a prefix, each with its icon, name and count held.
    public abstract class AbsItemCountAdapter : AbsListAdapter<ItemInfo> {
        protected abstract string IdPrefix { get; }

        public override void Reset() {
            Items = ShooterData.Instance.SelectAll<ItemInfo>().FindAll( i => i.ID.StartsWith( IdPrefix ) );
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
