/*
 * Loads every Bucks row on reset and fills each view with the pack icon, a fixed cash icon, the
 * dollar price and the count. The buy button carries the row index, which OnClick passes to
 * Platform.Purchase.
 */
using Jalrinor.Excel;
using UnityEngine;

namespace Jalrinor.UI {
    // The cash shop: the bucks packs with price and count; a tap asks billing for the row's product.
    public class BucksAdapter : AbsListAdapter<Bucks> {
        public UILabel title;

        public override void Reset() {
            title.text = "Bucks";
            Items = ShooterData.Instance.SelectAll<Bucks>();
            base.Reset();
        }

        public override void ResetView( int index, GameObject view ) {
            Bucks info = GetItem( index );
            NGUIRes.SetIcon( GetViewComponent<UISprite>( view, "shop_01_item01" ), info.icon );
            NGUIRes.SetIcon( GetViewComponent<UISprite>( view, "shop_01_money03" ), "UI/All0.cash_01" );
            GetViewComponent<UILabel>( view, "shop_01_nub11" ).text = "$ " + info.price_dollars;
            GetViewComponent<UILabel>( view, "shop_01_nub12" ).text = info.count.ToString();
            NGUIClick click = GetViewComponent<NGUIClick>( view, "shop_01_btn10" );
            // Views are reused across resets, so old handlers are removed before one is added;
            // otherwise a single tap would fire several purchases.
            click.ClearListener();
            click.obj = index;
            click.onClick += OnClick;
        }

        private void OnClick( GameObject go, object obj ) {
            // The index boxed into obj in ResetView is unboxed back to int here.
            Platform.Purchase( (int)obj );
        }
    }
}
